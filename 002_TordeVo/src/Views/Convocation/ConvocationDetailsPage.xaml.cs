using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class ConvocationDetailsPage : AppContentPage
{
}
