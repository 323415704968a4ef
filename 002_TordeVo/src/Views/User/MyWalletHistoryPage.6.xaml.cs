using CommunityToolkit.Mvvm.Messaging;
using TordeVo.Common;
using TordeVo.Controls;
using TordeVo.ViewModels.User;
using Mopups.Services;
using Sharpnado.CollectionView.RenderedViews;
using WalletModel = TordeVo.Models.Wallet;

namespace TordeVo.Views.User;

public partial class MyWalletHistoryPage : AppContentPage
{
}
