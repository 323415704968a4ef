using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Services.Interfaces;

namespace TordeVo.ViewModels.User;

/// <summary>
/// The profile picture: the drawer offers "Choose" (gallery) or "Take" (camera); the photo is
/// uploaded by the photo service and shown once the backend has it.
/// </summary>
public partial class UserProfilePictureViewModel : ViewModelBase
{
    private readonly IUserPhotoService _userPhotoService;

    [ObservableProperty] private string _imageUrl;
    [ObservableProperty] private string _fullName;
    [ObservableProperty] private string _email;
    [ObservableProperty] private bool _isShowingDrawer;

    public UserProfilePictureViewModel(INavigationService navigationService, IUserPhotoService userPhotoService) : base(navigationService)
    {
        _userPhotoService = userPhotoService;
        ImageUrl = PrisaviaSettings.User.Current?.ImageUrl;
        FullName = PrisaviaSettings.User.Current?.FullName;
        Email = PrisaviaSettings.User.Current?.Email;
    }

    [RelayCommand]
    private void MenuItemTapped() => IsShowingDrawer = true;

    [RelayCommand]
    private async Task SelectPitureType(string action)
    {
        IsShowingDrawer = false;
        var imageUrl = await _userPhotoService.SelectAndUploadImageAsync(action);
        if (imageUrl != null)
            ImageUrl = imageUrl;
    }
}
