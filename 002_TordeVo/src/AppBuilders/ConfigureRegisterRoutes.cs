/*
 * Registers every page the app can navigate to with the Prism container, in groups by feature
 * area. Each call ties a page type to its view model, so navigating by the page's name creates
 * both. By Prism's default, that name is the page's type name. Every group writes to the same
 * registry and only adds entries, so the grouping only arranges the code. Moving a page between
 * groups changes nothing at runtime, but a page that is never registered here cannot be navigated
 * to.
 */
using TordeVo.Controls;
using TordeVo.Convocation;
using TordeVo.PrismUtils;
using TordeVo.Views;
using TordeVo.Views.Chat;
using TordeVo.Views.Convocation;
using TordeVo.Views.Help;
using TordeVo.Views.Home;
using TordeVo.Views.User;
using TordeVo.Views.Register;
using TordeVo.Views.Search;
using TordeVo.ViewModels;
using TordeVo.ViewModels.Auth;
using TordeVo.ViewModels.Convocation;
using TordeVo.ViewModels.Chat;
using TordeVo.ViewModels.Help;
using TordeVo.ViewModels.Home;
using TordeVo.ViewModels.User;
using TordeVo.ViewModels.Register;
using TordeVo.ViewModels.Search;
using TordeVo.Views.Auth;
using Prism.Ioc;

namespace TordeVo.AppBuilders;

public static class ConfigureRegisterRoutes
{
    /// <summary>
    /// The single entry point for registration. It runs every group against one registry, and a
    /// group that is left out of this list is never registered.
    /// </summary>
    public static void Register(IContainerRegistry containerRegistry)
    {
        RegisterAuthPages(containerRegistry);
        RegisterChatPages(containerRegistry);
        RegisterConvocationPages(containerRegistry);
        RegisterHelpPages(containerRegistry);
        RegisterHomePages(containerRegistry);
        RegisterRegisterPages(containerRegistry);
        RegisterSearchPages(containerRegistry);
        RegisterUserPages(containerRegistry);
        RegisterGeneralPages(containerRegistry);
    }

    
    /// <summary>
    /// AppNavigationPage and AppContentPage are registered without a view model type, so none is
    /// bound to them here. The onboarding, login and forgot-password pages are bound to their own
    /// view models.
    /// </summary>
    private static void RegisterAuthPages(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<AppNavigationPage>();
        containerRegistry.RegisterForNavigation<AppContentPage>();
        containerRegistry.RegisterForNavigation<OnBoardingPage, OnBoardingViewModel>();
        containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
        containerRegistry.RegisterForNavigation<ForgotPasswordPage, ForgotPasswordPageViewModel>();
    }

    /// <summary>
    /// Registers the convocation chat page and the chat list page, each with its view model.
    /// </summary>
    private static void RegisterChatPages(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<ConvocationChatPage, ConvocationChatPageViewModel>();
        
        containerRegistry.RegisterForNavigation<ChatListPage, ChatListPageViewModel>();
    }

    /// <summary>
    /// Registers the convocation pages: creation steps for date and time, place (map, coordinates,
    /// address), field type, level and a specific goalkeeper, followed by details, checkout,
    /// confirmation and the two rating pages. Navigation names come from the page types, so the
    /// order of these calls does not matter.
    /// </summary>
    private static void RegisterConvocationPages(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<ConvocationPage, ConvocationPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationDateTimePage, ConvocationDateTimePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationPlacePage, ConvocationPlacePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationPlaceMapPage, ConvocationPlaceMapPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationPlaceCoordinatesPage, ConvocationPlaceCoordinatesPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationFieldTypePage, ConvocationFieldTypePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationLevelPage, ConvocationLevelPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationPlaceAddressPage, ConvocationPlaceAddressPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationSpecificGoalkeeperPage, ConvocationSpecificGoalkeeperPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationDetailsPage, ConvocationDetailsPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationCheckoutPage, ConvocationCheckoutPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationGoalkeeperRatePage, ConvocationGoalkeeperRatePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationContratanteRatePage, ConvocationContratanteRatePageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationConfirmationPage, ConvocationConfirmationPageViewModel>();
    }

    /// <summary>
    /// Registers the FAQ page and the help menu, each with its view model.
    /// </summary>
    private static void RegisterHelpPages(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<FaqPage, FaqPageViewModel>();
        containerRegistry.RegisterForNavigation<HelpMenuPage, HelpMenuPageViewModel>();
    }

