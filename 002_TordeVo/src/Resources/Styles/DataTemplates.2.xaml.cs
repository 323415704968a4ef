/*
 * Handles a convocation card's change event by serializing the card and navigating to the
 * edit/create convocation page, with the card passed as a query parameter.
 */
using TordeVo.Models;
using TordeVo.Services.HubServices;
using TordeVo.ViewModels.Base;

namespace TordeVo.Resources.Styles;

public partial class DataTemplates : ResourceDictionary
{
    public DataTemplates()
	{
		InitializeComponent();
	}

    private void ContratanteConvocationCard_ConvocationNeedsChange(object sender, System.EventArgs e)
    {
        if (sender is ContratanteConvocationCard template)
        {
            // The JSON is URI-escaped so characters such as & or = inside it can't break the query
            // string.
            var json = System.Uri.EscapeDataString(System.Text.Json.JsonSerializer.Serialize(template));

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await NavigationService.NavigateToPage($"//{AppRoutes.EditCreateConvocation}?{EditTemplateActionEvent.QueryParameterName}={json}", true);
            });
        }
    }
}
