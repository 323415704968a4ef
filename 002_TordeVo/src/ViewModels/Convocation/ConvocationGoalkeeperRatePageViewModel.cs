/*
 * Backs the page where a goalkeeper is rated after a convocation. Each yes/no answer is an int (-1
 * unanswered, 0 no, 1 yes) that is mirrored into a bool flag, and every change calls CalcRate.
 * CalcRate recomputes Rate and decides whether blocking and denouncing are offered. ConfirmRate
 * runs the validator at the bottom, asks for confirmation, posts the rating, may blacklist the
 * goalkeeper, logs analytics, then opens support or a review request and navigates back.
 * Goalkeeper is set only by Initialize, and ConfirmRate dereferences it, so Initialize must run
 * first.
 */
using System.Linq.Expressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DryIoc;
using FluentValidation;
using TordeVo.AppConfig;
using TordeVo.Extensions;
using TordeVo.Models;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using Sentry;

#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.

namespace TordeVo.ViewModels.Convocation;

public partial class ConvocationGoalkeeperRatePageViewModel : ViewModelBase
{
    private readonly IApiServices _apiServices;
    private readonly ISupportService _supportService;
    private readonly IReviewService _reviewService;

    [ObservableProperty] private ContratanteConvocationCardGoalkeeper _goalkeeper;
    [ObservableProperty] private string? _goalkeeperName;
    [ObservableProperty] private string? _goalkeeperImageUrl;
    
    private int _hasShowedUpValue;
    /// <summary>
    /// Answering "no" (0) clears every later answer. Each of those setters calls CalcRate, so Rate
    /// settles at -40 with blocking offered.
    /// </summary>
    public int HasShowedUpValue
    {
        get => _hasShowedUpValue;
        set
        {
            SetProperty(ref _hasShowedUpValue, value);
            // Both -1 and 1 count as attended, so an unanswered page does not carry the -40
            // penalty.
            HasShowedUp = value != 0;
            OnPropertyChanged(nameof(HasShowedUp));
            if (value == 0)
            {
                WasUsingOfficialShirtValue = 0;
                WasOnTimeValue = 0;
                WasOnTime = false;
                WasUsingOfficialShirt = false;
                Skill = 0;
                Personality = 0;
                ShouldBlockGoalkeeperValue = 0;
                WantsToDenounceGoalkeeperValue = 0;
                OnPropertyChanged(nameof(Skill));
                OnPropertyChanged(nameof(Personality));
            }
            else
            {
                CalcRate();
            }
        }
    }

    /// <summary>
    /// Reset to -1 by CalcRate whenever blocking stops being allowed, so a stale "block" choice
    /// cannot be submitted.
    /// </summary>
    [ObservableProperty] private int _shouldBlockGoalkeeperValue;
    [ObservableProperty] private string? _comments;
    [ObservableProperty] private bool _canAddToBlackList;
    [ObservableProperty] private bool _canDenounce;
    [ObservableProperty] private int _rate;
    [ObservableProperty] private bool _hasShowedUp;
    private int _wasOnTimeValue;
    public int WasOnTimeValue
    {
        get => _wasOnTimeValue;
        set
        {
            SetProperty(ref _wasOnTimeValue, value);
            // Only 1 makes this true; -1 and 0 both leave WasOnTime false and earn no points.
            WasOnTime = value == 1;;
            OnPropertyChanged(nameof(WasOnTime));
            CalcRate();
        }
    }
    [ObservableProperty] private bool _wasOnTime;

    private int _wasUsingOfficialShirtValue;
    public int WasUsingOfficialShirtValue
    {
        get => _wasUsingOfficialShirtValue;
        set
        {
            SetProperty(ref _wasUsingOfficialShirtValue, value);
            WasUsingOfficialShirt = value == 1;
            OnPropertyChanged(nameof(WasUsingOfficialShirt));
            CalcRate();
        }
    }
    [ObservableProperty] private bool _wasUsingOfficialShirt;
    [ObservableProperty] private ILocalizationResourceManager _localizationResource;

    private int _personality;
    /// <summary>
    /// Added to the rate as is, while Skill counts double; the validator requires both to be above
    /// 0 unless the goalkeeper did not attend.
    /// </summary>
    public int Personality
    {
        get => _personality;
        set
        {
            SetProperty(ref _personality, value);
            CalcRate();
        }
    }

    private int _skill;
    public int Skill
    {
        get => _skill;
        set
        {
            SetProperty(ref _skill, value);
            CalcRate();
        }
    }

