using TordeVo.Common.Constants;
using TordeVo.Common.Extensions;
using TordeVo.Controls.SelectionButtons;
using TordeVo.Extensions;
using TordeVo.Messages;
using TordeVo.Models.SelectionList;
using TordeVo.Models.SelectionList.Enums;
using TordeVo.Services.Animations;
using TordeVo.Services.Formatters;
using TordeVo.Services.UI;
using TordeVo.Services.UI.BottomSheet;
using TordeVo.Translations;
using TordeVo.ViewModels.Base;
using TordeVo.ViewModels.Base.Header;
using TordeVo.ViewModels.Providers.History;
using TordeVo.ViewModels.Washer;
using TordeVo.Views.Container;
using TordeVo.Views.Providers.Home;
using TordeVo.Views.Providers.Schedule;

namespace TordeVo.Views.User;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyWalletHistoryPage : AppContentPage
{
}
