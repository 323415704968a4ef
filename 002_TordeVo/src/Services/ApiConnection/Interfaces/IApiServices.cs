/*
 * Declares the app's facade over the backend API, covering accounts, goalkeepers, convocations,
 * wallet, blacklists and chat. Nearly every method returns its payload inside ApiResultNew, so
 * callers read one result shape. The two exceptions are AuthenticateAsync and SignIn, which return
 * a LoginResult and a plain bool. Most methods take an optional CancellationToken. Several take
 * none, among them GetAddressAsync, ForgotPasswordAsync, UpdateProfileImageAsync and
 * GetPriceAsync. Paged reads take an index and count pair, and statement, scout and match queries
 * take a start and end date.
 */
using TordeVo.Models.ChatApiModels;
using TordeVo.Models.Enums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.Api;
using Refit;

namespace TordeVo.Services.ApiConnection.Interfaces;

public interface IApiServices
{
    Task<ApiResultNew<ICollection<CityModel>>> GetCitiesAsync(string uf, CancellationToken cancellationToken = default);
    Task<ApiResultNew<ICollection<StateModel>>> GetStatesAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<UserModel>> GetProfileAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes only a cep string and has no cancellation token, so a caller cannot abort this lookup.
    /// </summary>
    Task<ApiResultNew<AddressModel>> GetAddressAsync(string cep);
    Task<ApiResultNew<bool>> ExistsCpfAsync(string cpf, CancellationToken cancellationToken = default);
    Task<ApiResultNew<bool>> ExistsEmailAsync(string email, CancellationToken cancellationToken = default);
    /// <summary>
    /// Needs both email and cpf in the same call and, unlike the Exists checks, accepts no
    /// cancellation token.
    /// </summary>
    Task<ApiResultNew<object>> ForgotPasswordAsync(string email, string cpf);
    Task<ApiResultNew<object>> CreateDeviceTokenAsync(DeviceTokenInboundModel model, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> UpdatePasswordAsync(UserPasswordInboundModel model, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> RegisterUtmAsync(string source, string campaign, CancellationToken cancellationToken = default);
    /// <summary>
    /// The payload goes in as one string named b64 and a string comes back; there is no token
    /// parameter.
    /// </summary>
    Task<ApiResultNew<string>> UpdateProfileImageAsync(string b64);
    Task<ApiResultNew<object>> AcceptTermsOfUseAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// ignoreCache defaults to false, so a plain call leaves any caching in the implementation in
    /// effect.
    /// </summary>
    Task<ApiResultNew<ConfigurationSettingsModel>> GetSettingsAsync(bool ignoreCache = false, CancellationToken cancellationToken = default);
    Task<ApiResultNew<string>> UpdateAvailabilityAsync(ApiEnums.Status3 status);
    /// <summary>
    /// nickname defaults to null, so the parameterless call sends no nickname.
    /// </summary>
    Task<ApiResultNew<GoalkeeperModel>> GetGoalkeeperAsync(string nickname = null, CancellationToken cancellationToken = default);
    Task<ApiResultNew<WalletBalancesModel>> GetWalletBalancesAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// start and end are required, while fieldTypeId is nullable and may be omitted.
    /// </summary>
    Task<ApiResultNew<GoalkeeperScoutModel>> GetScoutAsync(DateTime start, DateTime end, int? fieldTypeId = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// The cache flag here is named noCache rather than ignoreCache, and the method takes no
    /// cancellation token.
    /// </summary>
    Task<ApiResultNew<ICollection<FieldTypeModel>>> GetAllFieldTypesAsync(bool noCache = false);
    Task<ApiResultNew<VoucherValidateModel>> ValidateVoucherAsync(string code);
    Task<ApiResultNew<LastConvocationDetailsModel>> GetLastConvocationsDetailsAsync();
    Task<ApiResultNew<ConfigurationKeysModel>> GetKeysAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<ConfigurationPaymentMethods>> GetPaymentMethodsAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<ICollection<BanksModel>>> GetBanksAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<BalanceModel>> GetBalanceAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<double>> GetTransferLimitAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Paged by index and count and filtered by a set of ApiEnums.Anonymous statuses; no token can
    /// be passed.
    /// </summary>
    Task<ApiResultNew<ICollection<SupportTicketOutboundModel>>> GetAllSupportTicketsAsync(int index, int count, IEnumerable<ApiEnums.Anonymous> status);
    /// <summary>
    /// Both dates are nullable, so the range can be left open at either end.
    /// </summary>
    Task<ApiResultNew<ICollection<CashbackEntryModel>>> GetCashbackEntriesAsync(DateTime? start = null, DateTime? end = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// type and status travel as plain strings, not enums, and paging is optional here through
    /// nullable index and count.
    /// </summary>
    Task<ApiResultNew<ICollection<WalletEntryModel>>> GetWalletStatementAsync(DateTime start, DateTime end, string type, string status, int? index = null, int? count = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a List rather than the ICollection used by the other list reads.
    /// </summary>
    Task<ApiResultNew<List<PendingTransferModel>>> GetPendingTransfersAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Same name as IChatApiService.GetPendingMessagesAsync but without a cancellation token.
    /// </summary>
    Task<ApiResultNew<ICollection<MessageModel>>> GetPendingMessagesAsync(IEnumerable<string> channelsNames, string externalUserId);
    Task<ApiResultNew<double>> GetCashbackBalanceAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<ConvocationModel>> GetConvocationAsync(int id, CancellationToken cancellationToken = default);
    Task<ApiResultNew<ICollection<CreditCardModel>>> GetAllCreditCardsAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> UpdateQuizStatusAsync(bool approved, CancellationToken cancellationToken = default);
    Task<ApiResultNew<CreditCardModel>> GetCreditCardAsync(string provider = null, CancellationToken cancellationToken = default);
    Task<ApiResultNew<ConvocationConfirmModel>> CreateConvocationAsync(ConvocationInboundModel model, CancellationToken cancellationToken = default);
    /// <summary>
    /// distanceService is an optional extra; UpdateMyAddressProfileAsync below takes only the
    /// address model.
    /// </summary>
    Task<ApiResultNew<object>> UpdateMyAddressAsync(AddressInboundModel model, int? distanceService = null, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> UpdateMyAddressProfileAsync(AddressInboundModel model, CancellationToken cancellationToken = default);
    /// <summary>
    /// Sent convocations filter by ApiEnums.Status, while received ones below use Status2 plus
    /// StatusConvocation; both also narrow by year and month.
    /// </summary>
    Task<ApiResultNew<ICollection<ConvocationModel>>> GetAllConvocationSentAsync(int index, int count, ApiEnums.Status status, int year, int month);
    /// <summary>
    /// Needs the local, field type, start DateTime and duration, and returns the price as a double.
    /// </summary>
    Task<ApiResultNew<double>> GetPriceAsync(int localId, int fieldTypeId, DateTime convocationDateTime, int duration);
    Task<ApiResultNew<ICollection<ConvocationModel>>> GetAllConvocationReceivedAsync(int index, int count, ApiEnums.Status2 status, ApiEnums.StatusConvocation statusConvocation, int year, int month);
    /// <summary>
    /// Every filter is optional except gender, which is not nullable and defaults to Male, so a
    /// call that omits it still sends Male.
    /// </summary>
    Task<ApiResultNew<ICollection<RankingModel>>> GetRankingAsync(int? index = null, int? count = null, int? year = null, int? month = null, string uf = null, string city = null, string name = null, ApiEnums.GoalkeeperModelGenre gender = ApiEnums.GoalkeeperModelGenre.Male, CancellationToken cancellationToken = default);
    /// <summary>
    /// latitude and longitude are nullable and may be left out together.
    /// </summary>
    Task<ApiResultNew<ICollection<GoalkeeperModel>>> GetAllGoalkeepersAsync(int index, int count, string name, double? latitude = null, double? longitude = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// fieldTypeId is nullable here, unlike in GetPriceAsync.
    /// </summary>
    Task<ApiResultNew<double>> GetUrgencyFeeAsync(int localId, int? fieldTypeId, DateTime matchStartDateTime);
    Task<ApiResultNew<double>> GetPaymentMinAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<double>> RefundAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<PrisaViaFaq>> GetFaqAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> AddGoalkeeperToBlacklistAsync(string goalkeeperId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns an int payload rather than the created model.
    /// </summary>
    Task<ApiResultNew<int>> CreateLocalAsync(LocalInboundModel model, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> AddContractorToBlacklistAsync(string contractorId, CancellationToken cancellationToken = default);
    /// <summary>
    /// index and count default to 0 here, whereas GetMyContractorsAsync requires both.
    /// </summary>
    Task<ApiResultNew<ICollection<GoalkeeperModel>>> GetMineGoalkeepersAsync(int index = 0, int count = 0, CancellationToken cancellationToken = default);
    Task<ApiResultNew<ICollection<MyContractorModel>>> GetMyContractorsAsync(int index, int count, CancellationToken cancellationToken = default);
    Task<ApiResultNew<ICollection<BlacklistContractorModel>>> GetAllBlacklistedContractorsAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<string>> UpdateUserAsync(UserUpdateInboundModel model, CancellationToken cancellationToken = default);
    /// <summary>
    /// Goalkeeper blacklist read, paired with GetAllBlacklistedContractorsAsync for contractors;
    /// both return the full list without paging.
    /// </summary>
    Task<ApiResultNew<ICollection<BlacklistGoalkeeperModel>>> GetBlackListAllAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<TransferModel>> RescueBalanceAsync(double value, CancellationToken cancellationToken = default);
    /// <summary>
    /// CreateAsync and UpdateGoalkeeperAsync take the same GoalkeeperInboundModel and neither
    /// accepts a token.
    /// </summary>
    Task<ApiResultNew<string>> CreateAsync(GoalkeeperInboundModel model);
    Task<ApiResultNew<string>> UpdateGoalkeeperAsync(GoalkeeperInboundModel model);
    Task<ApiResultNew<ICollection<LocalModel>>> GetMineLocalAsync(int? index = null, int? count = null, CancellationToken cancellationToken = default);
    Task<ApiResultNew<GoalkeeperStatsMatches>> GetMatchesAsync(string userId, DateTime start, DateTime end);
    Task<ApiResultNew<UserRegisteredModel>> PostUserAsync(UserInboundModel model, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> UpdateMyBankAccountAsync(BankAccountInboundModel model, CancellationToken cancellationToken = default);
    Task<ApiResultNew<int>> GetCashbackRuleAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<VelvobexCartTotals>> GetCartTotalAsync(int id, CancellationToken cancellationToken = default);
    Task<ApiResultNew<VelvobexVoucherOutbound>> CreateVoucherAsync(VelvobexVoucherInbound model, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> AcceptConvocationAsync(int id, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> RejectConvocationAsync(int id, CancellationToken cancellationToken = default);
    /// <summary>
    /// The block choice is passed as an int, and the goalkeeper-side method below takes the
    /// matching shouldBlockContratanteValue.
    /// </summary>
    Task<ApiResultNew<object>> RateAsync(ConvocationRateInboundModel model, int shouldBlockGoalkeeperValue, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> RateByGoalkeeperAsync(ConvocationRateByGoalkeeperInboundModel model, int shouldBlockContratanteValue, CancellationToken cancellationToken = default);
    /// <summary>
    /// reason is optional and defaults to null.
    /// </summary>
    Task<ApiResultNew<object>> SuspendConvocationAsync(int id, string reason = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes the same convocation id as CancelConvocationAsync.
    /// </summary>
    Task<ApiResultNew<HasPunishmentOnCancellationModel>> HasPunishmentOnCancellationAsync(int id, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> CancelConvocationAsync(int id, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> CancelInviteAsync(int convocationId, string goalkeeperId = "", CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> ReadNotificationAsync(int id, CancellationToken cancellationToken = default);
    Task<ApiResultNew<DashboardPendingItemsModel>> GetPendingItemsAsync(int? index = null, int? count = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns LoginResult directly instead of an ApiResultNew.
    /// </summary>
    Task<LoginResult> AuthenticateAsync(string username, string password);
    /// <summary>
    /// Reports success only as a bool; newUser defaults to false.
    /// </summary>
    Task<bool> SignIn(string username, string password, bool newUser = false);
    Task<ApiResultNew<object>> RemoveGoalkeeperFromBlacklistAsync(string goalkeeperId, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> RemoveContractorFromBlacklistAsync(string contractorId, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> ForgetCreditCardAsync(int id, CancellationToken cancellationToken = default);
    Task<ApiResultNew<string>> DeleteUserAsync(CancellationToken cancellationToken = default);
    Task<ApiResultNew<InviteMessageModel>> GetInviteMessageAsync(int id, CancellationToken cancellationToken = default);
    /// <summary>
    /// inviteId is nullable; received defaults to true and viewed to false.
    /// </summary>
    Task<ApiResultNew<ICollection<InviteMessageModel>>> GetInviteMessagesAsync(int? inviteId, bool received = true, bool viewed = false, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns an int payload for the sent message.
    /// </summary>
    Task<ApiResultNew<int>> SendChatMessageAsync(ChatSendModel model, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes a batch of message ids; received and viewed are marked through separate calls.
    /// </summary>
    Task<ApiResultNew<object>> MarkMessagesAsReceivedAsync(int[] ids, CancellationToken cancellationToken = default);
    Task<ApiResultNew<object>> MarkMessagesAsViewedAsync(int[] ids, CancellationToken cancellationToken = default);
    Task<ApiResultNew<ICollection<ChatPendingModel>>> GetChatPendingAsync(CancellationToken cancellationToken = default);
}
