/*
 * Shows a horizontal row of six tappable glyph labels bound to an integer Rate. Tapping a label
 * sets Rate to that label's index. Each change to Rate triggers SetRate, which recolors the labels
 * so that every index up to Rate is highlighted.
 */
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TordeVo.Controls;

public class RatingControl : StackLayout
{
    /// <summary>
    /// Binds two-way by default, so taps flow back to the bound source; any change runs
    /// OnRateChanged.
    /// </summary>
    public static readonly BindableProperty RateProperty = BindableProperty.Create("Rate", typeof(int), typeof(RatingControl), 0, BindingMode.TwoWay, propertyChanged: OnRateChanged);
    public RatingControl()
    {
        // Label 0 is fully transparent.
        this.Children.Add(GetLabel(0));
        this.Children.Add(GetLabel(1));
        this.Children.Add(GetLabel(2));
        this.Children.Add(GetLabel(3));
        this.Children.Add(GetLabel(4));
        this.Children.Add(GetLabel(5));
        this.Orientation = Microsoft.Maui.Controls.StackOrientation.Horizontal;
    }
    static void OnRateChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        if (bindable == null || newvalue == null) return;
        var rateControl = bindable as RatingControl;
        var rate = (int)newvalue;
        rateControl.SetRate(rate);
    }
    public int Rate
    {
        get { return (int)GetValue(RateProperty); }
        set
        {
            SetValue(RateProperty, value);
        }
    }
    /// <summary>
    /// The index is stored as the tap's CommandParameter so that OnTapped can recover it.
    /// </summary>
    public Label GetLabel(int value)
    {
        var label = new Label()
        {
            FontFamily = "FabricFont",
            Text = "\uE734",
            FontSize = 30,
            TextColor = Colors.Silver,
            Opacity = value != 0 ? 1 : 0
        };
        var tap = new TapGestureRecognizer() { CommandParameter = value };
        tap.Tapped += OnTapped;
        label.GestureRecognizers.Add(tap);
        return label;
    }

    private void OnTapped(object sender, TappedEventArgs e)
    {
        var label = sender as Label;
        if (label == null) return;

        // Takes the first recognizer, which is the tap added in GetLabel.
        var tapGesture = label.GestureRecognizers.FirstOrDefault() as TapGestureRecognizer;
        if (tapGesture == null) return;

        var value = tapGesture.CommandParameter;
        if (value is int rate)
        {
            Rate = rate;
        }
    }

    /// <summary>
    /// For example, with Rate 3, labels 0 to 3 get yellow with the second glyph, and labels 4 and 5
    /// stay silver.
    /// </summary>
    public void SetRate(int rate)
    {
        var i = 0;
        Rate = rate;
        foreach (var item in this.Children)
        {
            (item as Label).TextColor = Rate >= i ? Colors.Yellow : Colors.Silver;
            (item as Label).Text = Rate >= i ? "\uE735" : "\uE734";
            i++;
        }
    }

}