    private int _wantsToDenounceGoalkeeperValue;
    /// <summary>
    /// Choosing 1 only warns the user here; the support redirect itself happens in ConfirmRate
    /// after a successful rating.
    /// </summary>
    public int WantsToDenounceGoalkeeperValue
    {
        get => _wantsToDenounceGoalkeeperValue;
        set
        {
            SetProperty(ref _wantsToDenounceGoalkeeperValue, value);
            if (_wantsToDenounceGoalkeeperValue == 1)
            {
                AppDialogService.ShowSnackBar(LocalizationResource["RedirectToReportAfterRatingInfoText"]);
            }
        }
    }

    public IAsyncRelayCommand ConfirmRateCommand { get; private set; }

    public ConvocationGoalkeeperRatePageViewModel(INavigationService navigationService,
        IApiServices apiServices, ISupportService supportService, IReviewService reviewService) : base(navigationService)
    {
        _apiServices = apiServices;
        _supportService = supportService;
        _reviewService = reviewService;
        // Resolved from the app-wide container, the same way the validator gets its messages.
        LocalizationResource = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();
        Comments = "";
        ConfirmRateCommand = new AsyncRelayCommand(ConfirmRate);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        if (parameters.ContainsKey("Goalkeeper"))
        {
            Goalkeeper = parameters.GetValue<ContratanteConvocationCardGoalkeeper>("Goalkeeper");
            GoalkeeperName = Goalkeeper!.Name;
            GoalkeeperImageUrl = Goalkeeper!.ImageUrl;
            // Answers start at -1 so the validator rejects them until the user picks one. Setting
            // HasShowedUpValue first also runs CalcRate with HasShowedUp true.
            HasShowedUpValue = -1;
            WasOnTimeValue = -1;
            WasUsingOfficialShirtValue = -1;
            ShouldBlockGoalkeeperValue = -1;
            // 0 rather than 1, so the snackbar in that setter is not shown on load.
            WantsToDenounceGoalkeeperValue = 0;
        }
        
        base.Initialize(parameters);
    }

    private async Task ConfirmRate()
    {
        var isValid = await this.IsValid<ConvocationGoalkeeperRateValidator, ConvocationGoalkeeperRatePageViewModel>();
        if (!isValid)
        {
            return;
        }
        
        var ruleOkSuffix = LocalizationResource["FinalRateConfirmSuffixDefault"];
        // The confirmation text gets a different ending when the user chose to block.
        if (ShouldBlockGoalkeeperValue == 1) ruleOkSuffix = LocalizationResource["FinalRateConfirmSuffixAndBlock"];
        // Negative rates are shown in red and all others in green.
        var dlgConfirmResult = await AppDialogService.ConfirmAsync(string.Format( LocalizationResource["FinalRateConfirmMessageFormat"], 
                GoalkeeperName!.ToHtmlGreen(), Rate < 0 ? Rate.ToString().ToHtmlRed() : Rate.ToString().ToHtmlGreen(), ruleOkSuffix), 
            LocalizationResource["ConfirmEvaluationDialogTitle"]);

        // Any result other than 0 is treated as cancel and nothing is sent.
        if (dlgConfirmResult.Result != 0)
        {
            return;
        }

        // Comments was set to "" in the constructor, so Trim has a string to work on.
        // TechniqueTotal doubles Skill, matching CalcRate.
        var rateModel = new ConvocationRateInboundModel
        {
            Comments = Comments!.Trim(),
            GoalkeeperId = Goalkeeper!.Id,
            HasAttended = HasShowedUp,
            OnTime = WasOnTime,
            UsingShirt = WasUsingOfficialShirt,
            PersonalityTotal = Personality,
            TechniqueTotal = Skill*2,
            ConvocationId = Goalkeeper.ConvocationId
        };

        string? apiError = null;
        bool apiOk = false;
        bool addedToBlacklist = false;

        // Only the API calls run inside the block scope; dialogs and navigation come after it is
        // disposed.
        using (Execute.Block(this))
        {
            var apiResult = await _apiServices.RateAsync(rateModel, ShouldBlockGoalkeeperValue);

            if (!apiResult.Success)
            {
                apiError = apiResult.Message;
            }
            else
            {
                apiOk = true;
            
                // Blacklisting is attempted only after the rating succeeded. If it fails, only the
                // success dialog is skipped; the rating stands.
                if (ShouldBlockGoalkeeperValue == 1)
                {
                    var blockResult = await _apiServices.AddGoalkeeperToBlacklistAsync(Goalkeeper!.Id);
                    addedToBlacklist = blockResult.Success;
                }
            }
        }

        if (!apiOk)
        {
            // When the call fails without a message, the method returns without telling the user.
            if (apiError != null)
            {
                await AppDialogService.ShowAlertAsync(apiError, "");
            }

            return;
        }

        // A no-show logs only the attendance flag, since the other answers were cleared.
        if (HasShowedUp)
        {
            AnalyticsService.Firebase?.LogAction("contratante_avaliou", [
                new("goleiro_nota", Rate),
                new("avaliacao_goleiro_usando_camisa", WasUsingOfficialShirt),
                new("avaliacao_goleiro_pontual", WasOnTime),
                new("avaliacao_goleiro_presenca", true),
                ]
            );
        }
        else
        {
            AnalyticsService.Firebase?.LogAction("contratante_avaliou", [
                new("avaliacao_goleiro_presenca", false)
            ]);
        }
        
        if (addedToBlacklist)
            await AppDialogService.ShowSuccessAsync(string.Format(LocalizationResource["BlockGoalkeeperSuccessFormat"], GoalkeeperName), "");
        
        // Support opens after the rating is saved and before navigation.
        if (WantsToDenounceGoalkeeperValue == 1)
        {
            await _supportService.OpenWhatsappSupportAsync(false);
        }

        // A store review is requested at 15 or above. The back navigation flags AskForReview only
        // for a rate of exactly 30.
        if (Rate >= 15)
        {
            await _reviewService.RequestReviewAsync();
        }
        await NavigationService.GoBackExAsync(nameof(ConvocationGoalkeeperRatePageViewModel), [
           new ("Refresh", true),
           new ("AskForReview", Rate == 30)
           ]);
    }

