/*
 * A label stacked above a picker, exposed as one control. Items and SelectedItem are bindable
 * properties forwarded to the inner picker. The picker's selection changes are copied back into
 * SelectedItem, whose two-way default lets a page binding receive the user's choice.
 */
using System.Collections;
using TordeVo.Resources.Languages;

namespace TordeVo.Resources;

/// <summary>
/// A picker under its label; Label_TranslationName names the label's text among the app's strings.
/// </summary>
public class PoppinsPickerWithLabel : VerticalStackLayout
{
    readonly Label _label = new();
    readonly Picker _picker = new();

    public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IList), typeof(PoppinsPickerWithLabel),
        propertyChanged: (b, _, n) => ((PoppinsPickerWithLabel)b)._picker.ItemsSource = (IList)n);

    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PoppinsPickerWithLabel),
        defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, _, n) => ((PoppinsPickerWithLabel)b)._picker.SelectedItem = n);

    public PoppinsPickerWithLabel()
    {
        // Copies the user's pick into the bindable property so that a two-way binding sees it.
        _picker.SelectedIndexChanged += (_, _) => SelectedItem = _picker.SelectedItem;
        Children.Add(_label);
        Children.Add(_picker);
    }

    public IList Items { get => (IList)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }
    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public int SelectedIndex { get => _picker.SelectedIndex; set => _picker.SelectedIndex = value; }
    /// <summary>
    /// One size drives both the picker and the label.
    /// </summary>
    public double FontSize { get => _picker.FontSize; set => _picker.FontSize = _label.FontSize = value; }
    public string Label_FontFamily { get => _label.FontFamily; set => _label.FontFamily = value; }
    /// <summary>
    /// Looks the given key up among the app's strings and shows an unknown key as it is; the getter
    /// returns the label's text, not the key.
    /// </summary>
    public string Label_TranslationName { get => _label.Text; set => _label.Text = AppResources.ResourceManager.GetString(value, AppResources.Culture) ?? value; }
}
