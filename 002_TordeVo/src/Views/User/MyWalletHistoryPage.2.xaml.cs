using TordeVo.Controls;

namespace TordeVo.Views.User;

public partial class MyWalletHistoryPage : AppContentPage
{
}
