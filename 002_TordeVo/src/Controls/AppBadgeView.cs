/*
 * Draws a small round green badge with a count, pinned to the bottom-right of its parent. The
 * integer Text property passes each new value to SetBadge through its change callback. A positive
 * count shows the badge with the number, and any other count hides it.
 */
using TordeVo.AppConfig;
using Microsoft.Maui.Controls.Shapes;

namespace TordeVo.Controls;

public class AppBadgeView : Border
{
	private Label _label;
	public static readonly BindableProperty TextProperty =
		BindableProperty.Create(nameof(Text), typeof(int), typeof(AppBadgeView), 0, BindingMode.OneWay, propertyChanged: OnRateChanged);
	public int Text
	{
		// Reads the stored value back by parsing its string form.
		get => int.Parse(GetValue(TextProperty).ToString());
		set => SetValue(TextProperty, value);
	}
	
	#region Members
	private static void OnRateChanged(BindableObject bindable, object oldvalue, object newvalue)
	{
		if (bindable is not null && newvalue is not null)
		{
			var control = bindable as AppBadgeView;
			var val = (int?)newvalue;
			
			control.SetBadge(val);
		}
	}

	public AppBadgeView()
	{
		_label = new Label
		{
			FontSize = 10,
			VerticalTextAlignment = TextAlignment.Center,
			HorizontalTextAlignment = TextAlignment.Center,
			TextColor = Colors.White
		};

		Content = _label;
		Padding = new Thickness(0);
		BackgroundColor = PrisaviaSettings.AppColors.PrisaviaGreen;
		StrokeShape = new RoundRectangle
		{
			CornerRadius = new CornerRadius(9)
		};
		WidthRequest = 19;
		HeightRequest = 19;

		VerticalOptions = LayoutOptions.End;
		HorizontalOptions = LayoutOptions.End;

		// Moves the badge 12 right and 5 up so it overlaps the parent's corner.
		TranslationX = 12;
		TranslationY = -5;
	}
	#endregion

	#region Methods

	public void SetBadge(int? value)
	{
		// A null value compares as false here, so null, zero and negative values all hide the
		// badge and reset the label to "0".
		if (value > 0)
		{
			IsVisible = true;
			_label.Text = value.ToString();
			return;
		}

		IsVisible = false;
		_label.Text = "0";
	}
	#endregion
}
