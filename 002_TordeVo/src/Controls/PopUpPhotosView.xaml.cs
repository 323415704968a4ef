/*
 * Shows the image at a given URL inside a Mopups popup page.
 */
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;

namespace TordeVo.Controls
{
    public partial class PopUpPhotosView : PopupPage
    {
        public PopUpPhotosView(string imageUrl)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the XAML elements this assignment
            // uses.
            Image.Source = imageUrl;
        }
    }
}
