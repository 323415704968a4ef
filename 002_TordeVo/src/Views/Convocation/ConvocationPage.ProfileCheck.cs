/*
 * Checks the signed-in user's profile each time the page appears and shows two panels as needed: a
 * problem panel listing any missing phone, email or address, and a notices panel when
 * notifications are pending. The click handlers hide these panels, dismiss all open popups, or
 * hide the notices panel and go to the notifications page.
 */
using System.Text.Json;

using CommunityToolkit.Maui.Alerts;

using TordeVo.AppConfig;
using TordeVo.Controls;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.ViewModels;
using TordeVo.Extensions;

namespace TordeVo.Views.Convocation
{
	public partial class ConvocationPage : AppContentPage
	{
		private void LoadData()
		{
            CheckUserPlatform();
            CheckNotificationCount();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so a panel closed earlier is shown again if the profile
            // still fails the checks.
            LoadData();
        }

        private void CheckUserPlatform()
        {
            bool isValid = true;
            // Each failed check appends a line to this header; for example, a missing phone and
            // address give the header plus two bullet lines.
            string errorText = "Alguns problemas foram encontrados:";

            if (string.IsNullOrEmpty(PrisaviaSettings.CurrentUser.PhoneNumber))
            {
                isValid = false;
                errorText += "\n- Nenhum telefone foi encontrado em seu perfil.";
            }

            if (string.IsNullOrEmpty(PrisaviaSettings.CurrentUser.Email))
            {
                isValid = false;
                errorText += "\n- Nenhum e-mail foi encontrado em seu perfil.";
            }

            if (PrisaviaSettings.CurrentUser.Address == null)
            {
                isValid = false;
                errorText += "\n- Endereço incorreto.";
            }

            // Setting IsEnabled to false on the page disables input for all its children, the
            // popup buttons included. The page therefore stays enabled so Fechar can be tapped.
            IsEnabled = true;
            ProblemasPerfilLayout.IsVisible = !isValid;
            // The label text is set even when the profile is valid, but the panel is then hidden.
            ErrorTextLabel.Text = errorText;
        }

        private void CheckNotificationCount()
        {
            // Only a count above zero shows the panel.
            AvisosLayout.IsVisible = PrisaviaSettings.CurrentUser.NotificationsPending > 0;
        }

        private void CloseError(object sender, EventArgs e)
        {
            ProblemasPerfilLayout.IsVisible = false;
            IsEnabled = true;
        }

        private void CloseAvisos(object sender, EventArgs e)
        {
            AvisosLayout.IsVisible = false;
            IsEnabled = true;
        }

        private void OpenProfile(object sender, EventArgs e)
        {
            Mopups.Services.MopupService.Instance.PopAllAsync();
        }

        private void ViewNotifications(object? sender, EventArgs e)
        {
            AvisosLayout.IsVisible = false;
            ViewModel.NavigationService.NavigateExAsync("NotificationsPage");
        }
    }
}
