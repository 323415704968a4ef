/*
 * Shows a modal popup for an app notification, either a Lottie animation built from inline JSON or
 * a plain image, with an optional action button, and reports how it was dismissed through an
 * awaitable task. The notification's Link is split on '|' to set up the button. Its image or
 * animation URL is URL-decoded and scanned for {{Name=Value}} tokens that tune repetition and
 * background colour. Close removes the page through Mopups and completes the task; once the task
 * is completed, further calls are skipped. The Lottie stream is disposed when the page disappears
 * or is finalized.
 */
using TordeVo.Common.Extensions ;
using TordeVo.Extensions ;
using TordeVo.Models ;
using TordeVo.Services ;
using Microsoft.Maui.ApplicationModel ;
using Microsoft.Maui.Graphics ;
using Mopups.Services ;
using System ;
using System.IO ;
using System.Text ;
using System.Text.RegularExpressions ;
using System.Threading.Tasks ;
using System.Web ;

namespace TordeVo.Controls ;

public partial class NotificationPopup {
	public NotificationPopup ( AppNotificationModel notification ) : this () {
		SetMessage ( notification ) ;
	}

	/// <summary>
	/// Callers await this to learn the PopupResult and link; it is completed only inside Close.
	/// </summary>
	public Task <PopupCloseArgs>	PopupClosedTask => _taskCompletionSource.Task ;

	private readonly TaskCompletionSource <PopupCloseArgs>	   _taskCompletionSource = new () ;
	private          MemoryStream ?							         _memoryStream ;
	private          string ?									         _link ;
	private          PopupResult								         _result ;

	NotificationPopup () {
		InitializeComponent () ;

		SetBackgroundColor ( Colors.Black ) ;

		// Background taps don't dismiss the popup, so the back button and the close tap go through
		// Close instead.
		CloseWhenBackgroundIsClicked = false ;
	}

	void SetBackgroundColor ( Color color ) => BackgroundColor = color ;

	/// <summary>
	/// UI properties must be set on the main thread, so off-thread calls are marshalled but not
	/// awaited, and this may return before the UI is configured.
	/// </summary>
	public void SetMessage ( AppNotificationModel ? notification ) {
		if ( ! MainThread.IsMainThread ) {
			MainThread.InvokeOnMainThreadAsync ( ( ) => ConfigureUI ( notification ) ) ;
		} else {
			ConfigureUI ( notification ) ;
		}
	}

	private void ConfigureUI ( AppNotificationModel ? notification ) {
		string link = "" ;
		string buttonText = "" ;
		if ( notification.Link.HasValue () ) {
			// For "A|B", _link becomes "A" and the button shows "B"; with no '|' or more than one,
			// the button shows the default caption.
			var split = notification.Link.Split ( '|' ) ;

			buttonText = split [ 0 ].Trim () ;
			_link      = buttonText ;

			link = split.Length == 2 ? split [ 1 ].Trim () : "" ;

			if ( link.HasValue () ) {
				ActionButton.Text = link ;
				ActionButton.IsVisible = true ;
			} else {
				ActionButton.Text = "Abrir link" ;
				ActionButton.IsVisible = true ;
			}
		} else {
			ActionButton.IsVisible = false ;
		}

		// Matches tokens like {{RepeatCount=3}}: group 1 is the word before '=', group 2 the text
		// up to the next '}'.
		string pattern   = @"{{(\w+)=([^}}]+)}}" ;
		var    animation = HttpUtility.UrlDecode ( notification.IsLottie ? notification.LottieJsonUrl : notification.ImageUrl ) ;

		// Without a URL it returns here, so neither the image's nor the animation's visibility is
		// set.
		if ( ! animation.HasValue () )
			return ;

		foreach ( Match match in Regex.Matches ( animation , pattern ) ) {
			string parameter = match.Groups [ 1 ].Value ;
			string value     = match.Groups [ 2 ].Value ;

			switch ( parameter ) {
				case "RepeatCount" :
					if ( int.TryParse ( value , out int repeatCount ) ) {
						LottieAnimation.RepeatCount = repeatCount ;
					}

					break ;

				case "RepeatMode" :
					if ( Enum.TryParse ( value , out SkiaSharp.Extended.UI.Controls.SKLottieRepeatMode repeatMode ) ) {
						LottieAnimation.RepeatMode = repeatMode ;
					} else if ( value == "ReverseInfinite" ) {
						LottieAnimation.RepeatCount = 99 ;
						LottieAnimation.RepeatMode  = SkiaSharp.Extended.UI.Controls.SKLottieRepeatMode.Reverse ;
					}

					break ;

				case "Background" :
					// Unparseable hex falls back to black.
					var background = value.FromHexToColor ( Colors.Black ) ;
					SetBackgroundColor ( background ) ;
					break ;
			}
		}

		if ( notification.IsLottie ) {
			NotificationImage.IsVisible = false ;

			var bytes = Encoding.UTF8.GetBytes ( notification.LottieJson ) ;
			// Kept in a field because the source's callback returns this same stream on each
			// request; it is disposed in OnDisappearing and the finalizer.
			_memoryStream = new MemoryStream ( bytes ) ;

			LottieAnimation.Source = new SkiaSharp.Extended.UI.Controls.SKStreamLottieImageSource {
				Stream = ( ct ) => Task.FromResult ( ( Stream ) _memoryStream ) ,
			} ;

			LottieAnimation.IsVisible = true ;
		} else {
			LottieAnimation.IsVisible = false ;

			NotificationImage.IsVisible = true ;
			NotificationImage.Source    = notification.ImageUrl ;
		}
	}

	protected override void OnDisappearing () {
		base.OnDisappearing () ;

		_memoryStream ?.Dispose () ;
	}

	protected override bool OnBackButtonPressed () {
		// Returning true consumes the back press; the popup closes itself with a Null result
		// without awaiting.
		_ = Close ( PopupResult.Null , "" ) ;
		return true ;
	}

	async void ButtonYes_Clicked ( object sender , EventArgs e ) {
		if ( _link.HasValue () ) {
			if ( _link.StartsWith ( "alert://" ) ) {
				LinkProcessor.Publish ( _link ) ;
			} else {
				await Close ( PopupResult.LinkClick , _link ) ;
			}
		} else {
			await Close ( PopupResult.LinkClick , "" ) ;
		}
	}

	protected override void OnDisappearingAnimationEnd () {
	}

	async Task Close ( PopupResult result , string link = "" ) {
		_result = result ;

		// Prevents a second close; the InvalidOperationException catch covers the task completing
		// between this check and SetResult.
		if ( ! _taskCompletionSource.Task.IsCompleted ) {
			try {
				await MopupService.Instance.RemovePageAsync ( this as Mopups.Pages.PopupPage ) ;
			} catch ( Exception exception ) {
				AnalyticsService.Instance.TrackException ( exception ) ;
			}

			try {
				_taskCompletionSource.SetResult ( new() {
						Result = _result ,
						Link   = link,
				} ) ;
			} catch ( InvalidOperationException ) {
				// Ignora porque PopupClosedTask provavelmente já foi finalizado por outra instância ativa
			} catch ( Exception exception ) {
				AnalyticsService.Instance.TrackException ( exception ) ;
			}
		}
	}

	~NotificationPopup () {
		_memoryStream ?.Dispose () ;
	}

	/// <summary>
	/// Closes with PopupResult.No and an empty link; the returned task is not awaited.
	/// </summary>
	void CloseTapped ( object? sender , TappedEventArgs e ) => Close ( PopupResult.No ) ;
}
