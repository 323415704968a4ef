/*
 * Supplies pending-item data for the dashboard in one of two ways: it downloads a JSON document
 * and deserializes it into DashboardPendingItemsModel, or it assembles a large hard-coded model in
 * memory. The in-memory path fills MyConvocations, Convocations and Notifications with entries
 * that cover many convocation and goalkeeper statuses. All times come from GetDate, which fixes
 * 19:00 on the following day, and each entry's Start and End are offsets from that point.
 * GetGoalkeeper, GetLocal and GetFieldType build a new object on every call, so no two entries
 * share nested instances. The phone field is state shared between methods: GetPendingItemsAsync
 * writes it before building any entry, and GetGoalkeeper reads it while those entries are being
 * built.
 */
using System.Collections.ObjectModel;
using TordeVo.AppConfig;
using TordeVo.Factories;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;
using Newtonsoft.Json;

namespace TordeVo.DataSources;

/// <summary>
/// An instance keeps the phone value written by its last GetPendingItemsAsync call in a field.
/// Separate instances each hold their own copy, and the builder helpers read from that copy.
/// </summary>
public class MockDataSource
{
    /// <summary>
    /// This image address is given to every goalkeeper that GetGoalkeeper builds. It is also used
    /// by all but one of the goalkeepers written inline in MyConvocations, so changing it here
    /// changes almost every goalkeeper picture in the sample data.
    /// </summary>
    private string goleiroImage = "https://storage.example/public/profiles/503acb38-ec91-4c15-bc73-88918c50ba35200116093015.JPG";
    /// <summary>
    /// GetPendingItemsAsync overwrites this value before it builds any entry. The inline
    /// goalkeepers, every ResponsiblePhone and GetGoalkeeper then all read it, so one number
    /// appears throughout the generated data.
    /// </summary>
    private string phone = "";

    /// <summary>
    /// Fetches a remote JSON document and converts it directly into the dashboard model, so the
    /// file alone decides the data's shape. Nothing is cached, and every call goes out to the
    /// network again.
    /// </summary>
    public async Task<DashboardPendingItemsModel> GetPendingItemsAsyncJson()
    {
        // The using declaration disposes the client when the method returns, which happens only
        // after the awaited download has finished.
        using var http = HttpClientFactory.New();
        // GetStringAsync reads the whole response body into one string and throws for a
        // non-success status code. No catch exists here, so network and HTTP failures reach
        // whoever calls this method.
        var response = await http.GetStringAsync("http://test.example/prisavia/data/notificacoes.json");
        // Newtonsoft matches JSON property names to the model's properties. With default settings,
        // members missing from the document keep their default values and unknown JSON members are
        // ignored. Malformed JSON makes this call throw.
        var result = JsonConvert.DeserializeObject<DashboardPendingItemsModel>(response);

        // The deserialized model is returned as it is. It does not get the collection copying that
        // GetPendingItemsAsync does before it returns.
        return result;
    }

