using TordeVo.Shared.Extensions;
using TordeVo.Controls;
using TordeVo.Controls.Views;
using TordeVo.Enums;
using TordeVo.Helpers;
using TordeVo.Services.Convocation;
using TordeVo.Shared.Messages;
using TordeVo.Shared.Models;
using TordeVo.Shared.Models.Convocation.Response;
using TordeVo.Shared.ValidationModels.Convocation.Response;
using TordeVo.ViewModels.Convocation;
using System.Runtime.CompilerServices;

namespace TordeVo.Views.Convocation;

public partial class ConvocationsHistoryPage : AppContentPage
{
}
