/*
 * Label that shows its bindable Value as FormattedText, and writes a single space to Text when
 * Value is null.
 */
using TordeVo.Services;
using System.Runtime.CompilerServices;

namespace TordeVo.Controls;

public class AppLabel : Label
{
	public static readonly BindableProperty ValueProperty = BindableProperty.Create(
		propertyName: "Value",
		returnType: typeof(object),
		declaringType: typeof(AppLabel),
		propertyChanged: null);

	public object Value
	{
		get => (object)GetValue(ValueProperty);
		set => SetValue(ValueProperty, value);
	}

	protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		base.OnPropertyChanged(propertyName);

		if (propertyName != ValueProperty.PropertyName)
			return;


		if (Value is null)
		{
			Text = " ";
			return;
		}

		// A Value that is not a FormattedString becomes null here and clears the formatted text.
		FormattedText = Value as FormattedString;
	}
}
