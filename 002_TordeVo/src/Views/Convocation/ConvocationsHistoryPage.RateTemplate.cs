/*
 * Builds a rating card template in code and stores it in the page's resources when the page is
 * constructed. Each card shows a header with the photo or a round placeholder, the name and the
 * status, then the rating's points, yes/no answers and comments, all bound by path to the item and
 * its Rate object. Data triggers turn boolean answers into "Sim"/"Não" text. They also hide parts
 * whose value is null, and hide the on-time and shirt rows when the item did not attend. Two
 * helper factories produce the answer rows and hide triggers the template reuses.
 */
using CommunityToolkit.Maui.Converters;
using TordeVo.Enums;
using TordeVo.ViewModels.Convocation;
using Microsoft.Maui.Controls.Shapes;

namespace TordeVo.Views.Convocation;

public partial class ConvocationsHistoryPage
{
    public ConvocationsHistoryPage() : base()
	{
		this.InitializeComponent();
		// Runs after InitializeComponent, so the resource dictionary already holds the XAML
		// entries; setting the indexer adds this key or replaces an entry with the same key.
		this.Resources["GoalkeeperRateTemplate"] = CreateGoalkeeperRateTemplate();
	}

	private static DataTemplate CreateGoalkeeperRateTemplate()
	{
		// The factory lambda runs for each realized item, so every item gets its own controls and
		// triggers rather than sharing instances.
		return new DataTemplate(() =>
		{
			var statusLabel = new Label { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
			statusLabel.SetBinding(Label.TextProperty, "Status");

			var photo = new Image { WidthRequest = 48, HeightRequest = 48, Aspect = Aspect.AspectFill };
			photo.SetBinding(VisualElement.IsVisibleProperty, "HasImage");
			photo.SetBinding(Image.SourceProperty, "ImageUrl");

			var photoPlaceholder = new Border { WidthRequest = 48, HeightRequest = 48, StrokeShape = new Ellipse() };
			photoPlaceholder.SetBinding(VisualElement.IsVisibleProperty, "HasImage", converter: new InvertedBoolConverter());

			var nameLabel = new Label { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
			nameLabel.SetBinding(Label.TextProperty, "Name");

			var header = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Auto)
				},
				ColumnSpacing = 12
			};
			// Placeholder and photo both go into column 0 and overlap; the HasImage binding and
			// its inverted copy make exactly one of them visible.
			header.Add(photoPlaceholder);
			header.Add(photo);
			header.Add(nameLabel, 1);
			header.Add(statusLabel, 2);

			var pointsLabel = new Label();
			pointsLabel.SetBinding(Label.TextProperty, "Rate.TotalPoints");
			// With null as the trigger value, the points label is hidden while Rate.TotalPoints is
			// null.
			pointsLabel.Triggers.Add(CreateHideTrigger(typeof(Label), "Rate.TotalPoints", null));

			var onTimeRow = CreateAnswerRow("Chegou no horário", "Rate.OnTime");
			onTimeRow.Triggers.Add(CreateHideTrigger(typeof(Grid), "Rate.HasAttended", false));

			var usingShirtRow = CreateAnswerRow("Usou camisa", "Rate.UsingShirt");
			usingShirtRow.Triggers.Add(CreateHideTrigger(typeof(Grid), "Rate.HasAttended", false));

			// Attendance has no hide trigger, so this row stays in the layout while the rows that
			// depend on it can collapse.
			var attendedRow = CreateAnswerRow("Compareceu", "Rate.HasAttended");

			var commentsLabel = new Label { LineBreakMode = LineBreakMode.WordWrap };
			commentsLabel.SetBinding(Label.TextProperty, "Rate.Comments");
			commentsLabel.Triggers.Add(CreateHideTrigger(typeof(Label), "Rate.Comments", null));

			return new VerticalStackLayout
			{
				Padding = new Thickness(16, 12),
				Spacing = 8,
				Children =
				{
					header,
					pointsLabel,
					attendedRow,
					onTimeRow,
					usingShirtRow,
					commentsLabel
				}
			};
		});
	}

	/// <summary>
	/// Two-column row: the question fills the star column and the answer sits right-aligned in the
	/// auto column.
	/// </summary>
	private static Grid CreateAnswerRow(string question, string path)
	{
		var row = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto)
			}
		};

		// The answer text comes only from the two triggers below, so a value that is neither true
		// nor false leaves the label empty.
		var answerLabel = new Label { HorizontalOptions = LayoutOptions.End };
		answerLabel.Triggers.Add(new DataTrigger(typeof(Label))
		{
			Binding = new Binding(path),
			Value = true,
			Setters = { new Setter { Property = Label.TextProperty, Value = "Sim" } }
		});
		answerLabel.Triggers.Add(new DataTrigger(typeof(Label))
		{
			Binding = new Binding(path),
			Value = false,
			Setters = { new Setter { Property = Label.TextProperty, Value = "Não" } }
		});

		row.Add(new Label { Text = question });
		row.Add(answerLabel, 1);
		return row;
	}

	/// <summary>
	/// While the bound value equals the value passed in, IsVisible is set to false; when it stops
	/// matching, the setter is undone and the element's own visibility applies again.
	/// </summary>
	private static DataTrigger CreateHideTrigger(Type targetType, string path, object? value)
	{
		return new DataTrigger(targetType)
		{
			Binding = new Binding(path),
			Value = value,
			Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
		};
	}
}
