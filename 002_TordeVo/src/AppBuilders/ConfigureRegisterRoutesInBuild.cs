using TordeVo.Controls;
using TordeVo.ViewModels;
using TordeVo.Convocation;
using TordeVo.ViewModels.Auth;
using TordeVo.ViewModels.Register;
using TordeVo.Views.Auth;
using TordeVo.Views.Register;
using TordeVo.ViewModels.Chat;
using TordeVo.ViewModels.Convocation;
using TordeVo.Views.Chat;
using TordeVo.ViewModels.Help;
using TordeVo.Views;
using TordeVo.Views.Help;
using TordeVo.ViewModels.Search;
using TordeVo.Views.Search;
using TordeVo.ViewModels.Home;
using TordeVo.Views.Convocation;
using TordeVo.Views.Home;
using TordeVo.ViewModels.User;
using TordeVo.Views.User;
using Prism.Ioc;

namespace TordeVo.AppBuilders;

/// <summary>
/// Interim: ConfigureRegisterRoutes.cs names pages and view models that no file holds yet, so it
/// stays out of the build; until it comes in, this registers, as it does, the pages that are built.
/// </summary>
public static class ConfigureRegisterRoutes
{
    public static void Register(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<AppNavigationPage>();
        containerRegistry.RegisterForNavigation<AppContentPage>();
        containerRegistry.RegisterForNavigation<OnBoardingPage, OnBoardingViewModel>();
        containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
        containerRegistry.RegisterForNavigation<ForgotPasswordPage, ForgotPasswordPageViewModel>();
        containerRegistry.RegisterForNavigation<RegisterBasicPage, RegisterBasicPageViewModel>();
        containerRegistry.RegisterForNavigation<RegisterCredentialsPage, RegisterCredentialsPageViewModel>();
        containerRegistry.RegisterForNavigation<RegisterAddressPage, RegisterAddressPageViewModel>();
        containerRegistry.RegisterForNavigation<RegisterSuccessView>();
        containerRegistry.RegisterForNavigation<TermsOfUsePage, TermsOfUsePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationPage, ConvocationPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationDateTimePage, ConvocationDateTimePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationPlacePage, ConvocationPlacePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationPlaceMapPage, ConvocationPlaceMapPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationPlaceCoordinatesPage, ConvocationPlaceCoordinatesPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationFieldTypePage, ConvocationFieldTypePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationLevelPage, ConvocationLevelPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationPlaceAddressPage, ConvocationPlaceAddressPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationSpecificGoalkeeperPage, ConvocationSpecificGoalkeeperPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationChatPage, ConvocationChatPageViewModel>();
        containerRegistry.RegisterForNavigation<ChatListPage, ChatListPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationGoalkeeperRatePage, ConvocationGoalkeeperRatePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationContratanteRatePage, ConvocationContratanteRatePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationsHistoryPage, ConvocationsHistoryPageViewModel>();
        containerRegistry.RegisterForNavigation<FaqPage, FaqPageViewModel>();
        containerRegistry.RegisterForNavigation<HelpMenuPage, HelpMenuPageViewModel>();
        containerRegistry.RegisterForNavigation<GenericWebViewPage, GenericWebViewViewModel>();
        containerRegistry.RegisterForNavigation<RankingPage, RankingPageViewModel>();
        containerRegistry.RegisterForNavigation<RankingHistoryPage, RankingHistoryPageViewModel>();
        containerRegistry.RegisterForNavigation<StatesPage, StatesPageViewModel>();
        containerRegistry.RegisterForNavigation<CitiesPage, CitiesPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationConfirmationPage, ConvocationConfirmationPageViewModel>();
        containerRegistry.RegisterForNavigation<HomePage, HomePageViewModel>();
        containerRegistry.RegisterForNavigation<NotificationsPage, NotificationsPageViewModel>();
        containerRegistry.RegisterForNavigation<MainMenuPopup, MainMenuPopupViewModel>();
        containerRegistry.RegisterForNavigation<UserAccountDeletePage, UserAccountDeletePageViewModel>();
        containerRegistry.RegisterForNavigation<UserAccountDetailsPage, UserAccountDetailsPageViewModel>();
        containerRegistry.RegisterForNavigation<UserAccountPage, UserAccountPageViewModel>();
        containerRegistry.RegisterForNavigation<UserAddressPage, UserAddressPageViewModel>();
        containerRegistry.RegisterForNavigation<UserChangePasswordPage, UserChangePasswordPageViewModel>();
        containerRegistry.RegisterForNavigation<UserProfilePicturePage, UserProfilePictureViewModel>();
        containerRegistry.RegisterForNavigation<UserProfilePage, UserProfilePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationDetailsPage, ConvocationDetailsPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationCheckoutPage, ConvocationCheckoutPageViewModel>();
        containerRegistry.RegisterForNavigation<CreditCardsListPage, CreditCardsListPageViewModel>();
        containerRegistry.RegisterForNavigation<PixCheckoutPage, PixCheckoutPageViewModel>();
        containerRegistry.RegisterForNavigation<CreditCardRegisterPage, CreditCardRegisterPageViewModel>();
        containerRegistry.RegisterForNavigation<WalletVoucherRequestPage, WalletVoucherRequestPageViewModel>();
        containerRegistry.RegisterForNavigation<MyWalletHistoryPage, MyWalletHistoryPageViewModel>();
        containerRegistry.RegisterForNavigation<MyWalletPage, MyWalletPageViewModel>();
        containerRegistry.RegisterForNavigation<MyWalletTransferPage, MyWalletTransferPageViewModel>();
        containerRegistry.RegisterForNavigation<BanksPage, BanksPageViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperBankAccountPage, UserGoalkeeperBankAccountPageViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperBankAccountRegisterPage, UserGoalkeeperBankAccountRegisterPageViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperConvocationRadiusPage, UserGoalkeeperConvocationRadiusPageViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperQuizPage, UserGoalkeeperQuizPageViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperSharePage, UserGoalkeeperSharePageViewModel>();
    }
}
