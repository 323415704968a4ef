using ConversionHelpers;
using TordeVo.Common.Extensions;
using TordeVo.Common.Models;
using TordeVo.Common.Services.Convocation;
using TordeVo.Common.Services.Private;
using TordeVo.Common.Utils;
using TordeVo.Controls;
using TordeVo.DependencyServices;
using TordeVo.Services.Events;
using Microsoft.Maui.Controls.Xaml;

namespace TordeVo.Views.Convocation;

// ReSharper disable once RedundantExtendsListEntry
[XamlFilePath("Views/Convocation/ConvocationCheckoutPage.xaml")]
public partial class ConvocationCheckoutPage : AppContentPage
{
}
