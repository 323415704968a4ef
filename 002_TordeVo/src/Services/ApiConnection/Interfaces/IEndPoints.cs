/*
 * Declares the app's HTTP API as a Refit interface: Refit generates the implementation, and each
 * method sends one request to a route relative to the client's configured base address. The routes
 * cover static public JSON and PNG files, Google Places and Geocoding, mock wallet data, and the
 * app's own backend. Methods returning ApiResponse<T> hand the status and error back for the
 * caller to inspect. Methods returning plain T throw on a non-success status. Methods returning
 * HttpResponseMessage give the raw response to read.
 */
using Refit;
using TordeVo.Clients;
using TordeVo.Models;
using TordeVo.Models.ChatApiModels;
using TordeVo.Models.Enums;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.StaticData;
using TordeVo.ViewModels.User;

namespace TordeVo.Services.ApiConnection.Interfaces;

/// <summary>
/// Applies to every method below, so each request asks for JSON, including the PNG card requests
/// further down.
/// </summary>
[Headers("Accept: application/json")]
public interface IEndPoints
{
    #region Public Get
    /// <summary>
    /// Returning Task&lt;T&gt; rather than ApiResponse&lt;T&gt; means a non-success status surfaces
    /// as an exception from Refit, not as a value to check; the same holds for the other public
    /// JSON getters here.
    /// </summary>
    [Get("/public/app/json/features.json")]
    Task<Dictionary<string, object>> GetFeatures();

    [Get("/public/prisavia_goals.json")]
    Task<GoalsModel> GetGoalsAsync();

    [Get("/public/app/json/banks.json")]
    Task<List<BankCode>> GetBankCodesAsync();

    /// <summary>
    /// The value goes out as the query key cb; when it is null Refit leaves it out, so the request
    /// has no query. A new value on each call gives a distinct URL, so an HTTP cache cannot answer
    /// with an earlier copy.
    /// </summary>
    [Get("/public/app/json/sponsors.json")]
    Task<SponsorsDataModel> GetSponsorsAsync([AliasAs("cb")] long? cacheBuster = null);

    [Get("/public/app/json/quiz.json")]
    Task<IEnumerable<QuizQuestion>> GetQuizQuestionsAsync();

    /// <summary>
    /// Returns the raw response so the caller can read the PNG bytes itself; the nickname is
    /// substituted into the path. This route and the next differ only in the directory they read
    /// from.
    /// </summary>
    [Get("/public/card/{nickname}.png")]
    Task<HttpResponseMessage> GetGoalkeeperCardProductionAsync(string nickname);

    [Get("/hlog/card/{nickname}.png")]
    Task<HttpResponseMessage> GetGoalkeeperCardTestAsync(string nickname);
    #endregion

    #region Google Places
    /// <summary>
    /// The route is relative, so only a client whose base address is the Google Maps host can serve
    /// it. The API key travels as a query parameter. The language defaults to pt-BR when the caller
    /// omits it.
    /// </summary>
    [Get("/maps/api/place/details/json")]
    Task<PlaceDetailsResult> GetPlaceDetailsAsync(
        [Query] string placeid,
        [Query] string key,
        [Query] string language = "pt-BR");

    /// <summary>
    /// location is nullable and left out of the query when null, so the search then carries no
    /// location.
    /// </summary>
    [Get("/maps/api/place/autocomplete/json")]
    Task<GooglePlacesAutocompleteResults> GetAutocompleteResultsAsync(
        [Query] string key,
        [Query] string language,
        [Query] string components,
        [Query] string input,
        [Query] string types,
        [Query] string? location = null
    );

    /// <summary>
    /// pagetoken is null for the first page and left out of the query then; to fetch later pages,
    /// pass back the token from the previous result.
    /// </summary>
    [Get("/maps/api/place/nearbysearch/json")]
    Task<NearbyPlacesResult> GetNearbyPlacesAsync(
        [Query] string key,
        [Query] string location,
        [Query] string type,
        [Query] string rankby,
        [Query] string language,
        [Query] string keyword,
        [Query] string? pagetoken = null);

