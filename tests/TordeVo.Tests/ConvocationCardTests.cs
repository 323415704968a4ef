/*
 * Checks the status and description of a goalkeeper's convocation card for several pairs of
 * convocation and goalkeeper status. Each case sets a current user, builds a one-goalkeeper
 * convocation for that user and constructs the card from it. Where a resource key is given, the
 * card's description must equal that key's localized text, resolved from the shared container.
 */
using DryIoc;
using LocalizationResourceManager.Maui;
using TordeVo.AppConfig;
using TordeVo.Models;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.Tests;

[Collection("app")]
public class ConvocationCardTests
{
    /// <summary>
    /// Each row gives a convocation status, the user's own goalkeeper status, the expected card
    /// status and a resource key; a null key leaves the description unchecked.
    /// </summary>
    [Theory]
    [InlineData(ConvocationModelStatus.WaitingGoalkeepers, ConvocationGoalkeeperModelStatus.Unavailable, GoalkeeperConvocationCardStatus.OtherGoalkeeperAccepted, "VacancyFilledByOtherGoalkeeperMessage")]
    [InlineData(ConvocationModelStatus.Suspended, ConvocationGoalkeeperModelStatus.Accepted, GoalkeeperConvocationCardStatus.Canceled, "ConvocationCanceledByContractorMessage")]
    [InlineData(ConvocationModelStatus.WaitingRate, ConvocationGoalkeeperModelStatus.Accepted, GoalkeeperConvocationCardStatus.WaitingRate, null)]
    [InlineData(ConvocationModelStatus.WaitingMatch, ConvocationGoalkeeperModelStatus.Rejected, GoalkeeperConvocationCardStatus.Rejected, null)]
    public void Goalkeeper_card_status_and_text_follow_the_convocation(ConvocationModelStatus convocation, ConvocationGoalkeeperModelStatus goalkeeper,
                                                                        GoalkeeperConvocationCardStatus status, string? textKey)
    {
        // The current user is set before the card is built and carries the same id as the single
        // goalkeeper entry below.
        PrisaviaSettings.User.SetCurrent(new UserModel { Id = "gk-1" }, false);
        // Start is a day ahead and End an hour after it, so every row runs with a future one-hour
        // match.
        var model = new ConvocationModel
        {
            Id = 7, Status = convocation, Start = DateTime.Now.AddDays(1), End = DateTime.Now.AddDays(1).AddHours(1), Local = new LocalModel { Name = "Arena" }, CreatedDateTime = DateTime.Now,
            Goalkeepers = [new ConvocationGoalkeeperModel { Id = "gk-1", Status = goalkeeper, IsRandom = true }]
        };

        var card = new GoalkeeperConvocationCard(model);

        Assert.Equal(status, card.Status);
        if (textKey is not null)
            Assert.Equal(AppFixture.Container.Resolve<ILocalizationResourceManager>()[textKey], card.StatusDescription);
    }
}
