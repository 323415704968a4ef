/*
 * Builds a goalkeeper's card for one match call from the shared convocation, using the goalkeeper
 * entry whose Id equals PrisaviaSettings.UserId. The constructor runs the exclusive-time counter
 * first, then maps the convocation and goalkeeper statuses onto the card's Status. Later calls to
 * CheckStatus move Accepted to MatchTime to WaitingRate, and end the exclusive window. Every
 * status change goes through ChangeStatus, which raises the Status notification by hand and swaps
 * the description only for the canceled and filled-by-other states.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DryIoc;
using TordeVo.AppConfig;
using TordeVo.Models.Enums.ApiEnums;
using System;
using System.Linq;
using TordeVo.Models.GeneralApiModels;
using LocalizationResourceManager.Maui;
namespace TordeVo.Models;

/// <summary>
/// A goalkeeper's view of one match call, built from the shared convocation model for the user in
/// PrisaviaSettings.UserId. Status is derived once in the constructor and then advanced by CheckStatus
/// and the exclusive-time counter.
/// </summary>
public class GoalkeeperConvocationCard : ConvocationCard
{
    /// <summary>
    /// May be null when the user is not among the convocation's goalkeepers; Rate and InviteId read
    /// through it without a null check.
    /// </summary>
    readonly ConvocationGoalkeeperModel _goalkeeperModel;
    string? _statusDescription;
    bool _canShowContratante;
    public bool IsSpecific { get; set; }
    public bool IsRandom => !IsSpecific;
    public GoalkeeperConvocationCardContratante? Contratante { get; set; }
    public GoalkeeperConvocationCardStatus Status { get; set; }

    public decimal Comission { get; set; }
    public decimal Cashback { get; set; }

    public bool ReceivedComission => HasComission && Rate?.HasAttended == true;

    /// <summary>
    /// Example: a finished convocation where HasAttended is false gives false; the same call while
    /// still open gives true if a commission exists and the card is neither Canceled nor Rejected.
    /// </summary>
    public bool ReceivedOrCanReceiveComission => !new[] { GoalkeeperConvocationCardStatus.Canceled, GoalkeeperConvocationCardStatus.Rejected }.Contains(Status) && HasComission && (Rate?.HasAttended != true && !IsConvocationFinished || Rate?.HasAttended == true);

    public bool HasComission { get; set; }
    public bool HasCashback { get; set; }
    public bool IsConvocationFinished { get; set; }

    public string? StatusDescription
    {
        get => _statusDescription;
        set => SetProperty(ref _statusDescription, value);
    }

    public bool CanShowContratante
    {
        get => _canShowContratante;
        set => SetProperty(ref _canShowContratante, value);
    }

    public ConvocationRateModel? Rate => _goalkeeperModel.Rate;

    public int? InviteId => _goalkeeperModel.InviteId;

    public GoalkeeperConvocationCard(ConvocationModel convocationModel, bool forHistory = false) : base(convocationModel)
    {
        // Goalkeepers being null, or holding no entry for this user, leaves the field null.
        _goalkeeperModel = Model.Goalkeepers?.FirstOrDefault(x => x.Id == PrisaviaSettings.UserId);

        // History cards get an empty contractor name; the other contractor fields are always
        // copied.
        Contratante = new()
        {
            Id = Model.ResponsibleId,
            Name = forHistory ? "" : Model.ResponsibleName,
            PhoneNumber = Model.ResponsiblePhone,
            ImageUrl = Model.ResponsibleImagemUrl,
        };

        // A missing goalkeeper entry or a null IsRandom both count as specific.
        IsSpecific = _goalkeeperModel?.IsRandom != true;

        if (_goalkeeperModel?.ComissionExpected is { } comission)
            Comission = (decimal)comission;

        if (_goalkeeperModel?.CashbackExpected is { } cashback)
            Cashback = (decimal)cashback;

        // Only strictly positive amounts set the flags, so zero or missing expectations give
        // false.
        HasComission = Comission > decimal.Zero;
        HasCashback = Cashback > decimal.Zero;
        // Status must be set on the convocation; Value on a null Nullable throws.
        IsConvocationFinished = new[] { ConvocationModelStatus.Finished, ConvocationModelStatus.Suspended, ConvocationModelStatus.WaitingPayment }.Contains(convocationModel.Status!.Value);

        // Must run before the switch, because the Waiting case reads IsInExclusiveTime. For
        // history cards the remaining time stays zero, so Waiting always maps to WaitingResponse.
        // When the window has already ended, this call itself sets Status to WaitingResponse, and
        // that value survives the cases that leave Status untouched.
        if (!forHistory)
            UpdateRemainingExclusiveTime();

        // Without a goalkeeper entry, Status keeps whatever the counter call above left.
        if (_goalkeeperModel is { })
        {
            // A suspended convocation outranks the goalkeeper's own status. The contractor is
            // shown only when this goalkeeper's entry is also Suspended.
            if (convocationModel.Status == ConvocationModelStatus.Suspended && !forHistory)
            {
                Status = GoalkeeperConvocationCardStatus.Canceled;
                StatusDescription = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["ConvocationCanceledByContractorMessage"];
                CanShowContratante = _goalkeeperModel.Status == ConvocationGoalkeeperModelStatus.Suspended;
            }
            else
            {
                switch (_goalkeeperModel.Status)
                {
                    // These cases leave Status as it already is.
                    case null:
                    case ConvocationGoalkeeperModelStatus.Pending:
                    case ConvocationGoalkeeperModelStatus.UnavailableAccepted:
                        break;
                    case ConvocationGoalkeeperModelStatus.Waiting:
                        // A specific call still inside its window shows the specific waiting
                        // state. After the window ends it shows the general one.
                        Status = IsSpecific && IsInExclusiveTime
                            ? GoalkeeperConvocationCardStatus.WaitingResponseSpecific
                            : GoalkeeperConvocationCardStatus.WaitingResponse;
                        break;
                    case ConvocationGoalkeeperModelStatus.Unavailable:
                        Status = GoalkeeperConvocationCardStatus.OtherGoalkeeperAccepted;
                        StatusDescription = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["VacancyFilledByOtherGoalkeeperMessage"];
                        break;
                    case ConvocationGoalkeeperModelStatus.Accepted:
                        // A rating decides first, with a null HasAttended counting as not
                        // attended. Next comes a WaitingRate convocation. Otherwise the card is
                        // MatchTime only when the match is awaited and Start has passed.
                        if (_goalkeeperModel.Rate is { })
                            Status = _goalkeeperModel.Rate.HasAttended ?? false ? GoalkeeperConvocationCardStatus.RatedAttended : GoalkeeperConvocationCardStatus.RatedNotAttended;
                        else if (Model.Status == ConvocationModelStatus.WaitingRate)
                            Status = GoalkeeperConvocationCardStatus.WaitingRate;
                        else
                            Status = convocationModel.Status == ConvocationModelStatus.WaitingMatch && DateTime.Now >= Start ? GoalkeeperConvocationCardStatus.MatchTime : GoalkeeperConvocationCardStatus.Accepted;
                        break;
                    case ConvocationGoalkeeperModelStatus.Rejected:
                        Status = GoalkeeperConvocationCardStatus.Rejected;
                        break;
                    case ConvocationGoalkeeperModelStatus.Canceled:
                        Status = GoalkeeperConvocationCardStatus.Canceled;
                        break;
                    case ConvocationGoalkeeperModelStatus.Suspended:
                        Status = GoalkeeperConvocationCardStatus.Canceled;
                        StatusDescription = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["ConvocationCanceledByContractorMessage"];
                        break;
                    default:
                        // Any status value not listed above is rejected.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }

    /// <summary>
    /// The checks run in order, so one call can move a card two steps. Example: Start 20:00,
    /// Duration 60 min, now 21:05 gives Accepted, then MatchTime, then WaitingRate. The first check
    /// uses &gt;= and the second strict &gt;.
    /// </summary>
    public override void CheckStatus()
    {
        if(Status == GoalkeeperConvocationCardStatus.Accepted && DateTime.Now >= Start)
            ChangeStatus(GoalkeeperConvocationCardStatus.MatchTime);

        if (Status == GoalkeeperConvocationCardStatus.MatchTime && DateTime.Now > Start.AddMinutes(Duration.TotalMinutes))
            ChangeStatus(GoalkeeperConvocationCardStatus.WaitingRate);

        // Refreshes the countdown only while the specific window is shown; the refresh flips the
        // card to WaitingResponse once the window ends.
        if (Status == GoalkeeperConvocationCardStatus.WaitingResponseSpecific)
            UpdateRemainingExclusiveTime();
    }

    #region Counter
    public TimeSpan RemainingExclusiveTime { get; set; }
    public string? RemainingExclusiveTimeFormatted { get; set; }
    /// <summary>
    /// The end of the window is not stored; this is true only while the last computed remaining
    /// time is positive.
    /// </summary>
    public bool IsInExclusiveTime => RemainingExclusiveTime > TimeSpan.Zero;

    public Action<string>? OnRemainingExclusiveTimeUpdated { get; set; }

    /// <summary>
    /// The exclusive window is the first quarter of the time from creation to Start. Example:
    /// created 12:00 and Start 20:00 give 8 h, so the window ends at 14:00. At 13:15:30 the text
    /// reads 00:44:30. Hours come from TotalHours, truncated, so a 26-hour remainder shows 26, not
    /// 02.
    /// </summary>
    public void UpdateRemainingExclusiveTime()
    {
        // CreatedDateTime must be set.
        var baseTime = Model.CreatedDateTime!.Value;
        var quarterInterval = (Start - baseTime).TotalSeconds / 4;

        var exclusiveEndTime = baseTime.AddSeconds(quarterInterval);
        var timeDiff = exclusiveEndTime - DateTime.Now;

        if (timeDiff.TotalSeconds >= 0)
        {
            RemainingExclusiveTime = timeDiff;
            RemainingExclusiveTimeFormatted = $"{Math.Truncate(timeDiff.TotalHours).ToString("00")}:{timeDiff.Minutes.ToString("00")}:{timeDiff.Seconds.ToString("00")}";
        }
        else
        {
            // Reached also when Start is before creation, since the quarter is then negative.
            RemainingExclusiveTime = TimeSpan.Zero;
            ChangeStatus(GoalkeeperConvocationCardStatus.WaitingResponse);
        }

        // These properties have plain setters, so bindings learn of changes only through these
        // calls and the callback.
        OnPropertyChanged(nameof(RemainingExclusiveTime));
        OnPropertyChanged(nameof(RemainingExclusiveTimeFormatted));
        OnPropertyChanged(nameof(IsInExclusiveTime));
        OnRemainingExclusiveTimeUpdated?.Invoke(RemainingExclusiveTimeFormatted);
    }
    #endregion Counter

    /// <summary>
    /// Other statuses keep the current description.
    /// </summary>
    public void ChangeStatus(GoalkeeperConvocationCardStatus toStatus)
    {
        StatusDescription = toStatus switch
        {
            GoalkeeperConvocationCardStatus.Canceled => PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["ConvocationCanceledByContractorMessage"],
            GoalkeeperConvocationCardStatus.OtherGoalkeeperAccepted => PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["VacancyFilledByOtherGoalkeeperMessage"],
            _ => StatusDescription
        };

        Status = toStatus;
        // Status has a plain setter, so the change must be raised here.
        OnPropertyChanged(nameof(Status));
    }

    /// <summary>
    /// Random calls allow chat only once accepted or at match time. Specific calls also allow it
    /// while waiting inside the exclusive window.
    /// </summary>
    internal bool CanChat() => (IsRandom
                                   ? new[] { GoalkeeperConvocationCardStatus.Accepted, GoalkeeperConvocationCardStatus.MatchTime }
                                   : new[] { GoalkeeperConvocationCardStatus.WaitingResponseSpecific, GoalkeeperConvocationCardStatus.Accepted, GoalkeeperConvocationCardStatus.MatchTime }
                               ).Contains(Status);
}
