/*
 * Page whose segmented control changes color with the selected segment: red for the first, green
 * for the second, applied to both the tint and the disabled background.
 */
using Plugin.SegmentedControl.Maui;

using TordeVo.AppConfig;
using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class ConvocationGoalkeeperRatePage : AppContentPage
{
    public ConvocationGoalkeeperRatePage()
    {
        InitializeComponent();
    }

    private void SegmentedControl_OnValueChanged(object sender, SelectedIndexChangedEventArgs selectedIndexChangedEventArgs)
    {
        // Only indices 0 and 1 have a color mapped here.
        var color = selectedIndexChangedEventArgs.NewValue switch
        {
            0 => PrisaviaSettings.AppColors.PrisaviaRed,
            1 => PrisaviaSettings.AppColors.PrisaviaGreen
        };
        ((SegmentedControl)sender).TintColor = color;
        ((SegmentedControl)sender).DisabledBackgroundColor = color;
    }
}
