/*
 * Unit tests of model helpers and JSON shapes that need neither the app nor the backend, so the
 * class joins no collection. They cover the convocation level list in both directions, placeholder
 * address and bank account detection, and duration text. They also cover a Newtonsoft round trip
 * of the mock dashboard data and reading a Google Places autocomplete reply.
 */
using Newtonsoft.Json;
using TordeVo.Clients;
using TordeVo.DataSources;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection;
using TordeVo.StaticData;

namespace TordeVo.Tests;

public class ModelsTests
{
    [Theory]
    [InlineData(ConvocationModelLevel.Hard, true, "Difícil")]
    [InlineData(ConvocationModelLevel.Nenhum, true, "Não informado")]
    [InlineData(null, true, "Não informado")]
    [InlineData(null, false, null)]
    public void Convocation_level_item_comes_from_the_level(ConvocationModelLevel? level, bool defaultIfNull, string? name)
    {
        // defaultIfNull decides whether a missing level gives the "Não informado" item or null,
        // while Nenhum gives that item either way.
        var item = ConvocationLevelList.GetLevel(level, defaultIfNull);

        Assert.Equal(name, item?.Name);
        if (item != null)
            Assert.EndsWith($"icon-thermometer-{(int)(level ?? 0)}.svg", item.Icon);
    }

    [Theory]
    [InlineData("Médio", ConvocationModelLevel.Medium)]
    [InlineData("Não informado", null)]
    [InlineData("Outro", null)]
    public void Convocation_level_is_found_by_its_name(string name, ConvocationModelLevel? level)
    {
        // The reverse lookup gives null both for the "Não informado" label and for a name that is
        // not in the list.
        Assert.Equal(level, ConvocationLevelList.GetLevel(name));
    }

    [Theory]
    [InlineData("APPCITY", true, "- / -")]
    [InlineData("Curitiba", false, "Curitiba / PR")]
    public void Skipped_address_counts_as_default(string city, bool isDefault, string cityState)
    {
        // With APPCITY as the city, the address counts as skipped and shows "- / -" instead of
        // city and state.
        var user = new UserModel { Address = new AddressModel { City = city, StateCode = "PR" } };

        Assert.Equal(isDefault, user.HasDefaultAddress);
        Assert.Equal(cityState, user.Address.CityState);
    }

    [Theory]
    [InlineData("0000000", null, true)]
    [InlineData("0000000", "pix@example.com", false)]
    [InlineData("", "pix@example.com", true)]
    [InlineData("12345", null, false)]
    public void Placeholder_bank_account_counts_as_default(string accountNumber, string? pixKey, bool isDefault)
    {
        // The account number 0000000 counts as a placeholder only when there is no Pix key, while
        // an empty number counts as default even with one. 12345 without a key counts as a real
        // account.
        var goalkeeper = new GoalkeeperModel { BankAccount = new BankAccountModel { AccountNumber = accountNumber, PixKey = pixKey } };

        Assert.Equal(isDefault, goalkeeper.HasDefaultBankAccount);
    }

    [Theory]
    [InlineData(60, "1h")]
    [InlineData(75, "1h15")]
    [InlineData(120, "2h")]
    public void Duration_text_shows_hours_and_minutes(int minutes, string text)
    {
        // Whole hours drop the minutes: 60 gives "1h", while 75 gives "1h15".
        Assert.Equal(text, new ConvocationDurationModel { DurationInMinutes = minutes }.DurationText);
    }

    [Fact]
    public void Mock_dashboard_data_goes_through_json_unchanged()
    {
        var skip = 0;
        // The ref parameter needs a variable, and .Result waits synchronously for the mock data.
        var items = new MockDataSource().GetPendingItemsAsync(ref skip).Result;

        var json = JsonConvert.SerializeObject(items);
        var read = JsonConvert.DeserializeObject<DashboardPendingItemsModel>(json);

        // Compares ids, statuses and levels, goalkeeper statuses and notification types, each as
        // an ordered sequence.
        Assert.Equal(items.MyConvocations.Select(c => (c.Id, c.Status, c.Level)), read.MyConvocations.Select(c => (c.Id, c.Status, c.Level)));
        Assert.Equal(items.MyConvocations.SelectMany(c => c.Goalkeepers).Select(g => g.Status), read.MyConvocations.SelectMany(c => c.Goalkeepers).Select(g => g.Status));
        Assert.Equal(items.Notifications.Select(n => n.Type), read.Notifications.Select(n => n.Type));
        // Interpolating the enum writes its name, so the JSON must hold the status as a string,
        // not as its number.
        Assert.Contains($"\"Status\":\"{items.MyConvocations.First().Status}\"", json);
    }

    [Fact]
    public void Google_autocomplete_reply_reads_its_snake_case_names()
    {
        // A raw string literal holds the snake_case reply, with only the fields checked below.
        const string json = """{ "predictions": [{ "description": "Arena, Curitiba", "place_id": "p1", "structured_formatting": { "main_text": "Arena" } }] }""";

        var prediction = Assert.Single(JsonConvert.DeserializeObject<GooglePlacesAutocompleteResults>(json).Predictions);

        Assert.Equal("p1", prediction.PlaceId);
        Assert.Equal("Arena", prediction.StructuredFormatting.MainText);
    }
}
