/*
 * Wraps each backend endpoint the app uses as a method that hands a deferred Refit call to
 * IApiHandler.RunAsync and returns the handler's ApiResultNew. There are two proxies: Api, built
 * with the default Refit settings, and SpecialApi, built with the no-time-zone settings.
 * SpecialApi serves the wallet statement, cashback entries, pending transfers, invite messages and
 * most chat calls. Dates and times go to the endpoints as text in the single DateFormat pattern.
 * Only AuthenticateAsync skips the handler, and SignIn chains it with storing the session and
 * loading the profile.
 */
using Refit;
using TordeVo.AppConfig;
using TordeVo.Factories;
using TordeVo.Helpers;
using TordeVo.Models.ChatApiModels;
using TordeVo.Models.Enums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Api;

namespace TordeVo.Services.ApiConnection;

/// <summary>
/// The app's backend calls: each goes through the API handler over a Refit client made for the
/// call, so it carries the token of the current session.
/// </summary>
public class ApiServices : IApiServices
{
    /// <summary>
    /// A custom pattern with no offset and no fractional seconds; a DateTime at 19:30:05 ends in
    /// T19:30:05. Its Kind is not written, so local and UTC values are sent as the same clock text.
    /// </summary>
    private const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

    /// <summary>
    /// Runs every request; AuthenticateAsync is the only method here whose request does not pass
    /// through it.
    /// </summary>
    private readonly IApiHandler _apiHandler;

    public ApiServices(IApiHandler apiHandler)
    {
        _apiHandler = apiHandler;
    }

    /// <summary>
    /// Evaluated on every access, not cached. Each call asks HttpClientFactory.New for a client and
    /// builds a new Refit proxy over it with the default settings. Because the getter runs inside
    /// each lambda, the proxy is made only when the handler runs the call.
    /// </summary>
    internal static IEndPoints Api => RestService.For<IEndPoints>(HttpClientFactory.New(), RefitConfigurationHelper.GetDefaultRefitSettings());

    /// <summary>
    /// Built the same way on each access, but with the settings RefitConfigurationHelper provides
    /// for dates without a time zone. It serves the statement, cashback, pending transfer, invite
    /// message and chat calls, except GetPendingMessagesAsync.
    /// </summary>
    private static IEndPointsSpecialHours SpecialApi => RestService.For<IEndPointsSpecialHours>(HttpClientFactory.New(), RefitConfigurationHelper.GetNoTimezoneRefitSettings());

    /// <summary>
    /// Every wrapper passes a lambda, not a started task, so RunAsync decides when the request is
    /// made; uf and the cancellation token are forwarded unchanged.
    /// </summary>
    public Task<ApiResultNew<ICollection<CityModel>>> GetCitiesAsync(string uf, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetCitiesAsync(uf, cancellationToken));

