/*
 * Bottom sheet popup whose tap handler broadcasts a share-QR-code request on the default
 * weak-reference messenger, then closes the topmost popup.
 */
using TordeVo.Controls;
using TordeVo.Events;
using TordeVo.Events.Payloads;
using TordeVo.ViewModels.Convocation;
using Mopups.Services;
using CommunityToolkit.Mvvm.Messaging;

namespace TordeVo.Views.Convocation
{
    public partial class ShareConvocationBottomSheet
    {
        public ShareConvocationBottomSheet()
        {
            this.InitializeComponent();
        }

        private async void Share_Tapped(object? sender, TappedEventArgs e)
        {
            WeakReferenceMessenger.Default.Send(new ShareConvocationArgs(null, ShareConvocationAction.ShareQrCode));
            // The request is sent before the sheet is popped.
            await MopupService.Instance.PopAsync();
        }
    }
}
