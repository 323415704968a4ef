using TordeVo.AppConfig;
using System.ComponentModel;


namespace TordeVo.Controls;

/// <summary>
/// Span coloured by the sign of Value: positive is green, negative red and zero foreground. Invert
/// swaps green and red.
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
		// float, gets the foreground colour. A double NaN fails every comparison and also ends up
		// foreground.
		TextColor = Value switch
		{
			int number => number > 0 ? !Invert ? AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark : AppConfig.PrisaviaSettings.AppColors.PrisaviaRed
			: number == 0 ? AppConfig.PrisaviaSettings.AppColors.ForegroundColor
			: number < 0 ? !Invert ? AppConfig.PrisaviaSettings.AppColors.PrisaviaRed : AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
			: AppConfig.PrisaviaSettings.AppColors.ForegroundColor,

			decimal number => number > 0 ? !Invert ? AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark : AppConfig.PrisaviaSettings.AppColors.PrisaviaRed
			: number == 0 ? AppConfig.PrisaviaSettings.AppColors.ForegroundColor
			: number < 0 ? !Invert ? AppConfig.PrisaviaSettings.AppColors.PrisaviaRed : AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
			: AppConfig.PrisaviaSettings.AppColors.ForegroundColor,

			double number => number > 0 ? !Invert ? AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark : AppConfig.PrisaviaSettings.AppColors.PrisaviaRed
			: number == 0 ? AppConfig.PrisaviaSettings.AppColors.ForegroundColor
			: number < 0 ? !Invert ? AppConfig.PrisaviaSettings.AppColors.PrisaviaRed : AppConfig.PrisaviaSettings.AppColors.PrisaviaGreenDark
			: AppConfig.PrisaviaSettings.AppColors.ForegroundColor,

			_ => AppConfig.PrisaviaSettings.AppColors.ForegroundColor,
		};
	}
}
