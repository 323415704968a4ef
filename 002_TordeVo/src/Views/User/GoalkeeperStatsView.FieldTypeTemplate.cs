/*
 * Builds the template for field type items: each item's name sits centered in a border, and
 * tapping it sends the item to the enclosing page view model's select command.
 */
using TordeVo.Behaviors;
using TordeVo.Models.GeneralApiModels;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class GoalkeeperStatsView : ContentView
{
	private DataTemplate CreateFieldTypeTemplate()
	{
		return new DataTemplate(() =>
		{
			var nameLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center
			};
			nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(FieldTypeModel.Name)));

			var fieldTypeBorder = new Border
			{
				Content = nameLabel
			};

			// The item's own binding context is the field type, so the command is found on the
			// nearest ancestor whose context is the page view model.
			var pageContext = new RelativeBindingSource(
				RelativeBindingSourceMode.FindAncestorBindingContext,
				typeof(GoalkeeperStatsPageViewModel));
			fieldTypeBorder.SetBinding(TouchEffect.CommandProperty, new Binding("SelectFieldTypeCommand", source: pageContext));
			// "." passes the whole item as the command parameter.
			fieldTypeBorder.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

			// Looks in this view's resources first, then the application's; if neither has the
			// key, the border keeps its default style.
			if (Resources.TryGetValue("BorderTouchDrawer", out var borderStyle)
				|| (Application.Current != null && Application.Current.Resources.TryGetValue("BorderTouchDrawer", out borderStyle)))
			{
				fieldTypeBorder.Style = borderStyle as Style;
			}

			return fieldTypeBorder;
		});
	}
}
