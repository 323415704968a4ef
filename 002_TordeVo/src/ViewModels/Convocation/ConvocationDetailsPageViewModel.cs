/*
 * Shows a convocation's details, received through navigation, and lets the user edit its
 * observations before going on to checkout. Initialize reads the ConvocationDetailModel from the
 * parameters and copies its goalkeepers, place, level, price, date, time and duration into
 * bindable properties. When a non-random goalkeeper is chosen, it also works out an acceptance
 * deadline. The observations text is kept both in the Observations property and in the shared
 * model: OnNavigatedTo loads it into the property on a fresh visit, while OnNavigatedFrom and the
 * confirm command write the trimmed text back, so the model sent to checkout carries it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.Common.Extensions;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection;
using TordeVo.StaticData;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls;
using Prism.Navigation;

namespace TordeVo.ViewModels.Convocation
{
    public partial class ConvocationDetailsPageViewModel : ViewModelBase
    {
        #region Private Fields

        private readonly ILocalizationResourceManager _loc;

        #endregion

        #region Bindable Properties

        [ObservableProperty] private AppObservableCollection<GoalkeeperModel> _goalkeepers;

        [ObservableProperty] private string _placeName;

        [ObservableProperty] private string _placeAddress;

        [ObservableProperty] private string _fieldTypeName;

        [ObservableProperty] private ConvocationLevelItem _level;

        [ObservableProperty] private string _date;

        [ObservableProperty] private string _time;

        [ObservableProperty] private string _duration;

        [ObservableProperty] private decimal _priceTotal;

        [ObservableProperty] private string _observations;

        [ObservableProperty] private bool _hasSpecificGoalkeeper;

        /// <summary>
        /// Set only when the computed deadline is not already past; otherwise it keeps its earlier
        /// value.
        /// </summary>
        [ObservableProperty] private string _specificGoalkeeperAcceptLimitDateTime;

        /// <summary>
        /// Shared model passed in by navigation and passed on to the checkout page; edits to
        /// Observations are written back into it.
        /// </summary>
        [ObservableProperty] private ConvocationDetailModel _convocationDetails;

        #endregion

        #region Commands

        public IAsyncRelayCommand ConfirmConvocationDetailsCommand { get; private set; }

        #endregion

        #region Constructor

        public ConvocationDetailsPageViewModel(INavigationService navigationService, ILocalizationResourceManager loc)
            : base(navigationService)
        {
            _loc = loc;

            Goalkeepers = new AppObservableCollection<GoalkeeperModel>();

            // The command can run only while the base class's CanExecute is true.
            ConfirmConvocationDetailsCommand =
                new AsyncRelayCommand(ConfirmConvocationDetails, () => CanExecute);
        }

        #endregion

        #region Overrides

        public override void Initialize(INavigationParameters parameters)
        {
            // Without this key nothing is filled in, and the later handlers still read
            // ConvocationDetails.
            if (parameters.ContainsKey(nameof(ConvocationDetails)))
            {
                var dados = parameters.GetValue<ConvocationDetailModel>(nameof(ConvocationDetails));
                ConvocationDetails = dados;

                Goalkeepers.AddRange(ConvocationDetails.Goalkeepers);

                var convocationDetails = ConvocationDetails;
                PlaceName = convocationDetails.PlaceDetails.Place.Name;
                PlaceAddress = convocationDetails.PlaceDetails.Place.Address;
                FieldTypeName = convocationDetails.PlaceDetails.FieldType.Name;
                // The level is looked up from the place's level value through
                // ConvocationLevelList.
                Level = ConvocationLevelList.GetLevel(convocationDetails.PlaceDetails.Level, true);
                PriceTotal = convocationDetails.PriceTotal;
                Observations = convocationDetails.Observations;

                var convocationSelectedDate = convocationDetails.DateDetails.SelectedDateTime!.Value.Date;
                string dateQualifier = convocationSelectedDate.ToString("dd/MM");
                // The label is the localized word for today or tomorrow, or else the weekday name.
                // A hyphenated weekday name keeps only its part before the first hyphen, and the
                // result is shown as e.g. "05/03 (today)".
                string dayQualifier = "";
                if (DateTime.Today == convocationSelectedDate)
                {
                    dayQualifier = _loc["TodayWord"];
                }
                else 
                {
                    dayQualifier = DateTime.Today.AddDays(1) == convocationSelectedDate
                                ? _loc["TomorrowWord"]
                                : convocationSelectedDate.ToString("dddd").Split('-')[0];
                }
                Date = dateQualifier + " (" + dayQualifier + ")";

                Time = convocationDetails.DateDetails.SelectedDateTime!.GetValueOrDefault().ToString("HH:mm");

                Duration = convocationDetails.DateDetails.SelectedDuration.DurationText;

                // A specific goalkeeper means at least one goalkeeper that is not random.
                if (Goalkeepers.Any(x => x.IsRandom == false))
                {
                    HasSpecificGoalkeeper = true;

                    //calculando a informação dos 25% do tempo para o goleiro aceitar a convocação
                    var convocationDate = ConvocationDetails.DateDetails.SelectedDateTime!.Value;
                    var today = DateTime.Now;
                    var diffDates = convocationDate - today;
                    var diffDatesSeconds = diffDates.TotalSeconds;

                    // The deadline falls a quarter of the way from now to the convocation. For
                    // example, 40 hours away is 144000 seconds, a quarter is 36000 seconds, so the
                    // deadline is now plus 10 hours.
                    var hours25PercentFromNow = diffDatesSeconds / 4;
                    var acceptLimitHour = today.AddSeconds(hours25PercentFromNow);

                    // se não tiver tempo para completar, não mostra a informação na tela
                    var diffBetweenNow = acceptLimitHour - DateTime.Now;
                    // A convocation already in the past gives a negative difference, so the
                    // deadline is before now and is not shown.
                    if (diffBetweenNow.TotalSeconds >= 0)
                    {
                        SpecificGoalkeeperAcceptLimitDateTime = acceptLimitHour.ToString("dd/MM HH:mm");
                    }
                }
                else
                {
                    HasSpecificGoalkeeper = false;
                }
            }

            base.Initialize(parameters);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Saves the edited text into the model when leaving, so it survives going forward and
            // coming back.
            ConvocationDetails.Observations = Observations?.Trim();

            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            var navigationMode = parameters.GetNavigationMode();
            // Only a new navigation reloads Observations from the model; coming back keeps what
            // was typed.
            if (navigationMode == NavigationMode.New)
            {
                Observations = ConvocationDetails.Observations;
                if (Observations.IsNullOrEmpty())
                {
                    // Puts focus in the observations editor when there is no text yet.
                    View.SetFocusOnElement<AppEditor>(() => Observations, Editor.TextProperty);
                }
            }

            base.OnNavigatedTo(parameters);
        }

        #endregion

        #region Bindable Commands Methods

        private async Task ConfirmConvocationDetails()
        {
            using (Execute.Block(this))
            {
                // Trims before storing, so the model and the screen hold the same text.
                Observations = Observations?.Trim();
                ConvocationDetails.Observations = Observations;

                AnalyticsService.Instance.TrackEvent("Conversão", "Convocação", "ConvocationDetailsConfirm");

                // Passes the same model on under the "ConvocationDetails" key, the key this page
                // reads in Initialize.
                await NavigationService.NavigateExAsync("ConvocationCheckoutPage"
                    , ($"{nameof(ConvocationDetails)}", ConvocationDetails));
            }
        }

        #endregion
    }
}
