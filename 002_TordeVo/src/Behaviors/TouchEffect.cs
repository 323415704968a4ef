/*
 * Attached properties that let XAML give any View a tap command, a command parameter and a normal
 * background colour. Setting Command the first time creates one TapGestureRecognizer for the view
 * and keeps it in a private attached property. The recognizer does not capture the command. It
 * reads the current Command and CommandParameter on each tap, so rebinding either one needs no new
 * recognizer.
 */
using System.Windows.Input;

namespace TordeVo.Behaviors;

/// <summary>
/// Attached properties that make any view run a command when tapped (through a TapGestureRecognizer
/// added on first use) and give it its normal background colour.
/// </summary>
public static class TouchEffect
{
	public static readonly BindableProperty CommandProperty =
		BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null, propertyChanged: (b, _, _) => AddTap(b));

	public static readonly BindableProperty CommandParameterProperty =
		BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);

	/// <summary>
	/// A change of the colour writes it straight to the element's BackgroundColor.
	/// </summary>
	public static readonly BindableProperty NormalBackgroundColorProperty =
		BindableProperty.CreateAttached("NormalBackgroundColor", typeof(Color), typeof(TouchEffect), null,
			propertyChanged: (b, _, color) => ((VisualElement)b).BackgroundColor = (Color)color);

	static readonly BindableProperty TapProperty =
		BindableProperty.CreateAttached("Tap", typeof(TapGestureRecognizer), typeof(TouchEffect), null);

	public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);
	public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);
	public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
	public static void SetCommandParameter(BindableObject view, object value) => view.SetValue(CommandParameterProperty, value);
	public static Color GetNormalBackgroundColor(BindableObject view) => (Color)view.GetValue(NormalBackgroundColorProperty);
	public static void SetNormalBackgroundColor(BindableObject view, Color value) => view.SetValue(NormalBackgroundColorProperty, value);

	static void AddTap(BindableObject b)
	{
		// Elements that are not a View have no gesture list and are skipped. A view that already
		// holds a recognizer keeps it, so changing Command again never adds a second one.
		if (b is not View view || view.GetValue(TapProperty) is not null)
			return;
		var tap = new TapGestureRecognizer
		{
			Command = new Command(() =>
			{
				// A null command, or one whose CanExecute returns false for the parameter, makes
				// the tap do nothing.
				var command = GetCommand(view);
				var parameter = GetCommandParameter(view);
				if (command?.CanExecute(parameter) == true)
					command.Execute(parameter);
			})
		};
		// Stored before it is added, so a later Command change sees the recognizer and returns
		// early.
		view.SetValue(TapProperty, tap);
		view.GestureRecognizers.Add(tap);
	}
}
