/*
 * A content view that slides a body view up from below over a dimming backdrop. Setting Body
 * places the view inside BodyContent, and changing IsShowing calls Show or Hide. Those two methods
 * animate the backdrop colour and DrawerBody's vertical offset together. The hidden offset is
 * DrawerBody's measured height, which is captured when its Height property first changes. Until
 * that measurement arrives, the control stays input-transparent with a clear background.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using TordeVo.Extensions;
using CommunityToolkit.Maui.Extensions;

namespace TordeVo.Controls;

public partial class BottomDrawer : ContentView
{


    public static readonly BindableProperty BodyProperty = BindableProperty.Create(
        "Body", 
        typeof(View), 
        typeof(BottomDrawer), 
        null, 
        BindingMode.OneWay, 
        null, 
        BodyPropertyChanged);

    static void BodyPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var control = bindable as BottomDrawer;
        if (newvalue != null)
        {
            control.BodyContent.Content = newvalue as View;
            var height = control.BodyContent.Height;
            if (height > 0)
            {
                // Pushes the new body down by its own height so it starts out of view; before
                // layout, Height is not positive and no offset is applied.
                control.DrawerBody.TranslationY = height;
            }
            
        }
    }

    /// <summary>
    /// Last measured DrawerBody height, which Hide slides to; it stays zero until the first layout.
    /// </summary>
    double _contentHeight = 0;

    /// <summary>
    /// Reapplies the hidden offset after layout, when BodyContent has a real height; for example, a
    /// height of 300 gives TranslationY 300.
    /// </summary>
    public void Recalc()
    {
        var height = BodyContent.Height;
        if (height > 0)
        {
            DrawerBody.TranslationY = height;
        }
    }
    
    public bool IsShowing
	{
		get { return (bool)GetValue(IsShowingProperty); }
		set { SetValue(IsShowingProperty, value); }
	}

	public static readonly BindableProperty IsShowingProperty = BindableProperty.Create(
		"IsShowing", 
		typeof(bool), 
		typeof(BottomDrawer), 
		false, 
		BindingMode.OneWay, 
		null,
		IsShowingPropertyChanged);

	static void IsShowingPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
	{
		var control = bindable as BottomDrawer;
		// Show and Hide never write IsShowing, so Toggle reads whatever was last bound or set.
		var val = (bool)newvalue;
		if (val)
			control.Show();
		else control.Hide();
	}

	public View Body
	{
		get { return (View)GetValue(BodyProperty); }
		set { SetValue(BodyProperty, value); }
	}

	Color _transparentColor = Color.FromArgb("#00000000");
	/// <summary>
	/// Black with alpha 0x88, about 53% opaque, used as the shown backdrop.
	/// </summary>
	Color _backdropColor = Color.FromArgb("#88000000");

	public BottomDrawer()
	{
		InitializeComponent();
        // InputTransparent being true also serves as the "not yet measured" flag checked in the
        // Height handler.
        InputTransparent = true;
        BackgroundColor = _transparentColor;

		DrawerBody.PropertyChanged += BodyContent_PropertyChanged;
    }

	async void BodyContent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "Height")
		{
			_contentHeight = DrawerBody.Height;

			// Runs only once, because it clears InputTransparent; later height changes update
			// _contentHeight without moving the drawer.
			if (_contentHeight > 0 && this.InputTransparent == true)
            {
				this.IsVisible = false;
				this.InputTransparent = false;
				DrawerBody.TranslationY = _contentHeight;
            }
		}
    }

	public void Toggle()
	{
		if (IsShowing)
		{
			Hide();
			return;
		};

		Show();
	}

	public async void Show()
	{
		Console.WriteLine($"----------------------------\n\nSHOW: this.Height: {this.Height} - _contentHeight: {_contentHeight} - DrawerBody.Height: {DrawerBody.Height}\n\n----------------------------");

		// Made visible before animating so the slide-in can be seen.
		IsVisible = true;
		
		double _initialPosition = 0;

		await Task.WhenAll(
			this.BackgroundColorTo(_backdropColor),
			DrawerBody.TranslateTo(0, _initialPosition, easing: Easing.CubicOut)
			);
		
	}

	public async void Hide()
	{

        Console.WriteLine($"----------------------------\n\nHIDE: this.Height: {this.Height} - _contentHeight: {_contentHeight} - DrawerBody.Height: {DrawerBody.Height}\n\n----------------------------");
        
		await Task.WhenAll(
			this.BackgroundColorTo(_transparentColor),
			DrawerBody.TranslateTo(0, _contentHeight, easing: Easing.CubicOut));

		// Hidden only after both animations finish, so the slide-out stays visible.
		this.IsVisible = false;
    }

	void Button_Clicked(object sender, EventArgs e)
	{
		if (!IsShowing)
		{
			IsShowing = true;
		}
		IsShowing = false;
	}

	void TapGestureRecognizer_Tapped(object sender, EventArgs e)
	{
		if (!IsShowing)
		{
			IsShowing = true;
		}
		IsShowing = false;
	}

	~BottomDrawer()
    {
		DrawerBody.PropertyChanged -= BodyContent_PropertyChanged;
	}
}
