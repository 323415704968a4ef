/*
 * GraphicsView that draws its bindable Text through an AppLabelMarkDownDrawable. Each Text change
 * refreshes the drawable and invalidates the view so it redraws.
 */
using BindableProps;
using System.ComponentModel;

namespace TordeVo.Controls;

public partial class AppLabelMarkdown : GraphicsView
{
	AppLabelMarkDownDrawable _labelDrawable = null;

	[BindableProp]
	string _text = "Haruki Murakami";

	public AppLabelMarkdown()
	{
		_labelDrawable = new(Text);
		Drawable = _labelDrawable;

		PropertyChanged += AppLabelMarkdown_PropertyChanged;
	}

	private void AppLabelMarkdown_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == nameof(Text))
		{
			_labelDrawable.Refresh(Text);
			Invalidate();
		}
	}
}
