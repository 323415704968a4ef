/*
 * Popup page showing a loading message, set at construction and replaceable later through
 * SetMessage.
 */
using Mopups.Pages;

namespace TordeVo.Controls;

public partial class LoadingPopup : PopupPage
{
    public LoadingPopup(string message = "Carregando...")
    {
        InitializeComponent();
        LabelMessage.Text = message;
    }

    public void SetMessage(string message)
    {
        LabelMessage.Text = message;
    }
}
