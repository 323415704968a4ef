/*
 * Drives a screen for rating the contracting party of a convocation passed in on navigation.
 * Setting the Personality or Local score recomputes Rate and whether blocking is allowed.
 * Confirming validates both scores, asks the user to confirm, and sends the rating. It then calls
 * the blacklist endpoint if blocking was chosen and may open support or request a review. Finally
 * it navigates back with a Refresh flag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DryIoc;
using FluentValidation;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Models;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using TordeVo.AppConfig;
using LocalizationResourceManager.Maui;
using Prism.Navigation;

namespace TordeVo.ViewModels.Convocation
{
    public partial class ConvocationContratanteRatePageViewModel : ViewModelBase
    {
        private readonly IApiServices _apiServices;
        private readonly ISupportService _supportService;
        private readonly IReviewService _reviewService;

        /// <summary>
        /// Set in Initialize; ConfirmRate reads its Id and Contratante, so Initialize must run
        /// before the command.
        /// </summary>
        [ObservableProperty] GoalkeeperConvocationCard _convocation;

        [ObservableProperty] string _contratanteName;
        [ObservableProperty] string _contratanteImageUrl;

        /// <summary>
        /// Holds the int value of BoolRadioButtonListValuesEnum; Yes changes the confirm suffix and
        /// adds the blacklist call, and CalcRate forces it back to No once Personality reaches 5.
        /// </summary>
        [ObservableProperty] int _shouldBlockContratanteValue;
        [ObservableProperty] string _comments;

        [ObservableProperty] private bool _canAddToBlackList;
        [ObservableProperty] private bool _canDenounce;

        [ObservableProperty] int _rate;
        [ObservableProperty] ILocalizationResourceManager _localizationResource;

        private int _personality;
        public int Personality
        {
            get => _personality;
            // CalcRate runs on every assignment, even when SetProperty finds the value unchanged.
            set { SetProperty(ref _personality, value); CalcRate(); }
        }

        private int _local;
        public int Local
        {
            get => _local;
            // Triggers the same recalculation as Personality, although CalcRate reads only
            // Personality.
            set { SetProperty(ref _local, value); CalcRate(); }
        }

        private int _wantsToDenounceContratanteValue;
        public int WantsToDenounceContratanteValue
        {
            get => _wantsToDenounceContratanteValue;
            set
            {
                SetProperty(ref _wantsToDenounceContratanteValue, value);
                // The snackbar appears on every assignment of Yes, including a repeated one;
                // assigning No shows nothing.
                if (_wantsToDenounceContratanteValue == (int)Enums.BoolRadioButtonListValuesEnum.Yes)
                    AppDialogService.ShowSnackBar(LocalizationResource["RedirectToReportAfterRatingInfoText"]);
            }
        }

        public IAsyncRelayCommand ConfirmRateCommand { get; private set; }

        public ConvocationContratanteRatePageViewModel(INavigationService navigationService,
            IApiServices apiServices,
            ISupportService supportService,
            IReviewService reviewService)
            : base(navigationService)
        {
            _apiServices = apiServices;
            _supportService = supportService;
            _reviewService = reviewService;

            // Resolved from the shared container; the validator below resolves the same service
            // the same way.
            LocalizationResource = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();

            Comments = "";

            ConfirmRateCommand = new AsyncRelayCommand(ConfirmRate);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            Convocation = parameters.GetValueOfType<GoalkeeperConvocationCard>();

            ContratanteName = Convocation.Contratante.Name;
            ContratanteImageUrl = Convocation.Contratante.ImageUrl;

            // Both answers start as No each time Initialize runs, so the denounce setter shows no
            // snackbar here.
            ShouldBlockContratanteValue = (int)Enums.BoolRadioButtonListValuesEnum.No;
            WantsToDenounceContratanteValue = (int)Enums.BoolRadioButtonListValuesEnum.No;

            CanDenounce = true;

            base.Initialize(parameters);
        }

        private async Task ConfirmRate()
        {
            // Uses ConvocationContratanteRateValidator and stops before any dialog if either score
            // is not above zero.
            if (!await this.IsValid<ConvocationContratanteRateValidator, ConvocationContratanteRatePageViewModel>(true)) return;

            var suffix = LocalizationResource["FinalRateConfirmSuffixDefault"];
            if (ShouldBlockContratanteValue == (int)Enums.BoolRadioButtonListValuesEnum.Yes)
                suffix = LocalizationResource["FinalRateConfirmSuffixAndBlockContractor"];

            // The score is colored red only when negative, so a Rate of 3 shows as a green "3".
            var confirmDialogResult = await AppDialogService.ConfirmAsync(
                string.Format(LocalizationResource["FinalRateContractorConfirmMessageFormat"],
                    ContratanteName.ToHtmlGreen(),
                    Rate < 0 ? Rate.ToString().ToHtmlRed() : Rate.ToString().ToHtmlGreen(),
                    suffix),
                LocalizationResource["ConfirmEvaluationDialogTitle"]);

            // Any answer other than Yes leaves without calling the API.
            if (confirmDialogResult.Result != PopupResult.Yes) return;

            var rateModel = new ConvocationRateByGoalkeeperInboundModel
            {
                ContractorRateValue = Personality,
                ConvocationId = Convocation.Id,
                LocalRateValue = Local
            };

            string apiError = null;
            bool addedToBlacklist = false;

            // Only the API calls run inside this scope; dialogs and navigation happen after it is
            // disposed.
            using (Execute.Block(this, null))
            {
                var result = await _apiServices.RateByGoalkeeperAsync(rateModel, ShouldBlockContratanteValue);
                if (!result.Success)
                {
                    apiError = result.Message;
                }
                else if (ShouldBlockContratanteValue == (int)Enums.BoolRadioButtonListValuesEnum.Yes)
                {
                    // Reached only after the rating succeeds; a failed blacklist call shows
                    // nothing and the remaining steps still run.
                    var blacklistResult = await _apiServices.AddContractorToBlacklistAsync(Convocation.Contratante.Id);
                    addedToBlacklist = blacklistResult.Success;
                }
            }

            // A rating failure shows its message and skips blacklist feedback, support, review and
            // navigation.
            if (apiError != null)
            {
                await AppDialogService.ShowSnackBarError(apiError, false);
                return;
            }

            if (addedToBlacklist)
                await AppDialogService.ShowSuccessAsync(string.Format(LocalizationResource["BlockContractorSuccessFormat"], ContratanteName));

            if (WantsToDenounceContratanteValue == (int)Enums.BoolRadioButtonListValuesEnum.Yes)
                await _supportService.OpenWhatsappSupportAsync(false);

            // Rate equals Personality, so a review is requested when Personality is 4 or more.
            if (Rate >= 4)
                await _reviewService.RequestReviewAsync();

            // The ("Refresh", true) pair is passed back with the navigation.
            await NavigationService.GoBackExAsync(nameof(ConvocationContratanteRatePageViewModel), ("Refresh", true));
        }

        public void CalcRate()
        {
            // With Personality 3, blocking stays available; with 5, it is disabled and the block
            // answer resets to No.
            CanAddToBlackList = Personality < 5;

            if (!CanAddToBlackList)
                ShouldBlockContratanteValue = (int)Enums.BoolRadioButtonListValuesEnum.No;

            CanDenounce = true;

            Rate = Personality;
            // The generated setter raises change only when the value differs; this call raises it
            // even when Rate is unchanged.
            OnPropertyChanged(nameof(Rate));
        }
    }

    public class ConvocationContratanteRateValidator : AbstractValidator<ConvocationContratanteRatePageViewModel>
    {
        public ConvocationContratanteRateValidator()
        {
            var appResource = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();

            // Zero, the default of an untouched int score, fails this rule, so both scores must be
            // chosen before confirming.
            RuleFor(x => x.Personality).GreaterThan(0)
                .WithMessage(appResource["ValidationContractorScoreRequiredMessage"]);

            RuleFor(x => x.Local).GreaterThan(0)
                .WithMessage(appResource["ValidationLocationScoreRequiredMessage"]);
        }
    }
}
