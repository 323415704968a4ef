/*
 * Code-behind for a rating page whose segmented control recolours itself to match the segment the
 * user picks.
 */
using TordeVo.AppConfig;
using TordeVo.Controls;
using Plugin.SegmentedControl.Maui;

namespace TordeVo.Views.Convocation;

public partial class ConvocationContratanteRatePage : AppContentPage {
    public ConvocationContratanteRatePage() {
        InitializeComponent();
    }

    /// <summary>
    /// Segment 0 turns the control red and segment 1 green, and the same colour is set as both tint
    /// and disabled background.
    /// </summary>
    private void SegmentedControl_OnValueChanged(object sender, SelectedIndexChangedEventArgs selectedIndexChangedEventArgs) {
        var color = selectedIndexChangedEventArgs.NewValue switch {
            0 => PrisaviaSettings.AppColors.PrisaviaRed,
            1 => PrisaviaSettings.AppColors.PrisaviaGreen,
        };

        ((SegmentedControl)sender).TintColor = color;
        ((SegmentedControl)sender).DisabledBackgroundColor = color;
    }
}
