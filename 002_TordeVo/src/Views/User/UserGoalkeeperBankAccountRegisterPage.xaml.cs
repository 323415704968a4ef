/*
 * Builds the page's XAML-defined controls, then hooks a handler to text changes in the account
 * number field.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.User;

namespace TordeVo.Views.User;

public partial class UserGoalkeeperBankAccountRegisterPage : AppContentPage
{
    public UserGoalkeeperBankAccountRegisterPage()
    {
        // Must run before the subscription below, because it creates AccountNumberEdit from the
        // XAML.
        InitializeComponent();

        AccountNumberEdit.TextChanged += AccountNumberEdit_TextChanged;
    }

    private void AccountNumberEdit_TextChanged(object? sender, TextChangedEventArgs e)
    {
        var newText = e.NewTextValue;
    }
}
