/*
 * Builds the page and, whenever its binding context becomes a BanksPageViewModel, gives that view
 * model a reference to the page's BanksCollectionView control.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.Search;

namespace TordeVo.Views.Search;

public partial class BanksPage : AppContentPage
{
    public BanksPage()
    {
        InitializeComponent();
    }

    protected override void OnBindingContextChanged()
    {
        if (BindingContext is not null)
        {
            // A null context or any other type leaves the view model untouched.
            if (BindingContext is BanksPageViewModel viewModel)
            {
                viewModel.BanksCollectionView = BanksCollectionView;
            }
        }

        base.OnBindingContextChanged();
    }
}
