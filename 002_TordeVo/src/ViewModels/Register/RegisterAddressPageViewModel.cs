/*
 * Handles the address step of registration. Once the form validates, it geocodes the street, city
 * and state code to fill in latitude and longitude. It then stores the address on the
 * RegisterModel received from the previous page and navigates to the credentials page, passing
 * that same model along. Initialize must run before OnNavigatedTo, because it looks up the form
 * view that OnNavigatedTo uses.
 */
using CommunityToolkit.Mvvm.Input;
using TordeVo.Extensions;
using TordeVo.Services;
using TordeVo.Services.Interfaces;
using TordeVo.Views.Common;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Devices.Sensors;
using Prism.Navigation;
using System;
using System.Linq;
using System.Windows.Input;

namespace TordeVo.ViewModels.Register
{
    public class RegisterAddressPageViewModel : ViewModelBase
    {
        private readonly ILoadingService _loadingService;
        private readonly ILocalizationResourceManager _loc;

        private ICommand goToNextPageCommand;
        /// <summary>
        /// Created on first access and then reused, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand GoToNextPageCommand => goToNextPageCommand ??= new RelayCommand(GoToNextPage);

        private RegisterModel _registerModel;
        private AddressFormView _addressForm;

        public RegisterAddressPageViewModel(INavigationService navigationService,
            ILoadingService loadingService,
            ILocalizationResourceManager loc)
            : base(navigationService)
        {
            _loadingService = loadingService;
            _loc = loc;
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // The model built up by earlier registration steps; this page fills in only its
            // Address and forwards the same object.
            _registerModel = parameters.GetValueOfType<RegisterModel>();
            _addressForm = View.GetElementOfType<AddressFormView>();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            _addressForm.SetFocusOnCep();
        }


        private async void GoToNextPage()
        {
            // On invalid input the method stops here, leaving the user on this page with nothing
            // geocoded or navigated.
            var isValid = await _addressForm.IsValid<RegisterAddressPageViewModelValidator, AddressFormView>();
            if (!isValid)
                return;

            var address = _addressForm.GetAddress();

            // The disposable from ShowAsync keeps the loading indicator visible until the using
            // block ends, which covers both geocoding and any error dialog.
            using (await _loadingService.ShowAsync("Buscando coordenadas..."))
            {
                try
                {
                    var locations = await Geocoding.GetLocationsAsync($"{address.Street} {address.City} {address.StateCode}");
                    // If geocoding finds nothing, latitude and longitude stay as GetAddress
                    // returned them.
                    if (locations != null && locations.Any())
                    {
                        var location = locations.FirstOrDefault();
                        address.Latitude = location.Latitude;
                        address.Longitude = location.Longitude;
                    }
                }
                catch (Exception ex)
                {
                    // A geocoding failure is tracked and shown but not rethrown, so the address is
                    // still saved and navigation still proceeds.
                    AnalyticsService.Instance.TrackException(ex);
                    await AppDialogService.ShowErrorAsync(ex.Message);
                }
            }

            _registerModel.Address = address;
            await NavigationService.NavigateExAsync("RegisterCredentialsPage",
                ("RegisteModel", _registerModel));
        }
    }
}
