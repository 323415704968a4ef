/*
 * Builds the page's item template, which creates a MyWalletHistoryItens view whenever the template
 * is applied.
 */
#pragma warning disable
namespace TordeVo.Views.User {
    public partial class MyWalletHistoryPage : global::TordeVo.Controls.AppContentPage {

        private static global::Microsoft.Maui.Controls.DataTemplate LoadDataTemplate() {
            // The factory runs on every instantiation, so no two items share one view object.
            return new global::Microsoft.Maui.Controls.DataTemplate(() => new global::TordeVo.CollectionsView.MyWalletHistoryItens());
        }
    }
}
#pragma warning restore
