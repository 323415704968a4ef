/*
 * Holds navigation route names. Each constant's value equals its own identifier through nameof, so
 * code that registers routes and code that navigates can share the same constants. allRoutes
 * collects the constants into one list, and AllRoutes exposes that list read-only.
 */
using System.Collections.ObjectModel;

namespace TordeVo.AppBuilders;

public static class Routes
{
	/// <summary>
	/// nameof gives the identifier text, so UserProfilePage holds "UserProfilePage". Renaming a
	/// constant also changes its route value, so any stored or hand-typed route strings must change
	/// with it.
	/// </summary>
	public const string UserProfilePage = nameof(UserProfilePage);
	public const string OnBoardingPage = nameof(OnBoardingPage);
	public const string GoalsPage = nameof(GoalsPage);
	public const string HelpMenuPage = nameof(HelpMenuPage);
	public const string UserAddressPage = nameof(UserAddressPage);
	public const string LoginPage = nameof(LoginPage);
	public const string RegisterBasicPage = nameof(RegisterBasicPage);
	public const string RegisterCredentialsPage = nameof(RegisterCredentialsPage);
	public const string RegisterAddressPage = nameof(RegisterAddressPage);
	public const string UserGoalkeeperBankAccountPage = nameof(UserGoalkeeperBankAccountPage);
	public const string AppContentPage = nameof(AppContentPage);
	public const string TermsOfUsePage = nameof(TermsOfUsePage);
	public const string UserGoalkeeperQuizPage = nameof(UserGoalkeeperQuizPage);
	public const string HomePage = nameof(HomePage);
	public const string HomeNewPage = nameof(HomeNewPage);
	public const string UserGoalkeeperConvocationRadiusPage = nameof(UserGoalkeeperConvocationRadiusPage);
	public const string WalletVoucherRequestPage = nameof(WalletVoucherRequestPage);
	public const string UserGoalkeeperSharePage = nameof(UserGoalkeeperSharePage);
	public const string WalletPage = nameof(WalletPage);
	public const string ForgotPasswordPage = nameof(ForgotPasswordPage);
	public const string MyWalletTransferPage = nameof(MyWalletTransferPage);
	public const string MyWalletHistoryPage = nameof(MyWalletHistoryPage);
	public const string UserAccountPage = nameof(UserAccountPage);
	public const string UserAccountDetailsPage = nameof(UserAccountDetailsPage);
	public const string UserProfilePicturePage = nameof(UserProfilePicturePage);
	public const string SupportTicketChatPage = nameof(SupportTicketChatPage);
	public const string UserAccountDeletePage = nameof(UserAccountDeletePage);
	public const string GoalkeeperStatsPage = nameof(GoalkeeperStatsPage);
	public const string FaqPage = nameof(FaqPage);
	public const string BlockUserPage = nameof(BlockUserPage);
	public const string BlockContractorPage = nameof(BlockContractorPage);
	public const string UserGoalkeeperBankAccountRegisterPage = nameof(UserGoalkeeperBankAccountRegisterPage);
	public const string MainPage = nameof(MainPage);
	public const string UserChangePasswordPage = nameof(UserChangePasswordPage);

	/// <summary>
	/// A constant added above is not part of AllRoutes until it is also listed here. The order here
	/// is the order in which AllRoutes yields the names.
	/// </summary>
	private static List<string> allRoutes = [UserProfilePage, OnBoardingPage, GoalsPage, HelpMenuPage,
		UserAddressPage, LoginPage, RegisterBasicPage, RegisterCredentialsPage, RegisterAddressPage,
		UserGoalkeeperBankAccountPage, AppContentPage, TermsOfUsePage, UserGoalkeeperQuizPage, HomePage,
		HomeNewPage, UserGoalkeeperConvocationRadiusPage, WalletVoucherRequestPage, UserGoalkeeperSharePage,
		WalletPage, ForgotPasswordPage, MyWalletTransferPage, MyWalletHistoryPage, UserAccountPage, UserAccountDetailsPage, 
		UserProfilePicturePage, SupportTicketChatPage, UserAccountDeletePage, GoalkeeperStatsPage, FaqPage,
		BlockUserPage, UserGoalkeeperBankAccountRegisterPage, MainPage, UserChangePasswordPage];

	/// <summary>
	/// Each read wraps the same list in a new ReadOnlyCollection. Callers cannot add or remove
	/// routes through it, but it shows the list as it stands.
	/// </summary>
	public static ReadOnlyCollection<string> AllRoutes => allRoutes.AsReadOnly();
}
