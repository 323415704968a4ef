/*
 * Number span that adds a FaSolidFont arrow, chosen from the colour the base class set by sign.
 */
using CommunityToolkit.Maui.Core.Extensions;
using TordeVo.AppConfig;
using System.ComponentModel;

namespace TordeVo.Controls;

public class AppSpanNumberVariationIndicator : AppSpanNumberColor
{
	public AppSpanNumberVariationIndicator()
	{
		FontFamily = "FaSolidFont";
		PropertyChanged += AppSpanNumberVariationIndicator_PropertyChanged;
	}

	private void AppSpanNumberVariationIndicator_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == ValueProperty.PropertyName)
		{
			// The base handler runs first, so TextColor is current. Invert swaps the colour but
			// not the arrow: 5 shows F0D8 either way.
			if (TextColor == PositiveColor)
			{
				Text = $"  {(Invert ? "\uF0D7" : "\uF0D8")}  ";
			}
			else if (TextColor == NegativeColor)
			{
				Text = $"  {(Invert ? "\uF0D8" : "\uF0D7")}  ";
			}
			else
			{
				Text = " - ";
			}
		}
	}
}
