/*
 * Builds the convocation page and provides a template that shows each previous convocation as
 * three stacked labels bound to paths under Item.
 */
using TordeVo.Controls;
using TordeVo.Helpers;
using Microsoft.Maui.Controls;
using System.Text.Json;

namespace TordeVo.Views.Convocation;

/// <summary>
/// Manages new convocations
/// </summary>
public partial class ConvocationPage : AppContentPage
{
    public ConvocationPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Item layout for a previous convocation: venue, field type and duration.
    /// </summary>
    public DataTemplate LastConvocationItemTemplate { get; } = new DataTemplate(() =>
    {
        var localLabel = new Label();
        // Paths resolve against each item's binding context, so the bound object must expose Item
        // with Local, FieldType and DurationText.
        localLabel.SetBinding(Label.TextProperty, "Item.Local.Name");

        var fieldTypeLabel = new Label();
        fieldTypeLabel.SetBinding(Label.TextProperty, "Item.FieldType.Name");

        var durationLabel = new Label();
        durationLabel.SetBinding(Label.TextProperty, "Item.DurationText");

        // The factory runs once per rendered item, so each item gets its own label instances.
        return new VerticalStackLayout
        {
            Children = { localLabel, fieldTypeLabel, durationLabel }
        };
    });
}
