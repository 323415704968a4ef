/*
 * Request body that CreateConvocationAsync sends to open a match call. Invited goalkeepers are
 * listed by id, alongside a count of random ones.
 */
using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A new match call as the API takes it, with how it is paid.
/// </summary>
public class ConvocationInboundModel
{
    public int LocalId { get; set; }
    public int? FieldTypeId { get; set; }
    public DateTime Start { get; set; }
    public int Duration { get; set; }
    /// <summary>
    /// Starts as an empty list, so a call with no chosen goalkeepers sends an empty collection, not
    /// null.
    /// </summary>
    public ICollection<string> GoalkeepersIds { get; set; } = new List<string>();
    public int AmountRandomGoalkeepers { get; set; }
    public ConvocationModelLevel? Level { get; set; }
    public ConvocationModelGender? Gender { get; set; }
    public string? VoucherCode { get; set; }
    public double UrgencyFee { get; set; }
    public string? Comments { get; set; }
    public ConvocationInboundModelPaymentMethod PaymentMethod { get; set; }
    public CreditCardInboudModel? CreditCard { get; set; }
    public bool UseCashback { get; set; }
}
