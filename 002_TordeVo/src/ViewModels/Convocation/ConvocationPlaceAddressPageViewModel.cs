/*
 * Lets the user confirm or correct the address of a game venue, name it, and register it as a new
 * place through the API before moving on to the field-type page. Initialize takes PlaceParameters
 * and an inbound address from the navigation parameters, blanks placeholder values and fills the
 * address form. Save checks the name and the form, asks for confirmation, then creates the place.
 * On success it stores the new place, with the id the API returned, back into the same
 * PlaceParameters object and passes that object forward.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using FluentValidation;
using FluentValidation.Results;
using TordeVo.Common.Extensions;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Views.Common;
using Prism.Navigation;

namespace TordeVo.ViewModels.Convocation;

public partial class ConvocationPlaceAddressPageViewModel 
    : ViewModelBase
{
    private readonly IApiServices _apiServices;

    [ObservableProperty]
    private string _placeName;

    [ObservableProperty]
    private bool _isShowingDrawer;

    [ObservableProperty]
    private string _phone;

    [ObservableProperty]
    private bool _isGoalkeeper;

    /// <summary>
    /// Navigation state received in Initialize and handed on by Save, which replaces its Place and
    /// flags the price for recalculation.
    /// </summary>
    [ObservableProperty]
    private PlaceParameters _placeParameters;

    /// <summary>
    /// Incoming address; its coordinates are reused by Save, so editing the form text never moves
    /// the venue's position.
    /// </summary>
    [ObservableProperty]
    private AddressInboundModel _address;

    [ObservableProperty]
    private AddressFormView _addressForm;

    public IAsyncRelayCommand SaveCommand { get; private set; }
    public IRelayCommand<string> SelectGenderCommand { get; private set; }
    public IAsyncRelayCommand GoToNextPageCommand { get; private set; }

    public ConvocationPlaceAddressPageViewModel(INavigationService navigationService, IApiServices apiServices)
        : base(navigationService)
    {
        _apiServices = apiServices;

        // Save can run only while the base class's CanExecute is true.
        SaveCommand = new AsyncRelayCommand(Save, () => CanExecute);
        SelectGenderCommand = new RelayCommand<string>(SelectGender);
        GoToNextPageCommand = new AsyncRelayCommand(GoToNextPage); 
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        PlaceParameters = parameters.GetValueOfType<PlaceParameters>();
        // Address must be present in the parameters, because its fields are read below without a
        // null check.
        Address = parameters.GetValueOfType<AddressInboundModel>();
        AddressForm = View.GetElementOfType<AddressFormView>();

        AddressForm.HideComplement();

        var addressModel = new AddressModel()
        {
            City = GetAddressValue(Address.CityName),
            StateCode = GetAddressValue(Address.StateCode),
            StreetName = GetAddressValue(Address.StreetName),
            StreetNumber = GetAddressValue(Address.StreetNumber),
            District = GetAddressValue(Address.District),
            ZipCode = GetAddressValue(Address.ZipCode),
            Latitude = Address.Latitude,
            Longitude = Address.Longitude
        };

        // A null PlaceParameters or Place leaves PlaceName null, and OnNavigatedTo then moves
        // focus to the name entry.
        PlaceName = PlaceParameters?.Place?.Name;
        
        AddressForm.SetAddress(addressModel, false);
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        // Focus moves to the name entry only when no name was filled in beforehand.
        if (!PlaceName.HasValue())
        {
            View.SetFocusOnEntry(() => PlaceName);
        }
    }

    private string GetAddressValue(string value)
    {
        // These are exact, case-sensitive matches, so "Unnamed Road" becomes "" and the user sees
        // an empty street field. Any other value, null included, is returned unchanged.
        string[] invalidValues = { "NOT_FOUND", ".", "Unnamed Road" };
        if (Array.IndexOf(invalidValues, value) != -1)
        {
            return "";
        }

        return value;
    }

    private async Task Save()
    {

        // The block is disposed on every return path below, including validation failure, a
        // declined confirmation and an API error.
        using (Execute.Block(this))
        {
            // Errors build up here, with the name error first and the form's errors appended after
            // it, so one dialog can show all of them.
            string validationMessage = "";

            if (PlaceName.IsNullOrEmpty())
            {
                validationMessage = "• Informe o nome do local\n";
            }

            ValidationResult validationResult = await AddressForm.Validate<RegisterAddressPageViewModelValidator, AddressFormView>(false, ""); 
            if (!validationResult.IsValid)
            {
                validationMessage += validationResult.GetErrors();
            }

            // Any error stops the save before the confirmation and the API call.
            if (validationMessage.HasValue())
            {
                await AppDialogService
                    .ShowErrorAsync(validationMessage);

                return;
            }

            RegisterAddress address = AddressForm.GetAddress();

            var addressModel = address.ToApiInboundModel();
            addressModel.Latitude = Address.Latitude;
            addressModel.Longitude = Address.Longitude;

            var confirmMessage = "Certifique-se de que o endereço do local do jogo esteja correto. Confirma o endereço abaixo?";
            // Only an explicit No cancels, so any other popup result goes on to create the place.
            var dialogResult = await AppDialogService.ConfirmAsync($"{confirmMessage}\n\n<b>Nome: {PlaceName}\n{addressModel.AddressText}</b>", "Atenção!");

            if (dialogResult.Result == PopupResult.No)
            {
                return;
            }

            // The event is tracked before the API call, so it is recorded even when creation
            // fails.
            AnalyticsService.Instance.TrackEvent("Local", "Manual", PlaceName);

            var local = new LocalInboundModel()
            {
                Address = addressModel,
                Name = PlaceName,
            };

            ApiResultNew<int> response = await _apiServices.CreateLocalAsync(local);

            // A null response or one with Success false falls through to the error dialog, which
            // shows response?.Message.
            if (response != null && response.Success)
            {

                // The place model is rebuilt from the address that was sent, plus the id in
                // response.Result.
                var localModel = new LocalModel
                {
                    Address = new AddressModel
                    {
                        City = addressModel.CityName,
                        District = addressModel.District,
                        Latitude = Address.Latitude,
                        Longitude = Address.Longitude,
                        StateCode = addressModel.StateCode,
                        StreetName = addressModel.StreetName,
                        StreetNumber = addressModel.StreetNumber,
                        ZipCode = addressModel.ZipCode
                    },
                    Id = response.Result,
                    Name = local.Name
                };

                PlaceParameters.Place = new PlaceResult(localModel);
                PlaceParameters.ShouldRecalculatePrice = true;

                await NavigationService.NavigateExAsync("ConvocationFieldTypePage", PlaceParameters.CreateNavigationParameters(PlaceParameters));
                return;
            }

            await AppDialogService.ShowErrorAsync(response?.Message);


        }
    }

    /// <summary>
    /// The gender argument is ignored and the command only closes the drawer.
    /// </summary>
    private void SelectGender(string gender)
    {
        IsShowingDrawer = false;
    }

    /// <summary>
    /// Finishes at once without navigating anywhere.
    /// </summary>
    private Task GoToNextPage()
    {
        return Task.CompletedTask;
    }
}
