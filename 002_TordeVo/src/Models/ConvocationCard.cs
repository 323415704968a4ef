/*
 * Base card shared by convocation views. Its constructor copies the ConvocationModel into display
 * fields and builds a short start-date text. Subclasses override CheckStatus to re-evaluate
 * time-dependent status; CheckIfNeedStatusUpdate is the public entry point that calls it.
 */
namespace TordeVo.Models;

using System.ComponentModel;
using AppConfig;
using CommunityToolkit.Mvvm.ComponentModel;
using DryIoc;
using GeneralApiModels;
using Localization;
using StaticData;
using ViewModels.Convocation;
using LocalizationResourceManager.Maui;
using Enums.ApiEnums;

public abstract class ConvocationCard : ObservableObject
{
    public ConvocationModel Model { get; set; }

    public int Id { get; set; }
    public string? Title { get; set; }
    public PlaceResult? Place { get; set; }
    public FieldTypeModel? FieldType { get; set; }
    public DateTime Start { get; set; }
    public string? StartDateText { get; set; }
    public TimeSpan Duration { get; set; }
    public ConvocationLevelItem? Level { get; set; }
    public bool ConvocationLevelOn => AppConfigurations.ConvocationLevelOn;
    public string? PaymentMessage { get; set; }
    public string? Observation { get; set; }
    public bool HasObservation { get; set; }

    public ConvocationModel GetConvocation() => Model;

    protected ConvocationCard(ConvocationModel convocationModel)
    {
        Model = convocationModel;

        var localization = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();
        Id = Model.Id ?? 0;
        // A missing start becomes DateTime.MinValue. Duration is zero when both ends are missing,
        // and negative when only End is missing.
        Start = Model.Start ?? DateTime.MinValue;
        Duration = (Model.End ?? DateTime.MinValue) - (Model.Start ?? DateTime.MinValue);
        Place = new PlaceResult(Model.Local);
        FieldType = Model.FieldType;
        // An unknown level falls back to the Nenhum level entry.
        Level = ConvocationLevelList.GetLevel(Model.Level) ?? ConvocationLevelList.GetLevel(ConvocationModelLevel.Nenhum);
        Observation = convocationModel.Comments;
        HasObservation = !string.IsNullOrWhiteSpace(Observation);

        var dayname = "";
        if (DateTime.Today == Start.Date)
        {
            dayname = localization[LocalizationItem.TodayWord];
        }
        else if (DateTime.Today.AddDays(1) == Start.Date)
        {
            dayname = localization[LocalizationItem.TomorrowWord];
        }
        else
        {
            // Other days use the current culture's weekday name, cut at the first '-'. The final
            // text has day/month digits followed by that word in parentheses.
            dayname = Start.ToString("dddd").Split('-')[0];
        }

        StartDateText = $"{Start:dd/MM} ({dayname})";
    }

    public virtual void CheckStatus()
    {
    }

    public void CheckIfNeedStatusUpdate()
    {
        CheckStatus();
    }
}
