/*
 * Part of the convocation page: builds the page from its XAML and, when a goalkeeper is selected
 * in a list, opens one of two popups through Mopups, chosen by the model's IsFromSanjoaquim flag.
 */
using TordeVo.ViewModels.Convocation;
using TordeVo.Services;
using TordeVo.Plugins.PullToRefresh;
using TordeVo.Models.GeneralApiModels;
using Plugin.SegmentedControl.Domain;
using TordeVo.Extensions;
using TordeVo.Controls.Calendar;
using TordeVo.Models.API.Fut7;
using Plugin.SegmentedControl;
using TordeVo.Controls;
using TordeVo.Views.Goalkeeper;
using TordeVo.Models.API.GoalkeepersAgenda;
using Color = Microsoft.Maui.Graphics.Color;

namespace TordeVo.Views.Convocation;

public partial class ConvocationPage : AppContentPage
{
    public ConvocationPage() => InitializeComponent();
    
    /// <summary>
    /// Handler is async void, so no caller awaits it or sees exceptions from PushAsync.
    /// </summary>
    private async void GoalkeeperList_OnSelect(object? sender, GoalkeeperModel? model)
    {
        // A null selection opens no popup.
        if (model == null) return;

        // True opens the quick view; otherwise the goalkeeper info page, both animated.
        if (model.IsFromSanjoaquim)
        {
            await Mopups.Services.MopupService.Instance.PushAsync(
                new ConvocationQuickViewPage(model), true);
        }
        else
        {
            await Mopups.Services.MopupService.Instance.PushAsync(
                new GoalkeeperInfoPage(model), true);
        }
    }
}
