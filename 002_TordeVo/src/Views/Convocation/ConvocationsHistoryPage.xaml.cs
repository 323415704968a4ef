using Microsoft.Maui.Layouts;

namespace TordeVo.Views.Convocation;

public partial class ConvocationsHistoryPage : TordeVo.Controls.AppContentPage
{
}
