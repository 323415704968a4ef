namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// The ways to pay a match call that the backend takes, and the platform that keeps the cards.
/// </summary>
public class ConfigurationPaymentMethods
{
    public bool Pix { get; set; }
    public bool CreditCard { get; set; }
    public string? CreditCardProvider { get; set; }
}
