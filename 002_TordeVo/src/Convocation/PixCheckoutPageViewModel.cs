/*
 * Shows a Pix payment checkout. Initialize takes the Pix code from the navigation parameters,
 * renders it as a PNG QR code and exposes both the text and the image for binding. A single
 * command, keyed by a string option, copies or shares the code or navigates onward. The
 * constructor registers a push-notification handler that goes back from this page when a
 * notification title says the Pix convocation was confirmed or cancelled.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.PrismUtils;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.ViewModels;
using Microsoft.Extensions.Logging;
using QRCoder;
using Prism.Navigation;
using TordeVo.Extensions;
using TordeVo.Views.Register;

namespace TordeVo.Convocation;

public partial class PixCheckoutPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the raw Pix copy-and-paste code; it is the text that is encoded in the QR image,
        /// copied and shared.
        /// </summary>
        [ObservableProperty]
        private string _pixData;
        
        /// <summary>
        /// The PNG bytes are kept on the instance because the image stream factory reads them each
        /// time it is called.
        /// </summary>
        [ObservableProperty]
        private byte[] _qrCodeBytes;

        [ObservableProperty]
        private ImageSource _pixQrCodeImage;
        
        [ObservableProperty] 
        private ConvocationDetailModel _convocationDetails;

        public IAsyncRelayCommand<string> ExecuteCommand { get; private set; }

        public PixCheckoutPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // The handler is registered at construction, before Initialize, so it applies for as
            // long as this view model lives.
            PushNotificationEventExecute();
            ExecuteCommand = new AsyncRelayCommand<string>(Execute);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            var pixId = parameters.GetValue<string>("PixId");
            var pixCode = parameters.GetValue<string>("PixCode");
            var convocationId = parameters.GetValue<int>("ConvocationId");
            var price = parameters.GetValue<decimal>("Price").ToReais();

            PixData = pixCode;
            OnPropertyChanged(nameof(PixData));

            var generator = new QRCodeGenerator();
            // Error correction level Q lets the code still be read with roughly a quarter of it
            // damaged.
            var data = generator.CreateQrCode(PixData, QRCodeGenerator.ECCLevel.Q);
            var code = new PngByteQRCode(data);
            
            // Draws 4 pixels per QR module and includes the quiet-zone border.
            QrCodeBytes = code.GetGraphic(4, true);
            
            // The factory wraps the stored bytes in a new MemoryStream on every call, so the image
            // can be loaded more than once.
            var imageSource = new StreamImageSource()
            {
                Stream = (_) => Task.FromResult<Stream>(new MemoryStream(QrCodeBytes))
            };
            
            PixQrCodeImage = imageSource;
            OnPropertyChanged(nameof(PixQrCodeImage));
        }

        private async Task<INavigationResult> Execute(string option)
        {
            var page = "";
            switch (option)
            {
                case "Copy":
                    await CopyPixCode();
                    break;
                case "Share":
                    await ShareQrCode();
                    break;
                case "Block":
                    page = "BlockUserPage";
                    break;
                case "TOS":
                    page = nameof(TermsOfUsePage);
                    break;
            }

            // Every option ends here: Block and TOS set a page name, while Copy, Share and unknown
            // options leave it empty.
            return await NavigationService.NavigateExAsync(page);
        }
        
        private async Task CopyPixCode()
        {
            await Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.SetTextAsync(PixData);
            await AppDialogService.ShowToastSuccess("Pix copia e cola copiado!");
        }
        
        private async Task ShareQrCode()
        {
            await Microsoft.Maui.ApplicationModel.DataTransfer.Share.RequestAsync(PixData);
        }

        private void PushNotificationEventExecute()
        {
            // Runs for each PushNotificationEvent, whose payload is a string dictionary of
            // notification fields.
            this.ExecuteOnPubSubEvent<PushNotificationEvent, IDictionary<string, string>>(async (data) =>
            {
                var title = "";
                if (data.TryGetValue("title", out var t))
                {
                    title = t.ToString();
                }

                // Checked after "title", so the iOS-style key wins when both are present.
                if (data.TryGetValue("aps.alert.title", out var t2))
                {
                    title = t2.ToString();
                }

                // Notifications with no usable title are ignored.
                if (!title.HasValue())
                    return;

                // Case-insensitive substring match, so longer titles that contain either phrase
                // also trigger the return.
                if (title.Contains("Convocação PIX confirmada",
                        StringComparison.InvariantCultureIgnoreCase) ||
                    title.Contains("Convocação PIX cancelada",
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    // Navigation is done on the main thread because the notification may be
                    // handled on another thread.
                    await AppUtils.RunOnMainThreadIfNeededAsync(async () =>
                    {
                        var navResult = await NavigationService.GoBackExAsync(nameof(PixCheckoutPageViewModel));
                        return navResult;
                    });
                }
            });
        }
    }
