using System.Diagnostics.CodeAnalysis;
using TordeVo.Controls;

namespace TordeVo.Views.User;

/// <summary>
/// Representa uma página de exclusão de conta de usuário.
/// </summary>
public partial class UserAccountDeletePage : AppContentPage
{
    /// <summary>
    /// Inicializa uma nova instância da classe <see cref="UserAccountDeletePage"/>.
    /// </summary>
    public UserAccountDeletePage()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Lida com o evento de toque no reconhecedor de gesto configurado na página de exclusão de conta de usuário.
    /// Exibe ou oculta o texto digitado na entrada de senha.
    /// </summary>
    /// <param name="sender">O objeto que acionou o evento.</param>
    /// <param name="e">Os dados do evento.</param>
    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        if (sender is not View root) return;

        // The entry is found as a sibling in the same Grid; any other parent makes the tap do
        // nothing.
        if (root.Parent is not Grid container) return;

        Entry? entry = container.Children.FirstOrDefault(x => x is Entry) as Entry;

        if (entry is null) return;

        entry.IsPassword = !entry.IsPassword;
        // Puts the caret after the last character once masking flips; null text puts it at 0.
        entry.CursorPosition = entry.Text?.Length ?? 0;

        // The masked state uses the glyph the XAML starts with, so icon and state stay in step.
        if (sender is Label label) label.Text = entry.IsPassword ? "\uF06E" : "\uF070";
    }
}
