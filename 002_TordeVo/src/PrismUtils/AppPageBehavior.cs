using TordeVo.AppConfig;
using TordeVo.ViewModels;

namespace TordeVo.PrismUtils;

/// <summary>
/// Added to every page Prism creates: the page on screen hands its navigation service to the
/// deep-link handling in AppUtils.
/// </summary>
public class AppPageBehavior : Behavior<Page>
{
    protected override void OnAttachedTo(Page page)
    {
        base.OnAttachedTo(page);
        page.Appearing += OnAppearing;
    }

    protected override void OnDetachingFrom(Page page)
    {
        page.Appearing -= OnAppearing;
        base.OnDetachingFrom(page);
    }

    private static void OnAppearing(object? sender, EventArgs e)
    {
        if (sender is Page { BindingContext: ViewModelBase viewModel })
            AppUtils.CurrentNavigationService = viewModel.NavigationService;
    }
}
