/*
 * Implements IFacebookEvents with tracking methods whose bodies are empty, so each call returns
 * without any effect, and GetEventName returns "".
 */
using TordeVo.Interfaces;
using Bundle = Android.OS.Bundle;

namespace TordeVo.Services
{
    public class FacebookEventsImplementation : IFacebookEvents
    {
        public void SetUserData(string userId, string email)
        {
        }

        public void TrackEvent(FacebookEventsType eventName, params (string Key, object Value)[] parameters)
        {
        }

        public void TrackEvent(FacebookEventsType eventName, double valueToSum,
            params (string Key, object Value)[] parameters)
        {
        }

        public void TrackAddToCart(string contentData, string contentId, string contentType,
            string currencyIsoCode, double price)
        {
        }

        public void TrackInitiateCheckout(string contentData, string contentId, string contentType, int numItems,
            bool paymentInfoAvailable, string currencyIsoCode, double totalPrice)
        {
        }

        public void TrackAddedPaymentInfo(bool success)
        {
        }

        public void TrackPurchase(double purchaseAmount, string currencyIsoCode,
            params (string Key, object Value)[] parameters)
        {

        }

        /// <summary>
        /// Converts key/value pairs into an Android Bundle. Int values are stored as ints, bool
        /// values as the int 1 or 0, and any other value as its ToString text. For example,
        /// ("items", 2), ("paid", true) and ("cur", "BRL") become the int 2, the int 1 and the
        /// string BRL.
        /// </summary>
        private Bundle GetBundle(params (string Key, object Value)[] parameters)
        {
            Bundle bundle = new Bundle();
            foreach (var (key, value) in parameters)
                switch (value)
                {
                    case int _:
                        bundle.PutInt(key, Convert.ToInt32(value));
                        break;
                    case bool _:
                        bundle.PutInt(key, Convert.ToBoolean(value) ? 1 : 0);
                        break;
                    default:
                        bundle.PutString(key, value.ToString());
                        break;
                }

            return bundle;
        }

        public string GetEventName(FacebookEventsType eventType)
        {
            return "";
        }

        public void TrackPurchase(double purchaseAmount, string currencyIsoCode, int convocationId, params (string Key, object Value)[] parameters)
        {
        }
    }
}