    /// <summary>
    /// Example: attended, on time, shirt, Personality 4, Skill 3 gives 5 + 10 + 4 + 6 = 25. A
    /// no-show after the reset gives -40.
    /// </summary>
    public void CalcRate()
    {
        var rate = 0;
        if (!HasShowedUp)       rate -= 40;
        if (WasOnTime)          rate += 5;
        if (WasUsingOfficialShirt) rate += 10;
        rate += Personality;
        rate += Skill * 2;
        // Blocking is offered for a negative rate, or once both scores are given and either is 2
        // or less. Example: Personality 2 and Skill 5 allow it; Personality 3 and Skill 3 do not.
        CanAddToBlackList = rate < 0 || (Personality > 0 && Skill > 0 && (Personality <= 2 || Skill <= 2));

        if (!CanAddToBlackList)
            ShouldBlockGoalkeeperValue = -1;
        
        // Denouncing needs attendance plus either an explicit "not on time" (WasOnTimeValue 0,
        // since -1 fails the >= 0 test) or a given score of 3 or less. Example: Personality 3 and
        // Skill 4 allow it.
        CanDenounce = HasShowedUp && ((WasOnTimeValue >= 0 && !WasOnTime) || (Personality > 0 && Skill > 0 && (Personality <= 3 || Skill <= 3)));
        
        Rate = rate;
        OnPropertyChanged(nameof(Rate));
    }
}
    
/// <summary>
/// Checks that every question is answered before ConfirmRate sends anything.
/// </summary>
public class ConvocationGoalkeeperRateValidator : AbstractValidator<ConvocationGoalkeeperRatePageViewModel>
{
    public ConvocationGoalkeeperRateValidator()
    {
        var locRes = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager >();
        
        // Each rule is skipped when HasShowedUpValue is 0, so a "no" answer passes with everything
        // else cleared. Otherwise -1 fails with its localized message.
        RuleFor(x => x.HasShowedUpValue).GreaterThan(-1).WithMessage(locRes["ValidationAttendedRequiredMessage"])
            .Unless(x => x.HasShowedUpValue == 0);
        
        RuleFor(x => x.WasOnTimeValue).GreaterThan(-1).WithMessage(locRes["ValidationOnTimeRequiredMessage"])
            .Unless(x => x.HasShowedUpValue == 0);
        
        RuleFor(x => x.WasUsingOfficialShirtValue).GreaterThan(-1).WithMessage(locRes["ValidationOfficialShirtRequiredMessage"])
            .Unless(x => x.HasShowedUpValue == 0);
        
        // Personality and Skill must be above 0, because 0 means no score was chosen.
        RuleFor(x => x.Personality).GreaterThan(0).WithMessage(locRes["ValidationPersonalityScoreRequiredMessage"])
            .Unless(x => x.HasShowedUpValue == 0);
        
        RuleFor(x => x.Skill).GreaterThan(0).WithMessage(locRes["ValidationTechniqueScoreRequiredMessage"])
            .Unless(x => x.HasShowedUpValue == 0);
    }
}
