/*
 * Lets the user pick a field type for a convocation place. Initialize loads all field types from
 * the API into the bound collection. If reading the result throws a JsonException, it empties the
 * "FieldTypesCache" barrel entry, reports the error to Sentry and fetches again with noCache. Any
 * incoming PlaceParameters are kept, and the matching field type is preselected by Id. Choosing an
 * item writes it back into those parameters and navigates to the level page, and leaving without a
 * selection asks the user to confirm.
 */
using System.Text.Json;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection.Interfaces;
using Prism.Navigation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MonkeyCache.FileStore;
using Sentry;
using TordeVo.Controls;
using TordeVo.Interfaces;
using TordeVo.Services;
using TordeVo.Extensions;

namespace TordeVo.ViewModels.Convocation;

public partial class ConvocationFieldTypePageViewModel : ViewModelBase, ICanGoBack
{
    readonly IApiServices _apiServices;

    [ObservableProperty] AppObservableCollection<FieldTypeModel> _fieldTypes;
    [ObservableProperty] PlaceParameters _placeParameters;
    [ObservableProperty] FieldTypeModel _selectedFieldType;

	public IAsyncRelayCommand<FieldTypeModel> SelectItemCommand { get; private set; }

	public ConvocationFieldTypePageViewModel(INavigationService navigationService,
		IApiServices apiServices)
		: base(navigationService)
	{
		_apiServices = apiServices;
		FieldTypes = new AppObservableCollection<FieldTypeModel>();
		// The command's can-execute check reads the view model's CanExecute property and ignores
		// the item argument.
		SelectItemCommand = new AsyncRelayCommand<FieldTypeModel>(SelectItem, x => CanExecute);
	}

    public override async void Initialize(INavigationParameters parameters)
	{
        try
        {
            ICollection<FieldTypeModel> fieldTypes = null;
            try
			{
                var apiResult = await _apiServices.GetAllFieldTypesAsync();

                if (apiResult != null && apiResult.Success && apiResult.Result is not null)
                {
                    FieldTypes.AddRange(apiResult.Result);
                }
            }
            catch (JsonException ex)
			{
                // The cached field types are discarded before the request is repeated with
                // noCache: true, so the entry that failed to deserialize is not read again.
                Barrel.Current.Empty(key: "FieldTypesCache");
                SentrySdk.CaptureException(ex);
                var apiResult = await _apiServices.GetAllFieldTypesAsync(noCache: true);

                if (apiResult != null && apiResult.Success && apiResult.Result is not null)
                {
                    fieldTypes = apiResult.Result;
                }
            }

            if (fieldTypes != null)
			{
				FieldTypes.AddRange(fieldTypes);
			}

            if (parameters.ContainsKey("PlaceParameters") is true)
            {
	            var incomingParameter = parameters.GetValue<PlaceParameters>("PlaceParameters");
	            PlaceParameters = incomingParameter;

	            if (PlaceParameters.FieldType is not null)
	            {
		            // Matching by Id picks the instance held in FieldTypes; when no entry matches,
		            // SelectedFieldType becomes null.
		            SelectedFieldType = FieldTypes.FirstOrDefault(x => x.Id == PlaceParameters.FieldType.Id);
	            }
            }
        }
        catch (Exception ex)
        {
            AnalyticsService.Instance.TrackException(ex);
            await AppDialogService.ShowErrorAsync(ex.Message);
        }

        // Runs after loading whether or not an exception was caught above.
        base.Initialize(parameters);
	}

	async Task SelectItem(FieldTypeModel item)
	{
		// The selection, parameter update and navigation all run inside the block returned by
		// Execute.Block and end when navigation completes.
		using (Execute.Block(this, null))
		{
			SelectedFieldType = item;

			// Once true the flag stays true; otherwise it becomes true only when the Id changes,
			// e.g. previous Id 3 and chosen Id 5 gives true, chosen Id 3 gives false.
			PlaceParameters.ShouldRecalculatePrice = PlaceParameters.ShouldRecalculatePrice is true || PlaceParameters?.FieldType?.Id != SelectedFieldType?.Id;
			PlaceParameters.FieldType = SelectedFieldType;

			var navigationParameters = PlaceParameters.CreateNavigationParameters(PlaceParameters);
			navigationParameters.Add("IsComingFromPlaceSelection", true);

			await NavigationService.NavigateExAsync("ConvocationLevelPage", navigationParameters);
		}
	}

	public async Task<bool> CanGoBack()
	{
		// With a selection, back navigation proceeds without a prompt.
		if (SelectedFieldType is not null)
		{
			return true;
		}

		var result = await AppDialogService.ConfirmAsync("Você precisa selecionar o tipo de campo tocando no tipo desejado.\nDeseja sair sem selecionar o tipo de campo?");
		// Only an explicit Yes answer allows leaving without a field type.
		return result.Result is PopupResult.Yes;
	}
}
