/*
 * Sets up a page with its navigation bar hidden and hooks into its lifecycle. Each appearing and
 * disappearing override hands straight to the base page, except the first-disappearing one, which
 * calls Unsubscribe before deferring to the base.
 */
using TordeVo.Controls;
using TordeVo.Models;
using TordeVo.Services.AnalyticsConnection;
using TordeVo.Services.ApiConnection;
using TordeVo.StaticData;
using TordeVo.ViewModels.Convocation;
using TordeVo.Views.Common.Popups;
using TordeVo.Views.Matches.FilterMatches;
using TordeVo.Views.TimeSlotHireding;
using System.Diagnostics;
namespace TordeVo.Views.Convocation;
public partial class ConvocationPage : AppContentPage
{
    /// <summary>
    /// Convocation page view constructor
    /// </summary>
    public ConvocationPage(GoalkeeperApiService goalkeeperApiService)
    {
        try
        {
            // If either call throws, the exception is caught and only its message goes to debug
            // output, so the page is still built, possibly without its layout loaded.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }
        catch (Exception exception)
        {
            Debug.WriteLine($"\n\n\n\n\n ERROR {exception.Message} \n\n\n\n\n");
        }
    }

    protected override Task OnFirstAppearingAsync()
    {
        return base.OnFirstAppearingAsync();
    }

    protected override Task OnAppearingAsync()
    {
        return base.OnAppearingAsync();
    }

    protected override Task OnDisappearingAsync()
    {
        return base.OnDisappearingAsync();
    }

    protected override Task OnFirstDisappearingAsync()
    {
        // Unsubscribe is called before the base handler runs.
        Unsubscribe();
        return base.OnFirstDisappearingAsync();
    }
}
