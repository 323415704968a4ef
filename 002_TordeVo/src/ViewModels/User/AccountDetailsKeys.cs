using TordeVo.AppBuilders;

namespace TordeVo.ViewModels.User;

// Navigation keys of the profile steps in AccountDetails: each is the page registered for its step.
public static class ProfileConstants { public const string Profile = Routes.UserProfilePage; }
public static class ProfilePictureModel { public const string ModelName = Routes.UserProfilePicturePage; }
public static class ContratantesAddressModel { public const string ModelName = Routes.UserAddressPage; }
public static class GoleiroAreaAtuacaoModel { public const string ModelName = Routes.UserGoalkeeperConvocationRadiusPage; }
public static class CloudinaryConfig<T> { public const string UploadDocPath = Routes.TermsOfUsePage; }
