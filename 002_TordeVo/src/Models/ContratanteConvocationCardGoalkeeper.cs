/*
 * Turns one ConvocationGoalkeeperModel into a row for the contracting side's convocation card. It
 * derives a display status from both the goalkeeper's own status and the convocation card status.
 * One constructor wraps a real goalkeeper; the other builds an empty random placeholder. While the
 * convocation is in any payment-related status, rows built by either constructor show
 * ConvocationNotApprovedYet; outside those statuses, a placeholder keeps the default Status.
 */
namespace TordeVo.Models;

using AppConfig;
using DryIoc;
using GeneralApiModels;
using Localization;
using LocalizationResourceManager.Maui;
using Enums.ApiEnums;

public class ContratanteConvocationCardGoalkeeper
{
    readonly ConvocationGoalkeeperModel _model;

    public int ConvocationId { get; set; }

    public string? Id { get; set; }

    public string? Name { get; set; }

    public string? ImageUrl { get; set; }

    public bool HasImage => !string.IsNullOrWhiteSpace(ImageUrl);

    public bool IsSpecific { get; set; }

    /// <summary>
    /// Defined as the opposite of IsSpecific, which the model constructor sets from the model's
    /// IsRandom flag.
    /// </summary>
    public bool IsRandom => !IsSpecific;

    public bool IsPendingRandom => !IsRandom || !string.IsNullOrWhiteSpace(Id);

    public ContratanteConvocationCardGoalkeeperStatus Status { get; set; }

    public ConvocationRateModel? Rate => _model?.Rate;

    /// <summary>
    /// Read straight from the wrapped model; placeholders hold an empty model.
    /// </summary>
    public int? InviteId => _model.InviteId;

    /// <summary>
    /// Builds a random placeholder with no Id or image. The caller sets ConvocationId afterwards.
    /// The localized random-goalkeeper name is set only in payment-related statuses; otherwise Name
    /// stays null.
    /// </summary>
    public ContratanteConvocationCardGoalkeeper(ContratanteConvocationCardStatus convocationContratanteStatus)
    {
        _model = new ConvocationGoalkeeperModel();
        IsSpecific = false;
        if (new[] {ContratanteConvocationCardStatus.WaitingPayment, ContratanteConvocationCardStatus.PreAuthorizationError, ContratanteConvocationCardStatus.WaitingPaymentAuthorization, ContratanteConvocationCardStatus.WaitingPixPayment}.Contains(convocationContratanteStatus))
        {
            Status = ContratanteConvocationCardGoalkeeperStatus.ConvocationNotApprovedYet;
            var localization = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();
            Name = localization[LocalizationItem.RandomGoalkeeperName];
        }
    }

    public ContratanteConvocationCardGoalkeeper(int convocationId, ConvocationGoalkeeperModel model, ContratanteConvocationCardStatus convocationContratanteStatus)
    {
        _model = model;
        ConvocationId = convocationId;
        Id = _model.Id;
        Name = _model.Name;
        // A missing IsRandom flag counts as a specific goalkeeper.
        IsSpecific = !(_model.IsRandom ?? false);
        ImageUrl = _model.ImageUrl;
        // Payment-related convocation statuses take priority over the goalkeeper's own status.
        if (new[] {ContratanteConvocationCardStatus.WaitingPayment, ContratanteConvocationCardStatus.PreAuthorizationError, ContratanteConvocationCardStatus.WaitingPaymentAuthorization, ContratanteConvocationCardStatus.WaitingPixPayment}.Contains(convocationContratanteStatus))
        {
            Status = ContratanteConvocationCardGoalkeeperStatus.ConvocationNotApprovedYet;
        }
        else
        {
            switch (_model.Status)
            {
                case null:
                    break;
                case ConvocationGoalkeeperModelStatus.Pending:
                case ConvocationGoalkeeperModelStatus.Waiting:
                    Status = ContratanteConvocationCardGoalkeeperStatus.WaitingGoalkeeperResponse;
                    break;
                case ConvocationGoalkeeperModelStatus.Unavailable:
                    Status = ContratanteConvocationCardGoalkeeperStatus.GoalkeeperUnavailable;
                    break;
                case ConvocationGoalkeeperModelStatus.Accepted:
                    // In the rating phase, an accepted goalkeeper shows WaitingRate until the
                    // model has a Rate, then GoalkeeperRated. These are the only statuses the card
                    // keeps in that phase. Unmapped goalkeeper statuses throw.
                    if (convocationContratanteStatus == ContratanteConvocationCardStatus.WaitingGoalkeepersRate)
                    {
                        Status = _model.Rate == null ? ContratanteConvocationCardGoalkeeperStatus.WaitingRate : ContratanteConvocationCardGoalkeeperStatus.GoalkeeperRated;
                    }
                    else
                    {
                        Status = ContratanteConvocationCardGoalkeeperStatus.GoalkeeperAccepted;
                    }

                    break;
                case ConvocationGoalkeeperModelStatus.Rejected:
                    Status = ContratanteConvocationCardGoalkeeperStatus.GoalkeeperRejected;
                    break;
                case ConvocationGoalkeeperModelStatus.Canceled:
                    Status = ContratanteConvocationCardGoalkeeperStatus.GoalkeeperCanceled;
                    break;
                case ConvocationGoalkeeperModelStatus.Suspended:
                    Status = ContratanteConvocationCardGoalkeeperStatus.GoalkeeperUnavailable;
                    break;
                case ConvocationGoalkeeperModelStatus.UnavailableAccepted:
                    Status = ContratanteConvocationCardGoalkeeperStatus.GoalkeeperUnavailable;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
