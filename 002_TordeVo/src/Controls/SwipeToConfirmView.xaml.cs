/*
 * A swipe control that runs a confirm callback only after the user drags the thumb far enough and
 * then presses the confirm button. Setup waits until the thumb first has a measured width, then
 * sets colours, the message, the swipe handlers and the threshold. While dragging, the swipe
 * handler records in _isOnThreshold whether the threshold was crossed and animates the background
 * and end message on each crossing. The click handler reads that flag and then closes the swipe
 * and clears the flag.
 */
using System.Diagnostics.CodeAnalysis;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Extensions;
using Microsoft.Maui.Controls.Compatibility;
using AppThemeBindingExtension = Microsoft.Maui.Controls.Xaml.AppThemeBindingExtension;
using AppColors = TordeVo.AppConfig.PrisaviaSettings.AppColors;
using static Microsoft.Maui.Controls.VisualElement;

namespace TordeVo.Controls;

[SuppressMessage("Microsoft.MaintainabilityRules.CSharp", "SA1618")]
public partial class SwipeToConfirmView
{
	private Color _confirmCancelColor;
	/// <summary>
	/// Guards SetDefaults so it runs once, although SizeChanged can fire many times.
	/// </summary>
	private bool _hasDefaults;
	private bool _isOnThreshold;
	
	public SwipeToConfirmView()
	{
		this.InitializeComponent();
		this.Thumb.SizeChanged += this.Thumb_SizeChanged;
	}

	private double _mult = 0.6;
	
	public bool ShowConfirmColor { get; set; }
	public int MyProperty { get; set; }
	public Action? OnConfirm { get; set; }
	public Func<Task>? OnConfirmAsync { get; set; }
	public ConfirmationType ConfirmationType { get; set; } = ConfirmationType.Cancel;
	public string? DragMessage { get; set; }

	private void Thumb_SizeChanged(object? sender, EventArgs e)
	{
		// Width is 0 before layout, and the threshold and message margin both depend on the
		// measured thumb width.
		if (this.Thumb.Width > 0 && _hasDefaults is false)
		{
			_hasDefaults = true;
			SetDefaults();	
		}
	}

	private async void ButtonYes_Clicked(object? sender, EventArgs e)
	{
		try
		{
			// A press before the threshold is reached invokes nothing, but the finally block still
			// closes the swipe and clears the flag.
			if (_isOnThreshold is false)
			{
				return;
			}
			
			// When both callbacks are set, only the async one runs.
			if (this.OnConfirmAsync is not null)
			{
				await this.OnConfirmAsync.Invoke().ConfigureAwait(true);
			}
			else
			{
				this.OnConfirm?.Invoke();	
			}
		}
		catch (Exception)
		{
			throw;
		}
		finally
		{
			// Reverses the colour and message only if SwipeChanging had shown them.
			if (_isOnThreshold)
			{
				this.SwipeEndMessage.FadeHide(250);

				if (this.ShowConfirmColor)
				{
					this.SwipeContainer.ColorTo(_confirmCancelColor, AppColors.Color1, color => this.SwipeContainer.BackgroundColor = color, 250);	
				}
			}
			this.SwipeView.Close(animated: true);
			_isOnThreshold = false;
		}
	}
	
	public void SetDefaults()
	{
		// Cancel uses red and any other type uses green.
		_confirmCancelColor = this.ConfirmationType == ConfirmationType.Cancel ? AppColors.PrisaviaRed : AppColors.PrisaviaGreen;
		this.SwipeMessage.Text = this.DragMessage.ValueOrDefault("Deslize para confirmar");
		this.Thumb.BackgroundColor = _confirmCancelColor;
		this.SwipeEndMessage.TextColor = this.ShowConfirmColor ? AppColors.ForegroundColor : AppColors.Color8;
		this.SwipeMessage.Margin = new Thickness(this.Thumb.Width + 10, 0, 0, 0);
		this.SwipeMessage.IsVisible = true;
		this.SwipeView.SwipeChanging += this.SwipeView_SwipeChanging;
		this.SwipeView.SwipeEnded += this.SwipeView_SwipeEnded;
		// With a SwipeView 300 wide and a 60-wide thumb, the threshold is 240, so a drag offset of
		// 240 or more counts as reached.
		this.SwipeView.Threshold = this.SwipeView.Width - this.Thumb.Width;
	}
	
	~SwipeToConfirmView()
	{
		this.SwipeView.SwipeChanging -= this.SwipeView_SwipeChanging;
		this.Thumb.SizeChanged -= this.Thumb_SizeChanged;
		this.SwipeView.SwipeEnded -= this.SwipeView_SwipeEnded;
	}

	private void SwipeView_SwipeEnded(object? sender, SwipeEndedEventArgs e) { }
	
	private void SwipeView_SwipeChanging(object? sender, SwipeChangingEventArgs e)
	{
		double threshold = this.SwipeView.Threshold;
		bool isOnThreshold = e.Offset >= threshold;
		uint time = 250;

		if (isOnThreshold is true)
		{
			// Animates only when the state flips, not on every SwipeChanging event.
			if (_isOnThreshold is not true)
			{
				if (this.ShowConfirmColor)
				{
					this.SwipeContainer.ColorTo(AppColors.Color1, _confirmCancelColor, color => this.SwipeContainer.BackgroundColor = color, time);		
				}
				
				this.SwipeEndMessage.FadeShow(time);			
				_isOnThreshold = isOnThreshold;
			}
		}
		else
		{
			if (_isOnThreshold)
			{
				if (this.ShowConfirmColor)
				{
					this.SwipeContainer.ColorTo(_confirmCancelColor, AppColors.Color1, color => this.SwipeContainer.BackgroundColor = color, time);	
				}
				
				this.SwipeEndMessage.FadeHide(time);
				_isOnThreshold = isOnThreshold;
			}
		}
	}
}