    public Task<ApiResultNew<ICollection<StateModel>>> GetStatesAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetStatesAsync(cancellationToken));

    public Task<ApiResultNew<UserModel>> GetProfileAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetProfileAsync());

    /// <summary>
    /// The cep text goes to the endpoint as given, with no formatting or check here, and the result
    /// arrives as an AddressModel.
    /// </summary>
    public Task<ApiResultNew<AddressModel>> GetAddressAsync(string cep)
        => _apiHandler.RunAsync(() => Api.GetAddressAsync(cep));

    /// <summary>
    /// Existence checks answer with a bool inside the handler's result; the CPF and email checks
    /// differ only in endpoint and argument.
    /// </summary>
    public Task<ApiResultNew<bool>> ExistsCpfAsync(string cpf, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.ExistsCpfAsync(cpf, cancellationToken));

    public Task<ApiResultNew<bool>> ExistsEmailAsync(string email, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.ExistsEmailAsync(email, cancellationToken));

    /// <summary>
    /// The email and the cpf are sent together in one request; this wrapper takes no cancellation
    /// token.
    /// </summary>
    public Task<ApiResultNew<object>> ForgotPasswordAsync(string email, string cpf)
        => _apiHandler.RunAsync(() => Api.ForgotPasswordAsync(email, cpf));

    public Task<ApiResultNew<object>> CreateDeviceTokenAsync(DeviceTokenInboundModel model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.CreateDeviceTokenAsync(model, cancellationToken));

    public Task<ApiResultNew<object>> UpdatePasswordAsync(UserPasswordInboundModel model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.UpdatePasswordAsync(model, cancellationToken));

    /// <summary>
    /// source and campaign pass through as plain strings, null included.
    /// </summary>
    public Task<ApiResultNew<object>> RegisterUtmAsync(string source, string campaign, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.RegisterUtmAsync(source, campaign, cancellationToken));

    /// <summary>
    /// The b64 text is forwarded unchanged, and the endpoint's answer comes back as a string.
    /// </summary>
    public Task<ApiResultNew<string>> UpdateProfileImageAsync(string b64)
        => _apiHandler.RunAsync(() => Api.UpdateProfileImageAsync(b64));

    public Task<ApiResultNew<object>> AcceptTermsOfUseAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.AcceptTermsOfUseAsync(cancellationToken));

    /// <summary>
    /// With ignoreCache false, the handler receives the method name as CacheKey; with true, it
    /// receives a null key. GetAllFieldTypesAsync follows the same pattern through its noCache
    /// flag.
    /// </summary>
    public Task<ApiResultNew<ConfigurationSettingsModel>> GetSettingsAsync(bool ignoreCache = false, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetSettingsAsync(cancellationToken), new ApiHandlerOptions { CacheKey = ignoreCache ? null : nameof(GetSettingsAsync) });

    /// <summary>
    /// The enum goes as its member name from ToString, not as its number, so renaming a Status3
    /// member changes what is sent.
    /// </summary>
    public Task<ApiResultNew<string>> UpdateAvailabilityAsync(ApiEnums.Status3 status)
        => _apiHandler.RunAsync(() => Api.UpdateAvailabilityAsync(status.ToString()));

    /// <summary>
    /// A null nickname, the default, is forwarded as null.
    /// </summary>
    public Task<ApiResultNew<GoalkeeperModel>> GetGoalkeeperAsync(string nickname = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetGoalkeeperAsync(nickname, cancellationToken));

    public Task<ApiResultNew<WalletBalancesModel>> GetWalletBalancesAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetWalletBalancesAsync(cancellationToken));

    /// <summary>
    /// Both bounds are formatted with DateFormat; fieldTypeId?.ToString() turns 3 into "3" and
    /// keeps null as null.
    /// </summary>
    public Task<ApiResultNew<GoalkeeperScoutModel>> GetScoutAsync(DateTime start, DateTime end, int? fieldTypeId = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetScoutAsync(start.ToString(DateFormat), end.ToString(DateFormat), fieldTypeId?.ToString(), cancellationToken));

    /// <summary>
    /// With noCache true the CacheKey is null; otherwise it is "GetAllFieldTypesAsync", the same
    /// for every call of this method.
    /// </summary>
    public Task<ApiResultNew<ICollection<FieldTypeModel>>> GetAllFieldTypesAsync(bool noCache = false)
        => _apiHandler.RunAsync(() => Api.GetAllFieldTypesAsync(), new ApiHandlerOptions { CacheKey = noCache ? null : nameof(GetAllFieldTypesAsync) });

    public Task<ApiResultNew<VoucherValidateModel>> ValidateVoucherAsync(string code)
        => _apiHandler.RunAsync(() => Api.ValidateVoucherAsync(code));

    public Task<ApiResultNew<LastConvocationDetailsModel>> GetLastConvocationsDetailsAsync()
        => _apiHandler.RunAsync(() => Api.GetLastConvocationsDetailsAsync());

    public Task<ApiResultNew<ConfigurationKeysModel>> GetKeysAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetKeysAsync(cancellationToken));

    public Task<ApiResultNew<ConfigurationPaymentMethods>> GetPaymentMethodsAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetPaymentMethodsAsync(cancellationToken));

    public Task<ApiResultNew<ICollection<BanksModel>>> GetBanksAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetBanksAsync(cancellationToken));

    public Task<ApiResultNew<BalanceModel>> GetBalanceAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetBalanceAsync(cancellationToken));

    /// <summary>
    /// The limit comes back as a plain double inside the handler's result.
    /// </summary>
    public Task<ApiResultNew<double>> GetTransferLimitAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetTransferLimitAsync(cancellationToken));

    /// <summary>
    /// index, count and the ApiEnums.Anonymous status sequence are forwarded as given; this wrapper
    /// takes no cancellation token.
    /// </summary>
    public Task<ApiResultNew<ICollection<SupportTicketOutboundModel>>> GetAllSupportTicketsAsync(int index, int count, IEnumerable<ApiEnums.Anonymous> status)
        => _apiHandler.RunAsync(() => Api.GetAllSupportTicketsAsync(index, count, status));

    /// <summary>
    /// Both bounds are optional: a null start or end stays null instead of being formatted, and the
    /// request goes through SpecialApi.
    /// </summary>
    public Task<ApiResultNew<ICollection<CashbackEntryModel>>> GetCashbackEntriesAsync(DateTime? start = null, DateTime? end = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => SpecialApi.GetCashbackEntriesAsync(start?.ToString(DateFormat), end?.ToString(DateFormat), cancellationToken));

    /// <summary>
    /// Unlike in the cashback query, start and end are required here; type, status, index and count
    /// pass through unchanged, nulls included.
    /// </summary>
    public Task<ApiResultNew<ICollection<WalletEntryModel>>> GetWalletStatementAsync(DateTime start, DateTime end, string type, string status, int? index = null, int? count = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => SpecialApi.GetWalletStatementAsync(start.ToString(DateFormat), end.ToString(DateFormat), type, status, index, count, cancellationToken));

    /// <summary>
    /// Goes through SpecialApi and is typed as a List, not an ICollection like the other lists.
    /// </summary>
    public Task<ApiResultNew<List<PendingTransferModel>>> GetPendingTransfersAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => SpecialApi.GetPendingTransfersAsync(cancellationToken));

    /// <summary>
    /// Goes through Api, not SpecialApi, unlike the invite message and chat calls at the end of the
    /// class.
    /// </summary>
    public Task<ApiResultNew<ICollection<MessageModel>>> GetPendingMessagesAsync(IEnumerable<string> channelsNames, string externalUserId)
        => _apiHandler.RunAsync(() => Api.GetPendingMessagesAsync(channelsNames, externalUserId));

    public Task<ApiResultNew<double>> GetCashbackBalanceAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetCashbackBalanceAsync(cancellationToken));

    /// <summary>
    /// id is forwarded unchanged; the result nests the venue, field type and goalkeepers in a
    /// ConvocationModel.
    /// </summary>
    public Task<ApiResultNew<ConvocationModel>> GetConvocationAsync(int id, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetConvocationAsync(id, cancellationToken));

    public Task<ApiResultNew<ICollection<CreditCardModel>>> GetAllCreditCardsAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetAllCreditCardsAsync(cancellationToken));

    public Task<ApiResultNew<object>> UpdateQuizStatusAsync(bool approved, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.UpdateQuizStatusAsync(approved, cancellationToken));

    public Task<ApiResultNew<CreditCardModel>> GetCreditCardAsync(string provider = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetCreditCardAsync(provider, cancellationToken));

    /// <summary>
    /// The whole inbound model is sent as it is; the answer's ConvocationConfirmModel carries the
    /// price and, for Pix, the payment code.
    /// </summary>
    public Task<ApiResultNew<ConvocationConfirmModel>> CreateConvocationAsync(ConvocationInboundModel model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.CreateConvocationAsync(model, cancellationToken));

    /// <summary>
    /// distanceService defaults to null and is then forwarded as null; UpdateMyAddressProfileAsync
    /// below sends the same model type without it.
    /// </summary>
    public Task<ApiResultNew<object>> UpdateMyAddressAsync(AddressInboundModel model, int? distanceService = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.UpdateMyAddressAsync(model, distanceService, cancellationToken));

    public Task<ApiResultNew<object>> UpdateMyAddressProfileAsync(AddressInboundModel model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.UpdateMyAddressProfileAsync(model, cancellationToken));

    /// <summary>
    /// All five filters are required here and forwarded unchanged; no cancellation token is taken.
    /// </summary>
    public Task<ApiResultNew<ICollection<ConvocationModel>>> GetAllConvocationSentAsync(int index, int count, ApiEnums.Status status, int year, int month)
        => _apiHandler.RunAsync(() => Api.GetAllConvocationSentAsync(index, count, status, year, month));

    /// <summary>
    /// Only the date-time is turned into text with DateFormat; localId, fieldTypeId and duration go
    /// as numbers, and the price comes back as a double.
    /// </summary>
    public Task<ApiResultNew<double>> GetPriceAsync(int localId, int fieldTypeId, DateTime convocationDateTime, int duration)
        => _apiHandler.RunAsync(() => Api.GetPriceAsync(localId, fieldTypeId, convocationDateTime.ToString(DateFormat), duration));

    /// <summary>
    /// Two separate status enums, Status2 and StatusConvocation, are forwarded along with index,
    /// count, year and month.
    /// </summary>
    public Task<ApiResultNew<ICollection<ConvocationModel>>> GetAllConvocationReceivedAsync(int index, int count, ApiEnums.Status2 status, ApiEnums.StatusConvocation statusConvocation, int year, int month)
        => _apiHandler.RunAsync(() => Api.GetAllConvocationReceivedAsync(index, count, status, statusConvocation, year, month));

    /// <summary>
    /// Every filter is optional and forwarded as given; gender is never null, because it defaults
    /// to Male when the caller omits it.
    /// </summary>
    public Task<ApiResultNew<ICollection<RankingModel>>> GetRankingAsync(int? index = null, int? count = null, int? year = null, int? month = null, string uf = null, string city = null, string name = null, ApiEnums.GoalkeeperModelGenre gender = ApiEnums.GoalkeeperModelGenre.Male, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetRankingAsync(index, count, year, month, uf, city, name, gender, cancellationToken));

    /// <summary>
    /// latitude and longitude default to null and are forwarded as null when no position is given.
    /// </summary>
    public Task<ApiResultNew<ICollection<GoalkeeperModel>>> GetAllGoalkeepersAsync(int index, int count, string name, double? latitude = null, double? longitude = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetAllGoalkeepersAsync(index, count, name, latitude, longitude, cancellationToken));

    /// <summary>
    /// fieldTypeId may be null here, unlike in GetPriceAsync; the start goes as DateFormat text,
    /// and the fee comes back as a double.
    /// </summary>
    public Task<ApiResultNew<double>> GetUrgencyFeeAsync(int localId, int? fieldTypeId, DateTime matchStartDateTime)
        => _apiHandler.RunAsync(() => Api.GetUrgencyFeeAsync(localId, fieldTypeId, matchStartDateTime.ToString(DateFormat)));

    public Task<ApiResultNew<double>> GetPaymentMinAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetPaymentMinAsync(cancellationToken));

    /// <summary>
    /// Takes no amount; the endpoint's double answer is returned inside the handler's result.
    /// </summary>
    public Task<ApiResultNew<double>> RefundAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.RefundAsync(cancellationToken));

    public Task<ApiResultNew<PrisaViaFaq>> GetFaqAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetFaqAsync(cancellationToken));

    public Task<ApiResultNew<object>> AddGoalkeeperToBlacklistAsync(string goalkeeperId, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.AddGoalkeeperToBlacklistAsync(goalkeeperId, cancellationToken));

    /// <summary>
    /// The endpoint answers with an int, which reaches the caller inside the handler's result.
    /// </summary>
    public Task<ApiResultNew<int>> CreateLocalAsync(LocalInboundModel model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.CreateLocalAsync(model, cancellationToken));

    public Task<ApiResultNew<object>> AddContractorToBlacklistAsync(string contractorId, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.AddContractorToBlacklistAsync(contractorId, cancellationToken));

    /// <summary>
    /// index and count default to 0 and are sent as 0 when omitted.
    /// </summary>
    public Task<ApiResultNew<ICollection<GoalkeeperModel>>> GetMineGoalkeepersAsync(int index = 0, int count = 0, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetMineGoalkeepersAsync(index, count, cancellationToken));

    public Task<ApiResultNew<ICollection<MyContractorModel>>> GetMyContractorsAsync(int index, int count, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetMyContractorsAsync(index, count, cancellationToken));

    public Task<ApiResultNew<ICollection<BlacklistContractorModel>>> GetAllBlacklistedContractorsAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetAllBlacklistedContractorsAsync(cancellationToken));

    public Task<ApiResultNew<string>> UpdateUserAsync(UserUpdateInboundModel model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.UpdateUserAsync(model, cancellationToken));

    public Task<ApiResultNew<ICollection<BlacklistGoalkeeperModel>>> GetBlackListAllAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetBlackListAllAsync(cancellationToken));

    /// <summary>
    /// value is sent as a double; the result is read into TransferModel, which declares no members.
    /// </summary>
    public Task<ApiResultNew<TransferModel>> RescueBalanceAsync(double value, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.RescueBalanceAsync(value, cancellationToken));

    /// <summary>
    /// CreateAsync and UpdateGoalkeeperAsync below send the same GoalkeeperInboundModel to
    /// different endpoints, and neither takes a cancellation token.
    /// </summary>
    public Task<ApiResultNew<string>> CreateAsync(GoalkeeperInboundModel model)
        => _apiHandler.RunAsync(() => Api.CreateAsync(model));

    public Task<ApiResultNew<string>> UpdateGoalkeeperAsync(GoalkeeperInboundModel model)
        => _apiHandler.RunAsync(() => Api.UpdateGoalkeeperAsync(model));

    public Task<ApiResultNew<ICollection<LocalModel>>> GetMineLocalAsync(int? index = null, int? count = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetMineLocalAsync(index, count, cancellationToken));

    /// <summary>
    /// userId and both bounds are required; the bounds go as DateFormat text, and the answer holds
    /// the confirmed and pending counts.
    /// </summary>
    public Task<ApiResultNew<GoalkeeperStatsMatches>> GetMatchesAsync(string userId, DateTime start, DateTime end)
        => _apiHandler.RunAsync(() => Api.GetMatchesAsync(userId, start.ToString(DateFormat), end.ToString(DateFormat)));

    /// <summary>
    /// Sends the sign-up body; the result is read into UserRegisteredModel, which declares no
    /// members.
    /// </summary>
    public Task<ApiResultNew<UserRegisteredModel>> PostUserAsync(UserInboundModel model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.PostUserAsync(model, cancellationToken));

    public Task<ApiResultNew<object>> UpdateMyBankAccountAsync(BankAccountInboundModel model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.UpdateMyBankAccountAsync(model, cancellationToken));

    public Task<ApiResultNew<int>> GetCashbackRuleAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetCashbackRuleAsync(cancellationToken));

    public Task<ApiResultNew<VelvobexCartTotals>> GetCartTotalAsync(int id, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetCartTotalAsync(id, cancellationToken));

    public Task<ApiResultNew<VelvobexVoucherOutbound>> CreateVoucherAsync(VelvobexVoucherInbound model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.CreateVoucherAsync(model, cancellationToken));

    /// <summary>
    /// The token is passed by name, as in the reject, suspend, cancel convocation and read
    /// notification calls.
    /// </summary>
    public Task<ApiResultNew<object>> AcceptConvocationAsync(int id, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.AcceptConvocationAsync(id, cancellationToken: cancellationToken));

    public Task<ApiResultNew<object>> RejectConvocationAsync(int id, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.RejectConvocationAsync(id, cancellationToken: cancellationToken));

    public Task<ApiResultNew<object>> RateAsync(ConvocationRateInboundModel model, int shouldBlockGoalkeeperValue, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.RateAsync(model, cancellationToken));

    public Task<ApiResultNew<object>> RateByGoalkeeperAsync(ConvocationRateByGoalkeeperInboundModel model, int shouldBlockContratanteValue, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.RateByGoalkeeperAsync(model, cancellationToken));

    public Task<ApiResultNew<object>> SuspendConvocationAsync(int id, string reason = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.SuspendConvocationAsync(id, reason, cancellationToken: cancellationToken));

    public Task<ApiResultNew<HasPunishmentOnCancellationModel>> HasPunishmentOnCancellationAsync(int id, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.HasPunishmentOnCancellationAsync(id, cancellationToken));

    public Task<ApiResultNew<object>> CancelConvocationAsync(int id, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.CancelConvocationAsync(id, cancellationToken: cancellationToken));

    /// <summary>
    /// goalkeeperId defaults to an empty string rather than null, and an empty anonymous object is
    /// passed to the endpoint as an extra argument.
    /// </summary>
    public Task<ApiResultNew<object>> CancelInviteAsync(int convocationId, string goalkeeperId = "", CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.CancelInviteAsync(convocationId, goalkeeperId, new { }, cancellationToken));

    public Task<ApiResultNew<object>> ReadNotificationAsync(int id, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.ReadNotificationAsync(id, cancellationToken: cancellationToken));

    public Task<ApiResultNew<DashboardPendingItemsModel>> GetPendingItemsAsync(int? index = null, int? count = null, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.GetPendingItemsAsync(index, count, cancellationToken));

    /// <summary>
    /// Goes to a new AuthService instead of the handler, so the answer is a LoginResult rather than
    /// an ApiResultNew.
    /// </summary>
    public Task<LoginResult> AuthenticateAsync(string username, string password)
        => new AuthService().Login(username, password);

    /// <summary>
    /// Gets a token, keeps it with the credentials and loads the user's profile; from then on an
    /// expired session is reported when it is renewed.
    /// </summary>
    public async Task<bool> SignIn(string username, string password, bool newUser = false)
    {
        // A null result or a blank access_token ends sign-in with false before any setting is
        // written.
        var login = await AuthenticateAsync(username, password);
        if (string.IsNullOrWhiteSpace(login?.access_token))
            return false;

        // The token and credentials are stored before the profile request, since GetProfileAsync
        // runs through the handler with the current session's token.
        PrisaviaSettings.Auth.Token = login.access_token;
        // expires_in counts seconds from the device's local time: 3600 makes the token valid until
        // one hour after this line runs.
        PrisaviaSettings.Auth.TokenValidUntil = DateTime.Now.AddSeconds(login.expires_in);
        PrisaviaSettings.User.UserName = username;
        PrisaviaSettings.User.Password = password;

        // A failed or empty profile returns false, but the token and credentials stored above stay
        // in settings, and IsLogged is left unchanged.
        var profile = await GetProfileAsync();
        if (!profile.Success || profile.Result is null)
            return false;

        // The profile becomes the current user and is handed to the Sentry helper before the
        // session is marked as logged in.
        PrisaviaSettings.User.SetCurrent(profile.Result, true);
        SentryUserHelper.Set(profile.Result);
        // Both flags are set only after a profile has loaded; IsFirstLogin is cleared on every
        // successful sign-in.
        PrisaviaSettings.Auth.IsLogged = true;
        PrisaviaSettings.Auth.IsFirstLogin = false;
        return true;
    }

    /// <summary>
    /// Reverses AddGoalkeeperToBlacklistAsync for the same id; RemoveContractorFromBlacklistAsync
    /// below does the same for contractors.
    /// </summary>
    public Task<ApiResultNew<object>> RemoveGoalkeeperFromBlacklistAsync(string goalkeeperId, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.RemoveGoalkeeperFromBlacklistAsync(goalkeeperId, cancellationToken));

    public Task<ApiResultNew<object>> RemoveContractorFromBlacklistAsync(string contractorId, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.RemoveContractorFromBlacklistAsync(contractorId, cancellationToken));

    public Task<ApiResultNew<object>> ForgetCreditCardAsync(int id, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.ForgetCreditCardAsync(id, cancellationToken));

    /// <summary>
    /// Only sends the request; no setting is cleared here.
    /// </summary>
    public Task<ApiResultNew<string>> DeleteUserAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => Api.DeleteUserAsync(cancellationToken));

    /// <summary>
    /// This call and the remaining invite message and chat calls go through SpecialApi.
    /// </summary>
    public Task<ApiResultNew<InviteMessageModel>> GetInviteMessageAsync(int id, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => SpecialApi.GetInviteMessageAsync(id, cancellationToken));

    /// <summary>
    /// inviteId may be null; received defaults to true and viewed to false, and all three are
    /// forwarded as given.
    /// </summary>
    public Task<ApiResultNew<ICollection<InviteMessageModel>>> GetInviteMessagesAsync(int? inviteId, bool received = true, bool viewed = false, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => SpecialApi.GetInviteMessagesAsync(inviteId, received, viewed, cancellationToken));

    public Task<ApiResultNew<int>> SendChatMessageAsync(ChatSendModel model, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => SpecialApi.SendChatMessageAsync(model, cancellationToken));

    /// <summary>
    /// The ids go as one array; the viewed call below takes the same array shape.
    /// </summary>
    public Task<ApiResultNew<object>> MarkMessagesAsReceivedAsync(int[] ids, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => SpecialApi.MarkMessagesAsReceivedAsync(ids, cancellationToken));

    public Task<ApiResultNew<object>> MarkMessagesAsViewedAsync(int[] ids, CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => SpecialApi.MarkMessagesAsViewedAsync(ids, cancellationToken));

    /// <summary>
    /// Reads the pending chat state through SpecialApi, like the calls above it.
    /// </summary>
    public Task<ApiResultNew<ICollection<ChatPendingModel>>> GetChatPendingAsync(CancellationToken cancellationToken = default)
        => _apiHandler.RunAsync(() => SpecialApi.GetChatPendingAsync(cancellationToken));
}
