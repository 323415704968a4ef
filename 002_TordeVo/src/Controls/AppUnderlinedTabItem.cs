/*
 * Adds a two-way bindable HasIndicator flag to the Sharpnado underlined tab item.
 */
using Sharpnado.Tabs;

namespace TordeVo.Controls;

public class AppUnderlinedTabItem : UnderlinedTabItem
{
    /// <summary>
    /// Defaults to false; TwoWay pushes changes made on the control back to the bound source.
    /// </summary>
    public static readonly BindableProperty HasIndicatorProperty = BindableProperty.Create(
        nameof(HasIndicator), typeof(bool), typeof(AppUnderlinedTabItem), false, BindingMode.TwoWay);

    public bool HasIndicator
    {
        get => (bool)GetValue(HasIndicatorProperty);
        set => SetValue(HasIndicatorProperty, value);
    }
}
