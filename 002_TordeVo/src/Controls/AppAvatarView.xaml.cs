/*
 * Shows a user avatar in a border as initials or an image, driven by two bindable properties that
 * the BindableProp attribute builds from the underscored fields. A new name shows the initials and
 * also shows the image if one is already set. A new image hides the initials and shows the image.
 */
using BindableProps;
using FFImageLoading.Maui;
using TordeVo.AppConfig;
using TordeVo.Converters;
using Microsoft.Maui.Controls.Shapes;

namespace TordeVo.Controls;

public partial class AppAvatarView : Border
{
	
	[BindableProp(PropertyChangedDelegate = nameof(OnUserNameChanged))]
	public string _userName;
	
	[BindableProp(PropertyChangedDelegate = nameof(OnUserImageChanged))]
	public string _userImage;
	
	public static void OnUserNameChanged(BindableObject sender, object oldValue, object newValue)
	{
		var s = (sender as AppAvatarView);
		s.UserNameControl.IsVisible = true;
		s.UserImageControl.IsVisible = false;
		var name = newValue?.ToString();
		if (!string.IsNullOrWhiteSpace(name))
		{
			var names = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Takes the first letter of the first and last words, so "Ada Mae Lovelace" gives "AL"
			// and a single word "Ada" gives "AA".
			name = $"{names[0][0]}{names[names.Length-1][0]}";
			s.UserNameControl.Text = name;
		}
		s.UserImageControl.IsVisible = !string.IsNullOrWhiteSpace(s.UserImage);
	}
	public static void OnUserImageChanged(BindableObject sender, object oldValue, object newValue)
	{
		var s = (sender as AppAvatarView);
		s.UserNameControl.IsVisible = false;
		s.UserImageControl.IsVisible = true;
		var image = newValue?.ToString();
		if (!string.IsNullOrWhiteSpace(image))
		{
			s.UserImageControl.Source = image;
		}
	}
	
	public AppAvatarView()
	{
		InitializeComponent();
	}
}
