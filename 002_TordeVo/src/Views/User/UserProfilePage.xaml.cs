/*
 * Profile form code-behind: the update button clears entry focus on iOS, then runs the bound view
 * model's save command only if it can execute.
 */
using TordeVo.Controls;

namespace TordeVo.Views.User;

public partial class UserProfilePage : AppContentPage
{
    public UserProfilePage()
    {
        InitializeComponent();
    }
    
    private void UnfocusAllEntries()
    {
        // Other platforms return at once; the null-conditional calls skip any entry that is not
        // set.
        if (DeviceInfo.Platform != DevicePlatform.iOS)
            return;

        FullNameEntry?.Unfocus();
        CpfEntry?.Unfocus();
        PhoneEntry?.Unfocus();
        BirthDateEntry?.Unfocus();
        GenderEntry?.Unfocus();
    }

    private void OnUpdateClicked(object sender, EventArgs e)
    {
        // Close keyboard on iOS
        UnfocusAllEntries();

        // Chama o comando de salvar
        if (BindingContext is ViewModels.User.UserProfilePageViewModel viewModel &&
            viewModel.SaveCommand.CanExecute(null))
        {
            viewModel.SaveCommand.Execute(null);
        }
    }

    /// <summary>
    /// Runs when the garbage collector reclaims the page, so the log marks reclamation, not
    /// navigation away.
    /// </summary>
    ~UserProfilePage()
    {
        TordeVo.AppConfig.AppUtils.LogDestructor(nameof(UserProfilePage));
    }
}