    /// <summary>
    /// latlng follows the Geocoding API form, a latitude and longitude joined by a comma, such as
    /// "-23.5,-46.6".
    /// </summary>
    [Get("/maps/api/geocode/json")]
    Task<GoogleGeocodingResults> GetGeocodingResultAsync(
        [Query] string latlng,
        [Query] string language,
        [Query] string key);
    #endregion

    #region Mock
    /// <summary>
    /// Like the public JSON reads, these return the bare collection, so a failed request throws
    /// instead of returning an ApiResponse.
    /// </summary>
    [Get("/mock/wallet")]
    Task<ICollection<WalletEntryModel>> GetMockWalletDataAsync();

    [Get("/mock/wallet/cashback")]
    Task<ICollection<WalletEntryModel>> GetMockWalletCashbackDataAsync();
    #endregion

    #region Get
    /// <summary>
    /// index and count page through the results. latitude and longitude are optional and dropped
    /// from the query when null; name is always sent.
    /// </summary>
    [Get("/api/goalkeeper/getall")]
    Task<ApiResponse<ICollection<GoalkeeperModel>>> GetAllGoalkeepersAsync(
        [Query] int index,
        [Query] int count,
        [Query] string name,
        [Query] double? latitude = null,
        [Query] double? longitude = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// From here on, each backend call returns ApiResponse&lt;T&gt;. Callers check its success flag
    /// before reading Content, which is not filled in when the request fails.
    /// </summary>
    [Get("/api/v2/velvobex/cashback/rule")]
    Task<ApiResponse<int>> GetCashbackRuleAsync(CancellationToken cancellationToken = default);

    [Get("/api/v2/velvobex/cart/totals")]
    Task<ApiResponse<VelvobexCartTotals>> GetCartTotalAsync(
        [Query] int id,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The parameter is aliased to its own name, so the query key stays uf.
    /// </summary>
    [Get("/api/address/getcities")]
    Task<ApiResponse<ICollection<CityModel>>> GetCitiesAsync(
        [AliasAs("uf")] string uf,
        CancellationToken cancellationToken = default);

    [Get("/api/address/getstates")]
    Task<ApiResponse<ICollection<StateModel>>> GetStatesAsync(
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike its neighbours, this call takes no cancellation token, so it cannot be cancelled once
    /// started.
    /// </summary>
    [Get("/api/profile/get")]
    Task<ApiResponse<UserModel>> GetProfileAsync();

    [Get("/api/blacklist/getall")]
    Task<ApiResponse<ICollection<BlacklistGoalkeeperModel>>> GetBlackListAllAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/configuration/paymentmethods")]
    Task<ApiResponse<ConfigurationPaymentMethods>> GetPaymentMethodsAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/configuration/banks")]
    Task<ApiResponse<ICollection<BanksModel>>> GetBanksAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/blacklist/goalkeeper/getall")]
    Task<ApiResponse<ICollection<BlacklistContractorModel>>> GetAllBlacklistedContractorsAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/transfer/getbalance")]
    Task<ApiResponse<BalanceModel>> GetBalanceAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/transfer/limit")]
    Task<ApiResponse<double>> GetTransferLimitAsync(
        CancellationToken cancellationToken = default);

    /// <summary>
    /// cpf is appended as a query parameter after the route; the result says whether that CPF is
    /// already registered.
    /// </summary>
    [Get("/api/register/existscpf?")]
    Task<ApiResponse<bool>> ExistsCpfAsync(
        [Query] string cpf,
        CancellationToken cancellationToken = default);

    [Get("/api/register/existsemail?")]
    Task<ApiResponse<bool>> ExistsEmailAsync(
        [Query] string email,
        CancellationToken cancellationToken = default);

    [Get("/api/address/getaddress")]
    Task<ApiResponse<AddressModel>> GetAddressAsync(
        [Query] string cep,
        CancellationToken cancellationToken = default);

    [Get("/api/configuration/getkeys")]
    Task<ApiResponse<ConfigurationKeysModel>> GetKeysAsync(
        CancellationToken cancellationToken = default);

    /// <summary>
    /// When nickname is null, Refit leaves it out of the query, so the request goes to the bare
    /// route.
    /// </summary>
    [Get("/api/goalkeeper/get")]
    Task<ApiResponse<GoalkeeperModel>> GetGoalkeeperAsync(
        [AliasAs("nickname")] string nickname = null,
        CancellationToken cancellationToken = default);

    [Get("/api/configuration/settings")]
    Task<ApiResponse<ConfigurationSettingsModel>> GetSettingsAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/voucher/validate")]
    Task<ApiResponse<VoucherValidateModel>> ValidateVoucherAsync(
        [Query] string code,
        CancellationToken cancellationToken = default);

    [Get("/api/convocation/getlastconvocation")]
    Task<ApiResponse<LastConvocationDetailsModel>> GetLastConvocationsDetailsAsync(
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Paging is optional. With both values null, the request has no query parameters.
    /// </summary>
    [Get("/api/local/getmine")]
    Task<ApiResponse<ICollection<LocalModel>>> GetMineLocalAsync(
        [Query] int? index = null,
        [Query] int? count = null,
        CancellationToken cancellationToken = default);

    [Get("/api/dashboard/getpendingitems")]
    Task<ApiResponse<DashboardPendingItemsModel>> GetPendingItemsAsync(
        [Query] int? index = null,
        [Query] int? count = null,
        CancellationToken cancellationToken = default);

    [Get("/api/convocation/get")]
    Task<ApiResponse<ConvocationModel>> GetConvocationAsync(
        [Query] int id,
        CancellationToken cancellationToken = default);

    [Get("/api/creditcard/getall")]
    Task<ApiResponse<ICollection<CreditCardModel>>> GetAllCreditCardsAsync(
        CancellationToken cancellationToken = default);

    /// <summary>
    /// A null provider is left out of the query.
    /// </summary>
    [Get("/api/creditcard/get")]
    Task<ApiResponse<CreditCardModel>> GetCreditCardAsync(
        [Query] string provider = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// userId has no path placeholder and no [Query] attribute, and Refit turns such parameters
    /// into query parameters. The request is therefore userId, start and end in the query string.
    /// The date strings are sent exactly as the caller formats them.
    /// </summary>
    [Get("/api/goalkeeper/stats/matches?")]
    Task<ApiResponse<GoalkeeperStatsMatches>> GetMatchesAsync(
        [AliasAs("userId")] string userId,
        [AliasAs("start"), Query] string start,
        [AliasAs("end"), Query] string end,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// convocationDateTime is a caller-formatted string, not a DateTime, so the caller must produce
    /// a format the server parses.
    /// </summary>
    [Get("/api/convocation/getprice")]
    Task<ApiResponse<double>> GetPriceAsync(
        [Query] int localId,
        [Query] int fieldTypeId,
        [Query] string convocationDateTime,
        [Query] int duration,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// fieldTypeId is nullable and left out of the query when null, whereas GetPriceAsync always
    /// sends it.
    /// </summary>
    [Get("/api/convocation/geturgencyfee")]
    Task<ApiResponse<double>> GetUrgencyFeeAsync(
        [Query] int localId,
        [Query] int? fieldTypeId,
        [Query] string matchStartDateTime,
        CancellationToken cancellationToken = default);

    [Get("/api/convocation/haspunishmentoncancellation")]
    Task<ApiResponse<HasPunishmentOnCancellationModel>> HasPunishmentOnCancellationAsync(
        [Query] int id,
        CancellationToken cancellationToken = default);

    [Get("/api/goalkeeper/getmine")]
    Task<ApiResponse<ICollection<GoalkeeperModel>>> GetMineGoalkeepersAsync(
        [AliasAs("index")] int index,
        [AliasAs("count")] int count,
        CancellationToken cancellationToken = default);

    [Get("/api/goalkeeper/mycontractors")]
    Task<ApiResponse<ICollection<MyContractorModel>>> GetMyContractorsAsync(
        [AliasAs("index")] int index,
        [AliasAs("count")] int count,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// CollectionFormat.Multi repeats the key once per element, so two statuses produce
    /// status=a&amp;status=b. An empty sequence adds no status key at all.
    /// </summary>
    [Get("/api/SupportTicket")]
    Task<ApiResponse<ICollection<SupportTicketOutboundModel>>> GetAllSupportTicketsAsync(
        [Query] int index,
        [Query] int count,
        [Query(CollectionFormat.Multi)] IEnumerable<Anonymous> status,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// channelsNames uses the same repeated-key form as the status filter above.
    /// </summary>
    [Get("/api/messages/getpendingmessages")]
    Task<ApiResponse<ICollection<MessageModel>>> GetPendingMessagesAsync(
        [Query(CollectionFormat.Multi)] IEnumerable<string> channelsNames,
        [Query] string externalUserId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Every filter except gender is nullable and left out when null. gender is a non-nullable enum
    /// with a default, so the query always carries genre, and it is Male unless the caller passes
    /// another value.
    /// </summary>
    [Get("/api/ranking/getall")]
    Task<ApiResponse<ICollection<RankingModel>>> GetRankingAsync(
        [Query] int? index = null,
        [Query] int? count = null,
        [Query] int? year = null,
        [Query] int? month = null,
        [Query] string uf = null,
        [Query] string city = null,
        [Query] string name = null,
        [AliasAs("genre"), Query] GoalkeeperModelGenre gender = GoalkeeperModelGenre.Male,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Every filter here is required. Two distinct status enums, Status2 and StatusConvocation, are
    /// both sent, while the sent-convocations call below uses Status.
    /// </summary>
    [Get("/api/convocation/getallreceived")]
    Task<ApiResponse<ICollection<ConvocationModel>>> GetAllConvocationReceivedAsync(
        [Query] int index,
        [Query] int count,
        [Query] Status2 status,
        [Query] StatusConvocation statusConvocation,
        [Query] int year,
        [Query] int month,
        CancellationToken cancellationToken = default);

    [Get("/api/convocation/getallsent")]
    Task<ApiResponse<ICollection<ConvocationModel>>> GetAllConvocationSentAsync(
        [Query] int index,
        [Query] int count,
        [Query] Status status,
        [Query] int year,
        [Query] int month,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// fieldTypeId is a string here, unlike the int used in the pricing calls.
    /// </summary>
    [Get("/api/goalkeeper/scout")]
    Task<ApiResponse<GoalkeeperScoutModel>> GetScoutAsync(
        [Query] string start,
        [Query] string end,
        [Query] string fieldTypeId,
        CancellationToken cancellationToken = default);

    [Get("/api/fieldtype/getall")]
    Task<ApiResponse<ICollection<FieldTypeModel>>> GetAllFieldTypesAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/Faq")]
    Task<ApiResponse<PrisaViaFaq>> GetFaqAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/v2/wallet/balances")]
    Task<ApiResponse<WalletBalancesModel>> GetWalletBalancesAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/v2/cashback/balance")]
    Task<ApiResponse<double>> GetCashbackBalanceAsync(
        CancellationToken cancellationToken = default);

    [Get("/api/v2/cashback/paymentmin")]
    Task<ApiResponse<double>> GetPaymentMinAsync(
        CancellationToken cancellationToken = default);
    #endregion

    #region Put
    /// <summary>
    /// email is explicitly a query parameter. cpf has no attribute and is not in the route, so
    /// Refit also sends it in the query. Unlike the other calls, this one takes no cancellation
    /// token.
    /// </summary>
    [Put("/api/profile/forgotpassword?")]
    Task<ApiResponse<object>> ForgotPasswordAsync(
        [Query] string email, string cpf);

    /// <summary>
    /// The image goes as the request body in the string form the caller supplies; the response
    /// content is a string.
    /// </summary>
    [Put("/api/profile/uploadimage")]
    Task<ApiResponse<string>> UpdateProfileImageAsync(
        [Body] string b64,
        CancellationToken cancellationToken = default);

    [Put("/api/goalkeeper/update")]
    Task<ApiResponse<string>> UpdateGoalkeeperAsync(
        [Body] GoalkeeperInboundModel model,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// status is aliased to its own name and, not being in the route, is sent as a query parameter.
    /// </summary>
    [Put("/api/goalkeeper/updateavailability")]
    Task<ApiResponse<string>> UpdateAvailabilityAsync(
        [AliasAs("status")] string status,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The convocation id travels in the query. The body parameter defaults to an empty string, so
    /// the PUT carries a body even when the caller passes only the id. The reject, suspend, cancel
    /// and read-notification calls follow the same pattern.
    /// </summary>
    [Put("/api/convocation/accept")]
    Task<ApiResponse<object>> AcceptConvocationAsync(
        [Query] int id,
        [Body] string emptyBody = "",
        CancellationToken cancellationToken = default);

    [Put("/api/convocation/reject")]
    Task<ApiResponse<object>> RejectConvocationAsync(
        [Query] int id,
        [Body] string emptyBody = "",
        CancellationToken cancellationToken = default);

    /// <summary>
    /// A null reason is left out of the query, so suspending without a reason sends only the id.
    /// </summary>
    [Put("/api/convocation/suspend")]
    Task<ApiResponse<object>> SuspendConvocationAsync(
        [Query] int id,
        [Query] string? reason = null,
        [Body] string emptyBody = "",
        CancellationToken cancellationToken = default);

    [Put("/api/convocation/cancel")]
    Task<ApiResponse<object>> CancelConvocationAsync(
        [Query] int id,
        [Body] string emptyBody = "",
        CancellationToken cancellationToken = default);

    [Put("/api/profile/accepttermsofuse")]
    Task<ApiResponse<object>> AcceptTermsOfUseAsync(
        CancellationToken cancellationToken = default);
    #endregion

    #region Post
    /// <summary>
    /// Model-carrying POSTs send the model as the serialized request body and return the server's
    /// result wrapped in ApiResponse.
    /// </summary>
    [Post("/api/register/user")]
    Task<ApiResponse<UserRegisteredModel>> PostUserAsync(
        [Body] UserInboundModel model,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// On success the content is an int.
    /// </summary>
    [Post("/api/local/create")]
    Task<ApiResponse<int>> CreateLocalAsync(
        [Body] LocalInboundModel model,
        CancellationToken cancellationToken = default);

    [Post("/api/profile/createdevicetoken")]
    Task<ApiResponse<object>> CreateDeviceTokenAsync(
        [Body] DeviceTokenInboundModel model,
        CancellationToken cancellationToken = default);

    [Post("/api/goalkeeper/create")]
    Task<ApiResponse<string>> CreateAsync(
        [Body] GoalkeeperInboundModel model,
        CancellationToken cancellationToken = default);

    [Post("/api/convocation/rate")]
    Task<ApiResponse<object>> RateAsync(
        [Body] ConvocationRateInboundModel model,
        CancellationToken cancellationToken = default);

    [Post("/api/convocation/ratebygoalkeeper")]
    Task<ApiResponse<object>> RateByGoalkeeperAsync(
        [Body] ConvocationRateByGoalkeeperInboundModel model,
        CancellationToken cancellationToken = default);

    [Post("/api/convocation/create")]
    Task<ApiResponse<ConvocationConfirmModel>> CreateConvocationAsync(
        [Body] ConvocationInboundModel model,
        CancellationToken cancellationToken = default);

    [Post("/api/v2/velvobex/voucher/create")]
    Task<ApiResponse<VelvobexVoucherOutbound>> CreateVoucherAsync(
        [Body] VelvobexVoucherInbound model,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The approval flag goes in the query; this POST has no body.
    /// </summary>
    [Post("/api/goalkeeper/updatequizstatus")]
    Task<ApiResponse<object>> UpdateQuizStatusAsync(
        [Query] bool approved,
        CancellationToken cancellationToken = default);
    #endregion

    #region Put
    /// <summary>
    /// This PUT sends no body or parameters; on success the content is a double.
    /// </summary>
    [Put("/api/v2/wallet/refund")]
    Task<ApiResponse<double>> RefundAsync(
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The id is sent as the query key goalkeeperId. The contractor variant below uses contractorId
    /// on a separate route.
    /// </summary>
    [Put("/api/blacklist/add")]
    Task<ApiResponse<object>> AddGoalkeeperToBlacklistAsync(
        [AliasAs("goalkeeperId")] string goalkeeperId,
        CancellationToken cancellationToken = default);

    [Put("/api/blacklist/goalkeeper/add")]
    Task<ApiResponse<object>> AddContractorToBlacklistAsync(
        [AliasAs("contractorId")] string contractorId,
        CancellationToken cancellationToken = default);


    /// <summary>
    /// value is a double sent in the query, so its text form depends on how Refit formats numbers
    /// for the URL.
    /// </summary>
    [Put("/api/transfer/rescuebalance")]
    Task<ApiResponse<TransferModel>> RescueBalanceAsync(
        [AliasAs("value")] double value,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Both ids travel in the query. body has no default here, so the caller must supply an object
    /// for the request body.
    /// </summary>
    [Put("/api/convocation/invite/cancel")]
    Task<ApiResponse<object>> CancelInviteAsync(
        [Query] int convocationId,
        [Query] string goalkeeperId,
        [Body] object body,
        CancellationToken cancellationToken = default);

    [Put("/api/dashboard/readnotification")]
    Task<ApiResponse<object>> ReadNotificationAsync(
        [Query] int id,
        [Body] string emptyBody = "",
        CancellationToken cancellationToken = default);

    [Put("/api/goalkeeper/updatemybankaccount")]
    Task<ApiResponse<object>> UpdateMyBankAccountAsync(
        [Body] BankAccountInboundModel model,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// distanceService is optional and left out of the query when null, so the address can be
    /// updated without changing it. The profile variant below has no such parameter.
    /// </summary>
    [Put("/api/goalkeeper/updatemyaddress")]
    Task<ApiResponse<object>> UpdateMyAddressAsync(
        [Body] AddressInboundModel model,
		[Query] int? distanceService = null,
		CancellationToken cancellationToken = default);

    [Put("/api/profile/update")]
    Task<ApiResponse<string>> UpdateUserAsync(
        [Body] UserUpdateInboundModel model,
        CancellationToken cancellationToken = default);

    [Put("/api/profile/updatemyaddress")]
    Task<ApiResponse<object>> UpdateMyAddressProfileAsync(
        [Body] AddressInboundModel model,
        CancellationToken cancellationToken = default);

    [Put("/api/profile/updatepassword")]
    Task<ApiResponse<object>> UpdatePasswordAsync(
        [Body] UserPasswordInboundModel model,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// source and campaign are both required query parameters.
    /// </summary>
    [Put("/api/profile/utm")]
    Task<ApiResponse<object>> RegisterUtmAsync(
        [Query] string source,
        [Query] string campaign,
        CancellationToken cancellationToken = default);
    #endregion

    #region Delete
    /// <summary>
    /// The delete calls send their identifiers in the query, not the body: goalkeeperId and
    /// contractorId on the blacklist routes, id on the credit-card route.
    /// </summary>
    [Delete("/api/blacklist/remove")]
    Task<ApiResponse<object>> RemoveGoalkeeperFromBlacklistAsync(
        [AliasAs("goalkeeperId")] string goalkeeperId,
        CancellationToken cancellationToken = default);

    [Delete("/api/blacklist/goalkeeper/remove")]
    Task<ApiResponse<object>> RemoveContractorFromBlacklistAsync(
        [AliasAs("contractorId")] string contractorId,
        CancellationToken cancellationToken = default);

    [Delete("/api/creditcard/forget")]
    Task<ApiResponse<object>> ForgetCreditCardAsync(
        [Query] int id,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes the signed-in profile with no parameters; the response content is a string.
    /// </summary>
    [Delete("/api/profile/delete")]
    Task<ApiResponse<string>> DeleteUserAsync(
        CancellationToken cancellationToken = default);
    #endregion
}