    /// <summary>
    /// Builds the whole sample model synchronously and wraps it in a completed task. Each call
    /// builds new objects, so goalkeeper ids from Guid.NewGuid differ between calls while names,
    /// amounts and venue data repeat. Times move with the clock because GetDate is read again on
    /// every call.
    /// </summary>
    public Task<DashboardPendingItemsModel> GetPendingItemsAsync(ref int skip)
    {
        // utcNow holds GetDate's value, which is 19:00 on the day after the current UTC date, not
        // the current instant. CreatedDateTime on every entry, and Start and End on all but one
        // entry, are offsets from it. Example: AddHours(1) gives 20:00 and AddHours(2) gives 21:00
        // on that day.
        var utcNow = GetDate();
        // Every convocation in both collections uses this name as ResponsibleName. Changing it
        // here changes all entries at once.
        var responsibleName = "Responsável Exemplo";
        // Every entry in both collections uses this as ResponsibleImagemUrl. Unlike goalkeeper
        // images, it is a local and not a field, so GetGoalkeeper cannot see it.
        var responsibleImagemUrl = "http://test.example/p1.jpeg";
        // Only the inline goalkeepers use this constant. GetGoalkeeper has its own literal with
        // the same text, so editing one name does not change the other.
        const string name = "João Exemplo";
        // This must run before the initializer below, because the inline goalkeepers,
        // ResponsiblePhone and GetGoalkeeper all read the field while their objects are being
        // built. Since it writes the field and not a local, the number stays on the instance after
        // the method returns.
        phone = "(11) 5555-0100";
        
        // A single object initializer builds the three collections. Each collection keeps its
        // elements in the order they are written here.
        var result = new DashboardPendingItemsModel
        {
            MyConvocations = new ObservableCollection<ConvocationModel>(
                new ConvocationModel[]
                {
                    new()
                    {
                        // The first MyConvocations entry is a one-hour slot from 20:00 to 21:00 on
                        // GetDate's day, waiting for payment authorization, with one named
                        // goalkeeper still Pending. Id is 0 on every entry in both collections
                        // except the second one here, which uses 1, so Id alone cannot tell these
                        // samples apart.
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // Inline goalkeepers like this one repeat GetGoalkeeper's
                                        // fields by hand instead of calling it. Those left Pending
                                        // do not set ComissionExpected or CashbackExpected, while
                                        // the Accepted, Rejected and Canceled ones set 19.84 and
                                        // 0.6. Between this entry and the next numbered one are a
                                        // PaymentDenied entry, whose Comments holds HTML markup
                                        // with a list and an anchor, and two WaitingGoalkeepers
                                        // entries with no goalkeepers.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Pending
                                    },
                                }),
                        Local = GetLocal(1),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingPaymentAuthorization,
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 1,
                        Goalkeepers = new ObservableCollection<ConvocationGoalkeeperModel>(),
                        Local = GetLocal(1),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.PaymentDenied,
                        Comments = "Aqui vai a mensagem que retorna da API no campo Comments que pode inclusive conter <i>HTML</i> <font color='green'>básico</font> <ul><li>Tente novamente</li><li><a href='app://TestPage?param=paymentPending'>Fale com o suporte</a></ul> ",
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers = new ObservableCollection<ConvocationGoalkeeperModel>(),
                        Local = GetLocal(1),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers,
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers = new ObservableCollection<ConvocationGoalkeeperModel>(),
                        Local = GetLocal(2),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers,
                        Comments = "Observações da convocação",
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // This entry has one goalkeeper place and no random place.
                                        // Its single invited goalkeeper is still Pending, so the
                                        // convocation stays WaitingGoalkeepers.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Pending
                                    },
                                }),
                        Local = GetLocal(3),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers,
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 2,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // Two goalkeepers are requested and two are listed, both
                                        // Pending. The second differs from the first only in name,
                                        // image and its generated Id, which gives the list two
                                        // distinct people.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Pending
                                    },
                                    new()
                                    {
                                        Name = "Carl Sagan",
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = "https://cache.skoob.com.br/local/images//UvsIasAlr0pcc_uAuT5uqQwzbiI=/200x/center/top/smart/filters:format(jpeg)/https://skoob.s3.amazonaws.com/autores/45/451307684005G.jpg",
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Pending
                                    }
                                }),
                        Local = GetLocal(3),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers,
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 2,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // AmountGoalkeepers is 2 but only one goalkeeper is
                                        // listed, and that one has Accepted, so the convocation
                                        // stays WaitingGoalkeepers. The next two entries repeat
                                        // this shape with the goalkeeper Rejected and then
                                        // Canceled.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Accepted,
                                        ComissionExpected = 19.84,
                                        CashbackExpected = 0.6,
                                    },
                                }),
                        Local = GetLocal(3),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers,
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 2,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // Same as the previous entry except that the single
                                        // goalkeeper has Rejected. The commission and cashback
                                        // values are still set on the rejected goalkeeper.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Rejected,
                                        ComissionExpected = 19.84,
                                        CashbackExpected = 0.6,
                                    },
                                }),
                        Local = GetLocal(3),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers,
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 2,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // Canceled version of the same two-place convocation. The
                                        // entry after it requests zero named goalkeepers and one
                                        // random goalkeeper, lists none, and has the status
                                        // NoGoalkeepersFound.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Canceled,
                                        ComissionExpected = 19.84,
                                        CashbackExpected = 0.6,
                                    },
                                }),
                        Local = GetLocal(3),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers,
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 0,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers = new ObservableCollection<ConvocationGoalkeeperModel>(),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.NoGoalkeepersFound
                    },                  
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // The goalkeeper has Accepted and the convocation is in
                                        // WaitingMatch. It still runs from 20:00 to 21:00 on
                                        // GetDate's day, like most entries.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Accepted,
                                        ComissionExpected = 19.84,
                                        CashbackExpected = 0.6,
                                    },
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingMatch,
                    },
                    new()
                    {
                        Start = DateTime.Now.AddSeconds(30),
                        End = DateTime.Now.AddSeconds(30).AddHours(1),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // This goalkeeper belongs to the only entry whose Start
                                        // and End come from DateTime.Now instead of utcNow. Start
                                        // is 30 seconds after the call and End is one hour after
                                        // Start. Example: called at 14:00:00 local time, Start is
                                        // 14:00:30 and End is 15:00:30, so this match begins
                                        // almost right away, while the others fall on the
                                        // following day.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Accepted,
                                        ComissionExpected = 19.84,
                                        CashbackExpected = 0.6,
                                    },
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingMatch,
                    },
                    new()
                    {
                        Start = utcNow.AddHours(-2),
                        End = utcNow.AddHours(-1),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // This WaitingRate entry uses negative offsets: Start is
                                        // utcNow minus 2 hours and End is utcNow minus 1 hour,
                                        // which is 17:00 to 18:00 on GetDate's day. Because utcNow
                                        // is on the next day, this range still lies after the
                                        // current moment. Its goalkeeper has no Rate.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Accepted,
                                        ComissionExpected = 19.84,
                                        CashbackExpected = 0.6,
                                    },
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingRate,
                    },                  
                    new()
                    {
                        Start = utcNow.AddHours(-2),
                        End = utcNow.AddHours(-1),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    new()
                                    {
                                        // Same as the previous WaitingRate entry, except that it
                                        // is the only entry in either collection with
                                        // ResponsibleId set. Its value comes from
                                        // PrisaviaSettings.UserId, so it is the one sample whose
                                        // ResponsibleId equals that setting.
                                        Name = name,
                                        PhoneNumber = phone,
                                        Email = "goleiro@exemplo.example",
                                        Genre = ConvocationGoalkeeperModelGenre.Male,
                                        Id = Guid.NewGuid().ToString(),
                                        ImageUrl = goleiroImage,
                                        IsRandom = false,
                                        Status = ConvocationGoalkeeperModelStatus.Accepted,
                                        ComissionExpected = 19.84,
                                        CashbackExpected = 0.6,
                                    },
                                }),
                        Local = GetLocal(0),
                        ResponsibleId = PrisaviaSettings.UserId,
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingRate,
                    }
                }),
            Convocations = new ObservableCollection<ConvocationModel>(
                new ConvocationModel[]
                {
                    new()
                    {
                        // Goalkeepers in Convocations are built through GetGoalkeeper, so each has
                        // commission 19.84 and cashback 0.6 whatever its status. The first two
                        // entries differ only in IsRandom and AmountRandomGoalkeepers, 0 then 1,
                        // with the goalkeeper Waiting. Later entries cover WaitingMatch,
                        // Suspended, random goalkeepers marked Unavailable, WaitingRate and one
                        // Finished entry. That Finished entry is the only call that passes
                        // withRate as true.
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(false, ConvocationGoalkeeperModelStatus.Waiting)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(true, ConvocationGoalkeeperModelStatus.Waiting)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(false, ConvocationGoalkeeperModelStatus.Accepted)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingMatch
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(false, ConvocationGoalkeeperModelStatus.Accepted)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.Suspended
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(true, ConvocationGoalkeeperModelStatus.Unavailable)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(false, ConvocationGoalkeeperModelStatus.Accepted)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingMatch,
                        Comments = "Observações da convocação"
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(false, ConvocationGoalkeeperModelStatus.Accepted)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.Suspended,
                        Comments = "Observações da convocação"
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 1,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(true, ConvocationGoalkeeperModelStatus.Unavailable)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingGoalkeepers,
                        Comments = "Observações da convocação"
                    },
                    new()
                    {
                        Start = utcNow.AddHours(-1),
                        End = utcNow.AddHours(-2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(false, ConvocationGoalkeeperModelStatus.Accepted)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingRate,
                        Comments = "Observações da convocação"
                    },
                    new()
                    {
                        Start = utcNow.AddHours(1),
                        End = utcNow.AddHours(2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(false, ConvocationGoalkeeperModelStatus.Accepted, true)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.Finished,
                        Comments = "Observações da convocação finalizada"
                    },
                    new()
                    {
                        Start = utcNow.AddHours(-1),
                        End = utcNow.AddHours(-2),
                        AmountGoalkeepers = 1,
                        AmountRandomGoalkeepers = 0,
                        CreatedDateTime = utcNow,
                        FieldType = GetFieldType(),
                        Id = 0,
                        Goalkeepers =
                            new ObservableCollection<ConvocationGoalkeeperModel>(
                                new ConvocationGoalkeeperModel[]
                                {
                                    GetGoalkeeper(false, ConvocationGoalkeeperModelStatus.Accepted)
                                }),
                        Local = GetLocal(0),
                        ResponsibleName = responsibleName,
                        ResponsibleImagemUrl = responsibleImagemUrl,
                        ResponsiblePhone = phone,
                        Status = ConvocationModelStatus.WaitingRate,
                        Comments = "Observações da convocação"
                    },
                }),
            Notifications = new ObservableCollection<NotificationModel>(new NotificationModel[]
            {
                new()
                {
                    // There are three notifications, all of type Info. The first has no ImageUrl,
                    // the second adds one, and the third keeps that image but has empty Title and
                    // Content. Each UpdatedDateTime calls GetDate separately, which gives 19:00 on
                    // the following day.
                    Title = "Título da notificação",
                    Content = "Conteúdo da notificação",
                    Type = NotificationModelType.Info, 
                    UpdatedDateTime = GetDate()
                },
                new()
                {
                    ImageUrl = "https://storage-hlog.example/hlog/ads/160811140758/luva_poker_champion_color_pro_gold.jpg",
                    Title = "Título da notificação",
                    Content = "Conteúdo da notificação",
                    Type = NotificationModelType.Info, 
                    UpdatedDateTime = GetDate()
                },
                new()
                {
                    ImageUrl = "https://storage-hlog.example/hlog/ads/160811140758/luva_poker_champion_color_pro_gold.jpg",
                    Title = "",
                    Content = "",
                    Type = NotificationModelType.Info,
                    UpdatedDateTime = GetDate()
                }
           })
        };

        // A new model is returned instead of result itself. Only the three collections are carried
        // over, and any other property keeps the default of a freshly built
        // DashboardPendingItemsModel.
        var pendingItems = new DashboardPendingItemsModel();
        
        // The ObservableCollection constructor copies the source items into a new internal list.
        // The returned model therefore owns its own collection instances, but the items in them
        // are the same objects built above.
        pendingItems.Notifications = new ObservableCollection<NotificationModel>(result.Notifications);
        pendingItems.MyConvocations = new ObservableCollection<ConvocationModel>(result.MyConvocations);
        // Once these copies are made, result is no longer referenced, so nothing outside the
        // returned model holds the original collections.
        pendingItems.Convocations = new ObservableCollection<ConvocationModel>(result.Convocations);
        
        // Task.FromResult returns a task that has already completed. Awaiting this method
        // therefore continues straight away, because all the building above has already run on the
        // caller's thread.
        return Task.FromResult(pendingItems);
    }

    /// <summary>
    /// Shared goalkeeper builder used by every entry in Convocations. Only IsRandom, Status and the
    /// optional Rate vary, and every other field is a fixed sample value.
    /// </summary>
    private ConvocationGoalkeeperModel GetGoalkeeper(
        bool isRandom,
        ConvocationGoalkeeperModelStatus status,
        bool withRate = false)
    {
        // PhoneNumber reads the phone field at call time. It holds the number GetPendingItemsAsync
        // wrote, because every call to this method happens inside that method's initializer, after
        // the write. Id is a new Guid string on each call, so two goalkeepers built with the same
        // arguments still have different ids.
        var goalkeeper = new ConvocationGoalkeeperModel
        {
            Name = "João Exemplo",
            PhoneNumber = phone,
            Email = "goleiro@exemplo.example",
            Genre = ConvocationGoalkeeperModelGenre.Male,
            Id = Guid.NewGuid().ToString(),
            ImageUrl = goleiroImage,
            IsRandom = isRandom,
            Status = status,
            ComissionExpected = 19.84,
            CashbackExpected = 0.6,
        };

        // The goalkeeper gets a ConvocationRateModel only when withRate is true; otherwise this
        // method does not assign Rate. The rating is a fixed sample: attended, on time, wearing
        // the shirt, PersonalityTotal 5, TechniqueTotal 10 and TotalPoints 30, marked as not
        // self-evaluated, with a comment text.
        if (withRate)
            goalkeeper.Rate = new ConvocationRateModel
            {
                HasAttended = true,
                OnTime = true,
                PersonalityTotal = 5,
                TechniqueTotal = 10,
                UsingShirt = true,
                TotalPoints = 30,
                AutoEvaluated = false,
                Comments = "é um excelente goleiro, pegou todas as bolas, parabens ao tordevo"
            };

        // A new instance is returned on every call. Editing one entry's goalkeeper therefore never
        // changes another's.
        return goalkeeper;
    }

    /// <summary>
    /// Returns a new LocalModel for one fixed venue, with its name, phone number and a full
    /// address. Callers pass different numbers, but all the entries built here carry the same venue
    /// data.
    /// </summary>
    private LocalModel GetLocal(int size = 0)
    {
        // The AddressModel is built inline inside the venue, so every call also creates its own
        // address object. Two entries never share either instance.
        var local = new LocalModel
        {
            Address = new AddressModel
            {
                City = "Curitiba",
                District = "Mossunguê",
                State = "Paraná",
                StateCode = "PR",
                StreetName = "Rua Exemplo",
                StreetNumber = "1000",
                ZipCode = "20271-130"
            },
            Name = "Arena Exemplo",
            PhoneNumber = "00 0000-0000"
        };

        // The venue is not cached. Each convocation gets a separate object, even though the values
        // are equal.
        return local;
    }

    /// <summary>
    /// Builds a sample field type with Id 0 and a fixed name. A new instance is made on each call,
    /// so each convocation holds its own FieldTypeModel even though all of them carry the same
    /// values.
    /// </summary>
    private FieldTypeModel GetFieldType()
    {
        return new FieldTypeModel
        {
            Id = 0, Name = "Society Grama Sintética"
        };
    }

    /// <summary>
    /// Builds 19:00 on the day after the current UTC date. GetPendingItemsAsync uses this as its
    /// base time and as each notification's UpdatedDateTime.
    /// </summary>
    public DateTime GetDate()
    {
        // Adds one day to the current UTC time, and the next line keeps only the date part of the
        // sum. Example: at 22:15 UTC, this gives 22:15 on the next UTC day.
        var tomorrow = DateTime.UtcNow.AddDays(1);
        // Keeps the year, month and day of that value, throws away its time of day, sets the time
        // to 19:00:00 and marks the result with DateTimeKind.Local. Example: from 22:15 on the
        // next UTC day it yields 19:00:00 on that same date.
        var date = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 19, 0, 0, DateTimeKind.Local);
        // The same result comes back for every call made during one UTC day, so entries and
        // notifications built together share one base time.
        return date;
    }
}
