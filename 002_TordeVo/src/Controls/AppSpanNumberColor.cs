using TordeVo.AppConfig;
using System.ComponentModel;


namespace TordeVo.Controls;

/// <summary>
/// Span coloured by the sign of Value: positive is green, negative red and zero foreground, unless
/// PositiveColor, NegativeColor or ZeroColor is set. Invert swaps the positive and negative colours.
/// </summary>
public class AppSpanNumberColor : Span
{
	public Color ZeroColor { get; set; } = PrisaviaSettings.AppColors.ForegroundColor;
	public Color PositiveColor { get; set; } = PrisaviaSettings.AppColors.PrisaviaGreenDark;
	public Color NegativeColor { get; set; } = PrisaviaSettings.AppColors.PrisaviaRed;

	public bool Invert { get; set; }

	public static readonly BindableProperty ValueProperty = BindableProperty.Create(
		nameof(Value),
		typeof(object),
		typeof(AppSpanNumberColor),
		null
		);

	public object Value
	{
		set => SetValue(ValueProperty, value);
		get => GetValue(ValueProperty);
	}

	public AppSpanNumberColor()
	{
		PropertyChanged += AppSpanNumberColor_PropertyChanged;
	}

	private void AppSpanNumberColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// A null Value leaves the previous colour unchanged.
		if (e.PropertyName == ValueProperty.PropertyName && Value is not null)
		{
			SetTextColor();
		}
	}

	private void SetTextColor()
	{
		// Only int, decimal and double get sign colours, and any other type, such as long or
		// float, gets ZeroColor. A double NaN fails every comparison and also ends up
		// ZeroColor.
		TextColor = Value switch
		{
			int number => number > 0 ? !Invert ? PositiveColor : NegativeColor
			: number == 0 ? ZeroColor
			: number < 0 ? !Invert ? NegativeColor : PositiveColor
			: ZeroColor,

			decimal number => number > 0 ? !Invert ? PositiveColor : NegativeColor
			: number == 0 ? ZeroColor
			: number < 0 ? !Invert ? NegativeColor : PositiveColor
			: ZeroColor,

			double number => number > 0 ? !Invert ? PositiveColor : NegativeColor
			: number == 0 ? ZeroColor
			: number < 0 ? !Invert ? NegativeColor : PositiveColor
			: ZeroColor,

			_ => ZeroColor,
		};
	}
}
