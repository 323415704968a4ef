// Stand-in for CommunityToolkit.Maui.Core's alert options (only the members the app calls).
namespace CommunityToolkit.Maui.Core;

/// <summary>
/// Toast duration and snackbar look, kept as plain settable values.
/// </summary>
public enum ToastDuration { Short, Long }

public class SnackbarOptions
{
    public Microsoft.Maui.Font Font { get; set; }
    public Microsoft.Maui.Font ActionButtonFont { get; set; }
    public Color ActionButtonTextColor { get; set; } = Colors.Black;
    public Color TextColor { get; set; } = Colors.Black;
    public Color BackgroundColor { get; set; } = Colors.LightGray;
    public CornerRadius CornerRadius { get; set; }
    public double CharacterSpacing { get; set; }
}
