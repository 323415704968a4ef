/*
 * When the page loads, sizes each Border in the week-day row to a seventh of the safe-area width,
 * less 10.
 */
using TordeVo.Controls;
using TordeVo.ViewModels;
using Color = Microsoft.Maui.Graphics.Color;

namespace TordeVo.Views.Convocation;

public partial class ConvocationPage : AppContentPage
{
	public ConvocationPage()
	{
		InitializeComponent();
		this.Loaded += async (s, e) => {
			
			var exp = 10;
			// For example, a width of 390 gives ceil(55.7) = 56, minus 10, so 46.
			var targetWidth = Math.Ceiling(this.SafeArea.Width / 7) - exp;

			foreach (var stack in this.AllWeekDays.Children.OfType<Border>()) {
				stack.WidthRequest = targetWidth;
			}
		};
	}
}
