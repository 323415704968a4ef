using Newtonsoft.Json;
using TordeVo.Clients;
using TordeVo.Common;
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
        Assert.Equal(level, ConvocationLevelList.GetLevel(name));
    }

    [Theory]
    [InlineData("APPCITY", true, "- / -")]
    [InlineData("Curitiba", false, "Curitiba / PR")]
    public void Skipped_address_counts_as_default(string city, bool isDefault, string cityState)
    {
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
        var goalkeeper = new GoalkeeperModel { BankAccount = new BankAccountModel { AccountNumber = accountNumber, PixKey = pixKey } };

        Assert.Equal(isDefault, goalkeeper.HasDefaultBankAccount);
    }

    [Theory]
    [InlineData(60, "1h")]
    [InlineData(75, "1h15")]
    [InlineData(120, "2h")]
    public void Duration_text_shows_hours_and_minutes(int minutes, string text)
    {
        Assert.Equal(text, new ConvocationDurationModel { DurationInMinutes = minutes }.DurationText);
    }

    [Fact]
    public void Call_result_keeps_the_outcome_of_the_last_call()
    {
        var result = new CallResult<string, CepSearchError>(null);

        result.SetError("Endereço não encontrado");
        result.ExtraData = CepSearchError.InvalidCep;
        Assert.False(result.IsSuccess);
        Assert.Equal("Endereço não encontrado", result.Message);

        result.SetResult("80010-000");
        Assert.True(result.IsSuccess);
        Assert.Null(result.Message);
        Assert.Equal("80010-000", result.Result);
    }

    [Fact]
    public void Pending_items_in_the_mock_data_shape_deserialize()
    {
        const string json = """
        {
          "MyConvocations": [{
            "Id": 3, "Start": "2026-12-15T19:00:00", "End": "2026-12-15T20:00:00",
            "AmountGoalkeepers": 1, "AmountRandomGoalkeepers": 0, "Status": "WaitingRate", "Level": "Hard",
            "FieldType": { "Id": 0, "Name": "Society Grama Sintética" },
            "Local": { "Name": "Arena Exemplo", "Address": { "City": "Curitiba", "StateCode": "PR" } },
            "Goalkeepers": [{ "Id": "g1", "Name": "João Exemplo", "Genre": "Male", "Status": "Accepted", "IsRandom": false,
                              "ComissionExpected": 19.84, "Rate": { "HasAttended": true, "TotalPoints": 30 } }]
          }],
          "Notifications": [{ "Title": "Título", "Content": "Conteúdo", "Type": "Info" }]
        }
        """;

        var items = JsonConvert.DeserializeObject<DashboardPendingItemsModel>(json);

        var convocation = Assert.Single(items.MyConvocations);
        Assert.Equal(ConvocationModelStatus.WaitingRate, convocation.Status);
        Assert.Equal(ConvocationModelLevel.Hard, convocation.Level);
        Assert.Equal("Curitiba", convocation.Local.Address.City);
        var goalkeeper = Assert.Single(convocation.Goalkeepers);
        Assert.Equal(ConvocationGoalkeeperModelStatus.Accepted, goalkeeper.Status);
        Assert.Equal(30, goalkeeper.Rate.TotalPoints);
        Assert.Equal(NotificationModelType.Info, Assert.Single(items.Notifications).Type);
        Assert.Contains("\"Status\":\"WaitingRate\"", JsonConvert.SerializeObject(convocation));
    }

    [Fact]
    public void Google_autocomplete_reply_reads_its_snake_case_names()
    {
        const string json = """{ "predictions": [{ "description": "Arena, Curitiba", "place_id": "p1", "structured_formatting": { "main_text": "Arena" } }] }""";

        var prediction = Assert.Single(JsonConvert.DeserializeObject<GooglePlacesAutocompleteResults>(json).Predictions);

        Assert.Equal("p1", prediction.PlaceId);
        Assert.Equal("Arena", prediction.StructuredFormatting.MainText);
    }
}
