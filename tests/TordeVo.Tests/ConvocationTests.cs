/*
 * Drives the contractor's convocation flow through the running app against a test backend. Users
 * are registered directly over HTTP, and goalkeepers also get a profile and are made available. A
 * contractor is then signed in and the convocation page is opened by navigation. Helpers step
 * through the date, place, field-type and level pages by executing view-model commands and waiting
 * until the next page's view model is shown. Tests assert on prices, popups, toasts, dialogs and
 * the details handed on. Every test first enters the UI thread.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using DryIoc;
using LocalizationResourceManager.Maui;
using Mopups.Services;
using PhoneHost;
using Prism.Navigation;
using TordeVo.Helpers;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.ViewModels.Convocation;
using TordeVo.Views.Convocation;
using Toast = CommunityToolkit.Maui.Alerts.Toast;

namespace TordeVo.Tests;

/// <summary>A contractor creates a convocation on ConvocationPage and the pages it opens.</summary>
[Collection("app")]
public class ConvocationTests(AppFixture app)
{
    /// <summary>
    /// Loc and Api are resolved from the fixture's container on each access rather than being
    /// cached.
    /// </summary>
    private static ILocalizationResourceManager Loc => AppFixture.Container.Resolve<ILocalizationResourceManager>();
    private static IApiServices Api => AppFixture.Container.Resolve<IApiServices>();

    /// <summary>
    /// Gives the shown page's binding context as T, or null when no page is shown or the context is
    /// of another type.
    /// </summary>
    private static T Vm<T>() where T : class => AppFixture.CurrentPage?.BindingContext as T;

    /// <summary>
    /// WaitFor is always given functions that return null until a condition holds. Waiting for a
    /// view model of type T is how each step learns that the next navigation has finished.
    /// </summary>
    private static Task<T> Current<T>() where T : class => AppFixture.WaitFor(Vm<T>);

    /// <summary>A user registered on the backend (with an address unless told); a goalkeeper when a genre is given. Returns its e-mail.</summary>
    private async Task<string> Register(string genre = null, string nickName = null, bool withAddress = true)
    {
        // The client talks to the test backend directly, so users and goalkeepers exist before the
        // app looks for them.
        using var http = app.Backend.CreateClient();
        // A new GUID in each address keeps every registration unique, so repeated runs against the
        // same backend do not clash.
        var email = $"conv{Guid.NewGuid():N}@mail.com";
        var address = new { StreetName = "Avenida Paulista", StreetNumber = "100", District = "Bela Vista", ZipCode = "01310-100", CityName = "São Paulo", StateCode = "SP", Latitude = -23.5614, Longitude = -46.6559 };
        (await http.PostAsJsonAsync("/api/register/user", new
        {
            FullName = genre == null ? "Carlos Contratante" : $"Goleiro {nickName}", Email = email, CPF = CpfGeneratorHelper.Gerar(), Password = "segredo1",
            ConfirmPassword = "segredo1", PhoneNumber = "11987654321", DateOfBirth = new DateTime(1990, 1, 1), Address = withAddress ? address : null
        })).EnsureSuccessStatusCode();
        // A null genre stands for a contractor, which needs no token and no goalkeeper profile.
        if (genre == null)
            return email;
        // A password-grant token request is sent as a form body. Its access_token field becomes
        // the bearer header for the two goalkeeper calls below.
        var token = await (await http.PostAsync("/api/token", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["grant_type"] = "password", ["username"] = email, ["password"] = "segredo1" }))).Content.ReadFromJsonAsync<Dictionary<string, object>>();
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token!["access_token"].ToString());
        (await http.PostAsJsonAsync("/api/goalkeeper/create", new { NickName = nickName, Genre = genre })).EnsureSuccessStatusCode();
        (await http.PutAsync("/api/goalkeeper/updateavailability?status=Available", null)).EnsureSuccessStatusCode();
        return email;
    }

    /// <summary>Logs a new contractor in and opens ConvocationPage as the home page does.</summary>
    private async Task<ConvocationPageViewModel> OpenConvocationPage(params (string, object)[] parameters) => await OpenConvocationPage(null, parameters);

    /// <summary>
    /// Signs in a freshly registered contractor and runs afterLogin while already signed in, so it
    /// can seed backend data with that user's token. It then navigates with an absolute URI and
    /// passes parameters such as voucher or nickname.
    /// </summary>
    private async Task<ConvocationPageViewModel> OpenConvocationPage(Func<Task> afterLogin, params (string, object)[] parameters)
    {
        Assert.True(await Api.SignIn(await Register(), "segredo1"));
        if (afterLogin != null)
            await afterLogin();
        var result = await AppFixture.Container.Resolve<INavigationService>().NavigateAsync("/NavigationPage/ConvocationPage", parameters);
        // On failure, the assertion message carries the navigation exception's text.
        Assert.True(result.Success, result.Exception?.ToString());
        return await Current<ConvocationPageViewModel>();
    }

    /// <summary>
    /// Picks the day, then the time as HH:mm, then a duration, and confirms. It returns only once
    /// the convocation page reports a date and time.
    /// </summary>
    private static async Task ChooseDateTime(ConvocationPageViewModel vm, DateTime start, int minutes = 90)
    {
        await vm.GoToDateTimeCommand.ExecuteAsync(null);
        var page = await Current<ConvocationDateTimePageViewModel>();
        page.DaySelectedCommand.Execute(start.Date);
        page.SelectedTime = start.ToString("HH:mm");
        // First throws when no entry has the requested length, so minutes must be a duration the
        // page offers; these tests use 90 and 60.
        page.SelectedDuration = page.DurationList.First(d => d.DurationInMinutes == minutes);
        await page.ConfirmCommand.ExecuteAsync(null);
        await AppFixture.WaitFor(() => vm.HasDateTime ? vm : null);
    }

    /// <summary>
    /// The place is created through the app's API as the signed-in user. A six-character random
    /// suffix lets its name be found later among other places.
    /// </summary>
    private static async Task<(int Id, string Name)> CreateOwnPlace()
    {
        var name = "Quadra " + Guid.NewGuid().ToString("N")[..6];
        var id = await Api.CreateLocalAsync(new LocalInboundModel
        {
            Name = name,
            Address = new AddressInboundModel { StreetName = "Rua Palestra Itália", StreetNumber = "200", District = "Perdizes", ZipCode = "05001-200", CityName = "São Paulo", StateCode = "SP", Latitude = -23.5275, Longitude = -46.6784 }
        });
        Assert.True(id.Success);
        return (id.Result, name);
    }

    /// <summary>An own place made through the app's API, picked on the place page, then field type and level.</summary>
    private static async Task ChooseOwnPlace(ConvocationPageViewModel vm, string fieldType = "Society")
    {
        var (_, name) = await CreateOwnPlace();
        await vm.GoToPlaceCommand.ExecuteAsync(null);
        var places = await Current<ConvocationPlacePageViewModel>();
        // Result is null while the list loads, hence the null-conditional. The wait ends once the
        // new place appears by name.
        var place = await AppFixture.WaitFor(() => places.VisiblePlacesLoader.Result?.FirstOrDefault(p => p.Name == name));
        places.SelectedMyPlace = place;
        await places.ConfirmButtonCommand.ExecuteAsync(null);
        // Confirming an own place leads on to the field type page, so field type and level must be
        // chosen before the convocation page shows the place.
        await ChooseFieldTypeAndLevel(fieldType);
        await AppFixture.WaitFor(() => vm.HasPlace ? vm : null);
    }

    private static async Task ChooseFieldTypeAndLevel(string fieldType)
    {
        var types = await Current<ConvocationFieldTypePageViewModel>();
        // Waits for initialization first, then waits again until the named type is present in
        // FieldTypes.
        await AppFixture.WaitFor(() => types.IsInitialized ? types : null);
        await types.SelectItemCommand.ExecuteAsync(await AppFixture.WaitFor(() => types.FieldTypes.FirstOrDefault(t => t.Name == fieldType)));
        var levels = await Current<ConvocationLevelPageViewModel>();
        // The level is always "Médio", which the tests' level assertions rely on.
        await levels.SelectItemCommand.ExecuteAsync(levels.Levels.First(l => l.Name == "Médio"));
    }

    [Fact]
    public async Task Contractor_chooses_date_own_place_field_type_level_and_goalkeepers_sees_the_price_and_goes_on_to_the_details()
    {
        await UiThread.Enter();
        var nick = "Paredao" + Guid.NewGuid().ToString("N")[..6];
        // A male goalkeeper with a unique nickname, so the specific search below finds exactly one
        // match.
        await Register("Male", nick);
        var vm = await OpenConvocationPage();
        var start = DateTime.Today.AddDays(2).AddHours(20);

        await ChooseDateTime(vm, start);
        await ChooseOwnPlace(vm);
        Assert.Equal("Society", vm.SelectedFieldType.Name);
        Assert.Equal("Médio", vm.SelectedLevel.Name);

        // The gender drawer comes first; choosing a gender opens the goalkeeper drawer, in which a
        // random goalkeeper is added.
        vm.ShowGoalkeeperGenderDrawerCommand.Execute(null);
        Assert.True(vm.IsShowingGoalkeeperGenderDrawer);
        vm.SelectGoalkeeperGenderCommand.Execute("Masculino");
        Assert.True(vm.IsShowingGoalkeeperDrawer);
        vm.AddRandomGoalkeeperCommand.Execute(null);

        await vm.GoToSpecificGoalkeeperPageCommand.ExecuteAsync(null);
        var specific = await Current<ConvocationSpecificGoalkeeperPageViewModel>();
        await AppFixture.WaitFor(() => specific.IsInitialized ? specific : null);
        specific.SearchTerm = nick;
        await specific.SearchCommand.ExecuteAsync(null);
        // Assert.Single both proves the search found exactly one goalkeeper and hands that
        // goalkeeper to the selection command.
        await specific.SelectGoalkeeperCommand.ExecuteAsync(Assert.Single(specific.GoalkeepersList));
        await specific.ConfirmCommand.ExecuteAsync(null);
        // One random plus one specific goalkeeper makes the count of 2 awaited here.
        await AppFixture.WaitFor(() => vm.GoalkeepersCount == 2 ? vm : null);
        Assert.Equal(1, vm.RandomGoalkeepersCount);

        // Society costs 60 an hour: 90 minutes are 90 a goalkeeper.
        vm.IsShowingGoalkeeperDrawer = false;
        // A price of 0 means it has not loaded yet, so the test waits for a positive value before
        // reading it.
        await AppFixture.WaitFor(() => vm.PricePerGoalkeeper > 0 ? vm : null);
        Assert.Equal(90m, vm.PricePerGoalkeeper);
        // Two goalkeepers at 90 each make 180.
        Assert.Equal(180m, vm.PriceTotal);
        // The match is two days away, so no extra-fee popup may be on the stack.
        Assert.DoesNotContain(MopupService.Instance.PopupStack, p => p is ExtraFeePage);

        // Waits until no extra-fee popup is open and no price is loading, so confirming does not
        // race with either.
        await AppFixture.WaitFor(() => vm.PopupExtraFeeOpen || vm.IsLoadingPrice ? null : vm);
        await vm.ConfirmConvocationCommand.ExecuteAsync(null);
        var details = (await Current<ConvocationDetailsPageViewModel>()).ConvocationDetails;
        // Assert.Same shows that the details page receives the very object the convocation page
        // holds.
        Assert.Same(vm.ConvocationDetails, details);
        Assert.Equal(start, details.DateDetails.SelectedDateTime);
        Assert.Equal(90, details.DateDetails.SelectedDuration.DurationInMinutes);
        Assert.Equal("Society", details.PlaceDetails.FieldType.Name);
        Assert.Contains(details.Goalkeepers, g => g.NickName == nick);
        Assert.Equal(180m, details.PriceTotal);
        // The urgency fee stays at 0 for a match two days ahead.
        Assert.Equal(0d, details.UrgencyFee);
    }

    [Fact]
    public async Task A_profile_without_an_address_is_told_on_the_convocation_page_whose_notice_then_closes()
    {
        await UiThread.Enter();
        // Registering without an address is what makes the page show its notice.
        Assert.True(await Api.SignIn(await Register(withAddress: false), "segredo1"));
        Assert.True((await AppFixture.Container.Resolve<INavigationService>().NavigateAsync("/NavigationPage/ConvocationPage")).Success);
        var page = await AppFixture.Showing<ConvocationPage>();
        Assert.Contains("Endereço incorreto.", Screen.Describe(page, []));

        // Tapping the close text must succeed, and the notice text must then be gone from the
        // page's description.
        Assert.True(Screen.Tap(page, "Fechar"));
        Assert.DoesNotContain("Endereço incorreto.", Screen.Describe(page, []));
    }

    [Fact]
    public async Task A_searched_google_place_is_saved_as_a_new_own_place_and_comes_back_with_its_field_type()
    {
        await UiThread.Enter();
        var vm = await OpenConvocationPage();
        await vm.GoToPlaceCommand.ExecuteAsync(null);
        var places = await Current<ConvocationPlacePageViewModel>();
        places.SearchTerm = "Arena Paulista";
        await places.SearchCommand.ExecuteAsync(null);
        // The first search result is taken; the next line pins which place that is.
        places.SelectedMyPlace = await AppFixture.WaitFor(() => places.VisiblePlacesLoader.Result?.FirstOrDefault());
        Assert.Equal("Arena Paulista Society", places.SelectedMyPlace.Name);
        await places.ConfirmButtonCommand.ExecuteAsync(null);

        // A searched place opens a map page instead of the field type page reached from an own
        // place.
        var map = await Current<ConvocationPlaceMapPageViewModel>();
        // HasPhoneNumber is the sign awaited that the place's details have loaded.
        await AppFixture.WaitFor(() => map.HasPhoneNumber ? map : null);
        Assert.Equal("-23.5614,-46.6559", map.Coordinates);
        await map.ConfirmCommand.ExecuteAsync(null);

        var address = await Current<ConvocationPlaceAddressPageViewModel>();
        Assert.Equal("Arena Paulista Society", address.PlaceName);
        Assert.Equal("Avenida Paulista", address.AddressForm.Street);
        // SaveCommand is started but not awaited, because it waits on a confirmation dialog that
        // the test must answer first.
        var saving = address.SaveCommand.ExecuteAsync(null);
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<TordeVo.Controls.ConfirmationDialog>().LastOrDefault());
        Assert.Contains("Avenida Paulista, 1578", Screen.Describe(dialog, []));
        // Answering yes lets the pending save finish, which is then awaited.
        Assert.True(Screen.Tap(dialog, Loc["YesButton"]));
        await saving;

        await ChooseFieldTypeAndLevel("Futsal");
        await AppFixture.WaitFor(() => vm.HasPlace ? vm : null);
        Assert.Equal("Arena Paulista Society", vm.SelectedPlace.Name);
        // A positive Id shows that the place was saved on the backend. The final assertion checks
        // that it is among the user's own places.
        Assert.True(vm.SelectedPlace.Id > 0);
        Assert.Equal("Futsal", vm.SelectedFieldType.Name);
        Assert.Contains((await Api.GetMineLocalAsync()).Result, l => l.Id == vm.SelectedPlace.Id);
    }

    [Fact]
    public async Task A_time_already_past_on_the_chosen_day_is_refused_with_the_toast()
    {
        await UiThread.Enter();
        var vm = await OpenConvocationPage();
        await vm.GoToDateTimeCommand.ExecuteAsync(null);
        var page = await Current<ConvocationDateTimePageViewModel>();
        // Choosing today makes every time earlier than now a past time.
        page.DaySelectedCommand.Execute(DateTime.Today);

        page.SelectedTime = "00:00";

        // The rejected time is cleared to null and the time picker stays shown.
        Assert.Null(page.SelectedTime);
        Assert.True(page.IsShowingTime);
        var message = string.Format(Loc["InvalidTimeForCurrentDateFormat"], DateTime.Today.ToString("dd/MM"));
        // The shown-toasts list is read under its own lock, as each read of it in these tests is.
        lock (Toast.Shown) Assert.Contains(Toast.Shown, t => t.Text == message);
        // A later time on the same day is kept as given.
        page.SelectedTime = "23:45";
        Assert.Equal("23:45", page.SelectedTime);
    }

    [Fact]
    public async Task A_date_already_chosen_is_changed_from_the_calendar_on_a_second_visit()
    {
        await UiThread.Enter();
        var vm = await OpenConvocationPage();
        // The first visit sets a day three days ahead at 23:45.
        await ChooseDateTime(vm, DateTime.Today.AddDays(3).AddHours(23).AddMinutes(45));
        // A day of the month the calendar opens on (today's).
        var day = DateTime.Today.AddDays(1).Month == DateTime.Today.Month ? DateTime.Today.AddDays(1) : DateTime.Today;

        await vm.GoToDateTimeCommand.ExecuteAsync(null);
        var dateTime = await Current<ConvocationDateTimePageViewModel>();
        var page = AppFixture.CurrentPage!;
        // The date text labelled "Data: " is tapped to open the calendar. Then a day number is
        // tapped and the choice confirmed.
        Assert.True(Screen.Tap(page, "Data: " + dateTime.SelectedDateText));
        Assert.True(Screen.Tap(page, day.Day.ToString()));
        Assert.True(Screen.Tap(page, "Confirmar"));

        // Only the day changes and 23:45 is kept. For example, on the 10th the 11th at 23:45 is
        // expected. On the last day of a month, tomorrow falls in the next month, so today is used
        // instead.
        await AppFixture.WaitFor(() => vm.SelectedDateTime == day.AddHours(23).AddMinutes(45) ? vm : null);
    }

    /// <summary>The backend charges the fee within 24 hours; the app offers it for a match less than four hours away.</summary>
    [Theory]
    [InlineData(2, "LessThanThreeHoursText")]
    [InlineData(10, null)]
    public async Task The_urgency_fee_is_offered_for_a_match_less_than_four_hours_away_and_Sim_adds_it(int hoursAhead, string textKey)
    {
        await UiThread.Enter();
        var vm = await OpenConvocationPage();
        var now = DateTime.Now.AddHours(hoursAhead);
        // Rounds the start up to the next quarter hour. For example, 14:07 is 847 minutes; 847/15
        // = 56.47, whose ceiling is 57, and 57×15 = 855 minutes, which is 14:15.
        var start = now.Date.AddMinutes(Math.Ceiling(now.TimeOfDay.TotalMinutes / 15) * 15);
        // A 60-minute match makes the base price one hour of the field type.
        await ChooseDateTime(vm, start, 60);
        await ChooseOwnPlace(vm, "Futsal");
        vm.ShowGoalkeeperGenderDrawerCommand.Execute(null);
        vm.SelectGoalkeeperGenderCommand.Execute("Masculino");
        vm.AddRandomGoalkeeperCommand.Execute(null);
        // Waits for a price and for no popup being open before the drawer is closed.
        await AppFixture.WaitFor(() => vm.PricePerGoalkeeper > 0 && !vm.PopupExtraFeeOpen ? vm : null);

        vm.IsShowingGoalkeeperDrawer = false;

        // Ten hours ahead no popup is expected, and one goalkeeper for one hour of futsal costs
        // 50.
        if (textKey is null)
        {
            await AppFixture.WaitFor(() => vm.PopupExtraFeeOpen ? null : vm);
            Assert.DoesNotContain(MopupService.Instance.PopupStack, p => p is ExtraFeePage);
            Assert.Equal(50m, vm.PriceTotal);
            return;
        }
        // Two hours ahead, the extra-fee popup must appear and show the expected text.
        var popup = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<ExtraFeePage>().LastOrDefault());
        Assert.Contains(Loc[textKey], Screen.Describe(popup, []));
        Assert.True(Screen.Tap(popup, Loc["YesButton"]));
        // Waits until the fee is ticked and the price has reloaded before asserting the total.
        await AppFixture.WaitFor(() => vm.IsExtraFeeChecked && !vm.IsLoadingPrice ? vm : null);
        Assert.DoesNotContain(MopupService.Instance.PopupStack, p => p is ExtraFeePage);
        // Futsal costs 50 an hour; the backend's fee is 15 a goalkeeper.
        Assert.Equal(65m, vm.PriceTotal);
        // Confirming carries the fee into the convocation details.
        await vm.ConfirmConvocationCommand.ExecuteAsync(null);
        Assert.Equal(15d, vm.ConvocationDetails.UrgencyFee);
    }

    [Fact]
    public async Task No_more_than_four_goalkeepers_are_called()
    {
        await UiThread.Enter();
        var vm = await OpenConvocationPage();
        vm.ShowGoalkeeperGenderDrawerCommand.Execute(null);
        vm.SelectGoalkeeperGenderCommand.Execute("Feminino");
        // Five adds, one more than allowed, so the last one must have no effect.
        for (var i = 0; i < 5; i++)
            vm.AddRandomGoalkeeperCommand.Execute(null);

        Assert.Equal(4, vm.GoalkeepersCount);
        Assert.False(vm.CanAddGoalkeepers);
        // Every random goalkeeper is named by the format filled with the female gender text.
        Assert.All(vm.Goalkeepers, g => Assert.Equal(string.Format(Loc["RandomGoalkeeperNameFormat"], Loc["GenderDrawerFemaleText"]), g.Name));
        // The drawer must close without the test closing it.
        await AppFixture.WaitFor(() => vm.IsShowingGoalkeeperDrawer ? null : vm);

        await vm.GoToSpecificGoalkeeperPageCommand.ExecuteAsync(null);
        var specific = await Current<ConvocationSpecificGoalkeeperPageViewModel>();
        await AppFixture.WaitFor(() => specific.IsInitialized ? specific : null);
        // The specific page also refuses a fifth goalkeeper, so the four random ones count against
        // the same limit.
        await specific.SelectGoalkeeperCommand.ExecuteAsync(new GoalkeeperModel { Id = "someone", Name = "Quinta" });
        Assert.Equal(4, specific.SelectedGoalkeepers.Count);
    }

    [Fact]
    public async Task The_specific_goalkeeper_search_offers_only_goalkeepers_of_the_gender_chosen()
    {
        await UiThread.Enter();
        // Both goalkeepers share the prefix searched for, so only the gender filter can leave one
        // of them out.
        var family = "Luva" + Guid.NewGuid().ToString("N")[..6];
        await Register("Female", family + "Ana");
        await Register("Male", family + "Beto");
        var vm = await OpenConvocationPage();
        vm.ShowGoalkeeperGenderDrawerCommand.Execute(null);
        vm.SelectGoalkeeperGenderCommand.Execute("Feminino");

        await vm.GoToSpecificGoalkeeperPageCommand.ExecuteAsync(null);
        var specific = await Current<ConvocationSpecificGoalkeeperPageViewModel>();
        await AppFixture.WaitFor(() => specific.IsInitialized ? specific : null);
        specific.SearchTerm = family;
        await specific.SearchCommand.ExecuteAsync(null);

        Assert.Equal(family + "Ana", Assert.Single(specific.GoalkeepersList).NickName);
    }

    [Theory]
    [InlineData("BEMVINDO10", "VoucherAppliedSuccessMessage", "BEMVINDO10")]
    [InlineData("NATAL2020", "VoucherExpiredMessage", "")]
    [InlineData("NAOEXISTE", "VoucherInvalidMessage", "")]
    public async Task A_voucher_from_a_link_is_validated_and_kept_only_when_available(string code, string messageKey, string kept)
    {
        await UiThread.Enter();
        // The voucher arrives as a navigation parameter, as from a link.
        var vm = await OpenConvocationPage(("voucher", code));

        // Waits for the toast whose text matches the expected message.
        await AppFixture.WaitFor(() => { lock (Toast.Shown) return Toast.Shown.FirstOrDefault(t => t.Text == Loc[messageKey]); });
        // Only the available code is kept; expired and unknown codes leave an empty string.
        Assert.Equal(kept, vm.VoucherCode);
    }

    [Fact]
    public async Task A_goalkeeper_from_a_link_is_added_with_his_gender()
    {
        await UiThread.Enter();
        var nick = "Link" + Guid.NewGuid().ToString("N")[..6];
        await Register("Female", nick);

        // The nickname parameter adds that goalkeeper, and the convocation's gender is taken from
        // the goalkeeper's registration.
        var vm = await OpenConvocationPage(("nickname", nick));

        await AppFixture.WaitFor(() => vm.HasGoalkeepers ? vm : null);
        Assert.Equal(nick, Assert.Single(vm.Goalkeepers).NickName);
        Assert.Equal(TordeVo.Models.Enums.ApiEnums.ConvocationModelGender.Female, vm.SelectedPlaceParameters.Gender);
    }

    [Fact]
    public async Task Leaving_with_something_chosen_asks_first()
    {
        await UiThread.Enter();
        var vm = await OpenConvocationPage();
        // With nothing chosen, CanGoBack returns true without asking.
        Assert.True(await vm.CanGoBack());

        vm.ShowGoalkeeperGenderDrawerCommand.Execute(null);
        vm.SelectGoalkeeperGenderCommand.Execute("Masculino");
        vm.AddRandomGoalkeeperCommand.Execute(null);
        // Not awaited, because it waits for the dialog's answer; tapping No makes it return false.
        var leaving = vm.CanGoBack();
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<TordeVo.Controls.ConfirmationDialog>().LastOrDefault());
        Assert.Contains(Loc["PendingConvocationAbandonMessage"], Screen.Describe(dialog, []));
        Assert.True(Screen.Tap(dialog, Loc["NoButton"]));
        Assert.False(await leaving);
    }

    [Fact]
    public async Task Where_the_phone_is_known_the_nearby_football_places_follow_the_own_ones_nearest_first()
    {
        await UiThread.Enter();
        var vm = await OpenConvocationPage();
        // The current location is a shared setting, so it is saved here and restored in finally
        // even when an assertion fails.
        var known = AppConfig.PrisaviaSettings.User.CurrentLocation;
        AppConfig.PrisaviaSettings.User.CurrentLocation = new Location(-23.5614, -46.6559);
        try
        {
            await ChooseOwnPlace(vm);
            await vm.GoToPlaceCommand.ExecuteAsync(null);
            var places = await Current<ConvocationPlacePageViewModel>();
            var list = await AppFixture.WaitFor(() => places.VisiblePlacesLoader.Result);

            // The own place comes first, followed by three nearby places nearest first from the
            // set location.
            Assert.Equal(vm.SelectedPlace.Name, list[0].Name);
            Assert.Equal(["Arena Paulista Society", "Estádio do Pacaembu", "Campo do Ibirapuera"], list.Skip(1).Take(3).Select(p => p.Name));
            // A known location lets nearby places carry a distance.
            Assert.True(list[1].HasDistance);
        }
        finally
        {
            AppConfig.PrisaviaSettings.User.CurrentLocation = known;
        }
    }

    [Fact]
    public async Task A_place_no_list_has_is_pointed_out_on_the_map_and_its_address_goes_to_the_address_page()
    {
        await UiThread.Enter();
        var vm = await OpenConvocationPage();
        await vm.GoToPlaceCommand.ExecuteAsync(null);
        var places = await Current<ConvocationPlacePageViewModel>();
        // Confirming with no place chosen opens the coordinates page instead.
        await places.ConfirmButtonCommand.ExecuteAsync(null);

        var map = await Current<ConvocationPlaceCoordinatesPageViewModel>();
        // Confirm is disabled until a location has been found.
        Assert.False(map.ConfirmCommand.CanExecute(null));
        map.SearchTerm = "Rua Palestra Itália";
        await map.SearchCommand.ExecuteAsync(null);
        // Address stays null until the search resolves, so it is awaited directly.
        await AppFixture.WaitFor(() => map.Address);
        Assert.StartsWith("Rua Palestra Itália - Perdizes", map.Address);
        await map.ConfirmCommand.ExecuteAsync(null);

        var address = await Current<ConvocationPlaceAddressPageViewModel>();
        Assert.Equal("05001-200", address.Address.ZipCode);
        Assert.Equal(-23.5275, address.Address.Latitude);
        // A place picked on the map comes with no name, leaving it for the user.
        Assert.True(string.IsNullOrEmpty(address.PlaceName));
    }

    [Fact]
    public async Task The_last_convocation_refills_duration_place_field_type_level_and_date()
    {
        await UiThread.Enter();
        var start = DateTime.Today.AddDays(3).AddHours(19);
        // afterLogin runs while signed in, so the convocation it creates is the contractor's last
        // one before the page opens.
        var vm = await OpenConvocationPage(async () =>
        {
            var (placeId, _) = await CreateOwnPlace();
            using var http = app.Backend.CreateClient();
            // Reuses the token the app stored at sign-in, so the backend credits the convocation
            // to this contractor.
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AppConfig.PrisaviaSettings.Auth.Token);
            (await http.PostAsJsonAsync("/api/convocation/create", new
            {
                LocalId = placeId, FieldTypeId = 3, Start = start, Duration = 120, AmountRandomGoalkeepers = 1, Gender = "Female", Level = "Hard", PaymentMethod = "Pix"
            })).EnsureSuccessStatusCode();
        });

        // The page loads the last convocations itself and is expected to show their drawer.
        var last = await AppFixture.WaitFor(() => vm.LastConvocations.FirstOrDefault());
        Assert.True(vm.IsShowingLastConvocationDrawer);
        await vm.SelectLastConvocationCommand.ExecuteAsync(last);

        Assert.False(vm.IsShowingLastConvocationDrawer);
        // FieldTypeId 3 is expected back as "Campo" and level Hard as "Difícil", with the
        // 120-minute duration and start as sent.
        Assert.Equal("Campo", vm.SelectedFieldType.Name);
        Assert.Equal("Difícil", vm.SelectedLevel.Name);
        Assert.Equal(120, vm.SelectedDuration.DurationInMinutes);
        Assert.Equal(start, vm.SelectedDateTime);
        Assert.True(vm.HasPlace && vm.HasDateTime);
        Assert.Equal(TordeVo.Models.Enums.ApiEnums.ConvocationModelGender.Female, vm.SelectedPlaceParameters.Gender);
    }
}
