/*
 * Builds the contracting side's card for one convocation. The base class fills the shared fields,
 * and this subclass maps the API status to a card status and picks whether comments show as an
 * observation or a payment error. It then builds the goalkeeper list from the model, adding
 * placeholder goalkeepers for random slots not yet filled. CheckStatus, which the base class calls
 * through CheckIfNeedStatusUpdate, moves a waiting card to match time once its start has passed.
 * Status changes made after construction must go through ChangeStatus so bindings are notified.
 */
namespace TordeVo.Models;

using System.ComponentModel;
using AppConfig;
using CommunityToolkit.Mvvm.ComponentModel;
using Common.Extensions;
using DryIoc;
using GeneralApiModels;
using Localization;
using Enums.ApiEnums;
using LocalizationResourceManager.Maui;
using System.Collections.Specialized;

public class ContratanteConvocationCard : ConvocationCard
{
    public ContratanteConvocationCardStatus Status { get; set; }
    public AppObservableCollection<ContratanteConvocationCardGoalkeeper> Goalkeepers { get; set; }
    public decimal TotalPrice { get; set; }
    public bool HasCashback { get; set; }
    public decimal Cashback { get; private set; }

    public ContratanteConvocationCard(ConvocationModel convocationModel, bool forHistory = false) : base(convocationModel)
    {
        Goalkeepers = new AppObservableCollection<ContratanteConvocationCardGoalkeeper>();

        var hasError = false;

        // An API status with no mapping throws. A null status leaves Status at its enum default.
        switch (Model.Status)
        {
            case null:
                break;
            case ConvocationModelStatus.WaitingGoalkeepers:
                Status = ContratanteConvocationCardStatus.WaitingGoalkeepers;
                break;
            case ConvocationModelStatus.WaitingMatch:
                // Whether the match has started is decided once here against the device clock.
                // Later moves to MatchTime happen only through CheckStatus.
                Status = DateTime.Now < Start ? ContratanteConvocationCardStatus.WaitingMatch : ContratanteConvocationCardStatus.MatchTime;
                break;
            case ConvocationModelStatus.WaitingRate:
                Status = ContratanteConvocationCardStatus.WaitingGoalkeepersRate;
                break;
            case ConvocationModelStatus.WaitingPayment:
                Status = ContratanteConvocationCardStatus.WaitingPayment;
                break;
            case ConvocationModelStatus.Finished:
                Status = ContratanteConvocationCardStatus.Finished;
                break;
            case ConvocationModelStatus.Suspended:
                Status = ContratanteConvocationCardStatus.Canceled;
                break;
            case ConvocationModelStatus.NoGoalkeepersFound:
                Status = ContratanteConvocationCardStatus.NoGoalkeepersFound;
                break;
            case ConvocationModelStatus.WaitingPaymentAuthorization:
                // An authorization wait with a Pix code is shown as a Pix payment wait.
                Status = Model.PixCode.HasValue() ? ContratanteConvocationCardStatus.WaitingPixPayment : ContratanteConvocationCardStatus.WaitingPaymentAuthorization;
                break;
            case ConvocationModelStatus.PaymentDenied:
                Status = ContratanteConvocationCardStatus.PreAuthorizationError;
                hasError = true;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Overrides what the base constructor set: for a denied payment the comments move into
        // PaymentMessage, falling back to a localized text, and Observation is emptied.
        // HasObservation is recomputed from the new value.
        Observation = hasError ? "" : convocationModel.Comments;
        PaymentMessage = hasError ? GetPaymentErrorMessage(convocationModel) : "";

        HasObservation = !string.IsNullOrWhiteSpace(Observation);
        // A null expected cashback leaves Cashback at 0, so HasCashback is false.
        if (convocationModel.CashbackExpected != null)
        {
            Cashback = (decimal) convocationModel.CashbackExpected;
        }

        HasCashback = Cashback > 0;


        var orderedGks = new List<ContratanteConvocationCardGoalkeeper>();
        if (Status != ContratanteConvocationCardStatus.NoGoalkeepersFound)
        {
            int? qttToFill;
            if (Model.Goalkeepers != null)
            {
                var modelGks = Model.Goalkeepers.ToList();
                // History cards keep only goalkeepers that already have a rating.
                if (forHistory)
                {
                    modelGks = modelGks.Where(x => x.Rate != null).ToList();
                }

                foreach (var gk in modelGks)
                {
                    var convocationGkCard = new ContratanteConvocationCardGoalkeeper(Model.Id ?? 0, gk, Status);
                    if (Status == ContratanteConvocationCardStatus.WaitingGoalkeepersRate)
                    {
                        //Se tô avaliando, tenho que mostrar tanto os que ja fiz a avaliação como os que eu posso avaliar
                        if (convocationGkCard.Status is ContratanteConvocationCardGoalkeeperStatus.WaitingRate or ContratanteConvocationCardGoalkeeperStatus.GoalkeeperRated)
                        {
                            orderedGks.Add(convocationGkCard);
                        }
                    }
                    else
                    {
                        orderedGks.Add(convocationGkCard);
                    }
                }
            }

            // Counts the random slots still unfilled. For example, 3 requested with 1 random
            // goalkeeper already listed gives 2 placeholders. A null or non-positive result adds
            // none, because the loop condition is then false.
            var qttGksAskedRandom = Model.AmountRandomGoalkeepers;
            var qttGksAskedRandomSoFar = orderedGks.Count(x => x.IsRandom);

            qttToFill = qttGksAskedRandom - qttGksAskedRandomSoFar;

            // Placeholders are added only while the convocation waits for goalkeepers or for
            // payment.
            var shouldFillWithRandom = new[] {ContratanteConvocationCardStatus.WaitingGoalkeepers, ContratanteConvocationCardStatus.WaitingPayment, ContratanteConvocationCardStatus.PreAuthorizationError, ContratanteConvocationCardStatus.WaitingPixPayment, ContratanteConvocationCardStatus.WaitingPaymentAuthorization}
                .Contains(Status);

            if (shouldFillWithRandom)
            {
                for (var i = 0; i < qttToFill; i++)
                {
                    var randomGk = new ContratanteConvocationCardGoalkeeper(Status) {ConvocationId = Id};
                    orderedGks.Add(randomGk);
                }
            }

            Goalkeepers.AddRange(orderedGks, NotifyCollectionChangedAction.Add);
        }

        TotalPrice = 0m;
    }

    /// <summary>
    /// Returns the convocation comments when present. Otherwise it returns the localized
    /// payment-not-made text for a denied payment, and an empty string for any other status.
    /// </summary>
    private string GetPaymentErrorMessage(ConvocationModel convocationModel)
    {
        if (!string.IsNullOrWhiteSpace(convocationModel.Comments))
        {
            return convocationModel.Comments;
        }

        if (convocationModel.Status != ConvocationModelStatus.PaymentDenied)
        {
            return "";
        }

        var localization = PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();
        return localization[LocalizationItem.PaymentNotMadeMessage];
    }

    /// <summary>
    /// Only a WaitingMatch card whose start time has been reached changes, to MatchTime; every
    /// other status is left as it is.
    /// </summary>
    public override void CheckStatus()
    {
        if (Status == ContratanteConvocationCardStatus.WaitingMatch && DateTime.Now >= Start)
        {
            ChangeStatus(ContratanteConvocationCardStatus.MatchTime);
        }
    }

    /// <summary>
    /// Status is an auto-property, so this method is the way to change it that also notifies
    /// bindings.
    /// </summary>
    public void ChangeStatus(ContratanteConvocationCardStatus toStatus)
    {
        Status = toStatus;
        OnPropertyChanged(nameof(Status));
    }

    internal bool CanChat()
    {
        return new[] {ConvocationModelStatus.WaitingGoalkeepers, ConvocationModelStatus.WaitingMatch}.Contains(Model.Status!.Value);
    }
}