    /// <summary>
    /// Registers the home page and the pages reached from it: notifications, ranking, ranking
    /// history and convocation history.
    /// </summary>
    private static void RegisterHomePages(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<HomePage, HomePageViewModel>();
        containerRegistry.RegisterForNavigation<NotificationsPage, NotificationsPageViewModel>();
        containerRegistry.RegisterForNavigation<RankingPage, RankingPageViewModel>();
        containerRegistry.RegisterForNavigation<RankingHistoryPage, RankingHistoryPageViewModel>();
        containerRegistry.RegisterForNavigation<ConvocationsHistoryPage, ConvocationsHistoryPageViewModel>();
    }

    /// <summary>
    /// Registers the three registration form steps with their view models. The success view is
    /// registered without a view model type, so none is bound to it here.
    /// </summary>
    private static void RegisterRegisterPages(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<RegisterBasicPage, RegisterBasicPageViewModel>();
        containerRegistry.RegisterForNavigation<RegisterCredentialsPage, RegisterCredentialsPageViewModel>();
        containerRegistry.RegisterForNavigation<RegisterAddressPage, RegisterAddressPageViewModel>();
        containerRegistry.RegisterForNavigation<RegisterSuccessView>();
    }

    /// <summary>
    /// Besides the bank, state and city list pages, this group also registers the credit card list
    /// and card registration pages, the wallet voucher request page and the Pix checkout page.
    /// </summary>
    private static void RegisterSearchPages(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<BanksPage, BanksPageViewModel>();
        containerRegistry.RegisterForNavigation<StatesPage, StatesPageViewModel>();
        containerRegistry.RegisterForNavigation<CitiesPage, CitiesPageViewModel>();
        containerRegistry.RegisterForNavigation<CreditCardsListPage, CreditCardsListPageViewModel>();
        containerRegistry.RegisterForNavigation<WalletVoucherRequestPage, WalletVoucherRequestPageViewModel>();
        containerRegistry.RegisterForNavigation<PixCheckoutPage, PixCheckoutPageViewModel>();
        containerRegistry.RegisterForNavigation<CreditCardRegisterPage, CreditCardRegisterPageViewModel>();
    }

    /// <summary>
    /// Registers the user pages for blocking, goalkeeper stats, goals, wallet, account, address,
    /// password, profile picture and goalkeeper settings. Each page is paired with its view model
    /// type exactly as that type is named.
    /// </summary>
    private static void RegisterUserPages(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<BlockUserPage, BlockUserPageViewModel>();
        containerRegistry.RegisterForNavigation<BlockContractorPage, BlockContractorPageViewmodel>();
        containerRegistry.RegisterForNavigation<GoalkeeperStatsPage, GoalkeeperStatsPageViewModel>();
        containerRegistry.RegisterForNavigation<GoalsPage, GoalsPageViewModel>();
        containerRegistry.RegisterForNavigation<MyWalletHistoryPage, MyWalletHistoryPageViewModel>();
        containerRegistry.RegisterForNavigation<MyWalletPage, MyWalletPageViewModel>();
        containerRegistry.RegisterForNavigation<MyWalletTransferPage, MyWalletTransferPageViewModel>();
        containerRegistry.RegisterForNavigation<UserAccountDeletePage, UserAccountDeletePageViewModel>();
        containerRegistry.RegisterForNavigation<UserAccountDetailsPage, UserAccountDetailsPageViewModel>();
        containerRegistry.RegisterForNavigation<UserAccountPage, UserAccountPageViewModel>();
        containerRegistry.RegisterForNavigation<UserAddressPage, UserAddressPageViewModel>();
        containerRegistry.RegisterForNavigation<UserChangePasswordPage, UserChangePasswordPageViewModel>();
        containerRegistry.RegisterForNavigation<UserProfilePicturePage, UserProfilePictureViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperBankAccountPage, UserGoalkeeperBankAccountPageViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperBankAccountRegisterPage, UserGoalkeeperBankAccountRegisterPageViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperConvocationRadiusPage, UserGoalkeeperConvocationRadiusPageViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperQuizPage, UserGoalkeeperQuizPageViewModel>();
        containerRegistry.RegisterForNavigation<UserGoalkeeperSharePage, UserGoalkeeperSharePageViewModel>();
        containerRegistry.RegisterForNavigation<UserProfilePage, UserProfilePageViewModel>();
    }

    /// <summary>
    /// Registers the main menu popup as a navigation target alongside the terms of use page and the
    /// generic web view page, so the popup is opened by name like any page.
    /// </summary>
    private static void RegisterGeneralPages(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterForNavigation<MainMenuPopup, MainMenuPopupViewModel>();
        containerRegistry.RegisterForNavigation<TermsOfUsePage, TermsOfUsePageViewModel>();
        containerRegistry.RegisterForNavigation<GenericWebViewPage, GenericWebViewViewModel>();
        
    }
}
