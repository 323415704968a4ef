using TordeVo.Types;
using TordeVo.ViewModels.Pages.User.MyWalletHistory;
using Microsoft.Maui.Controls.Xaml;
using CommunityToolkit.Maui.Converters;
using TordeVo.Controls;
namespace TordeVo.Views.User;

[XamlFilePath("Views/User/MyWalletHistoryPage.xaml")]
public partial class MyWalletHistoryPage : AppContentPage; // Source: Views/User/MyWalletHistoryPage.xaml
