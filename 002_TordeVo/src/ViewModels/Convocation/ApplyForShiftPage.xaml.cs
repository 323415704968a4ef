/*
 * Holds one payment option, built either empty or from a credit card, with CanReplace starting
 * true either way.
 */
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.ViewModels.Convocation
{
    public class PaymentMethod
    {
        public PaymentMethod()
        {
            CanReplace = true;
        }
        /// <summary>
        /// Name takes the card's Last4digits as its label, and the card itself stays in CreditCard.
        /// </summary>
        public PaymentMethod(CreditCardModel card)
        {
            Icon = "resource://TordeVo.Resources.creditcard1.svg";
            Name = card.Last4digits;
            CreditCard = card;
            CanReplace = true;
        }
        public string Icon { get; set; }
        public string Name { get; set; }
        public CreditCardModel CreditCard { get; set; }
        /// <summary>
        /// Neither constructor sets this, so it stays null until assigned.
        /// </summary>
        public string PixCode { get; set; }
        public bool CanReplace { get; set; }
    }
}
