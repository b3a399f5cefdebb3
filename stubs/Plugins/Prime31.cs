// Stand-in for the billing and device-dialog SDKs (Prime31.IAP, EtceteraAndroid,
// EtceteraAndroidManager). Billing gives product data with a placeholder price, answers every
// purchase unpaid and restores nothing; only a test's own call makes purchases paid. Dialogs, the
// e-mail composer and the share sheet are printed; the device's answer to an alert comes back
// through EtceteraAndroidManager.alertButtonClicked.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId, title, description, price, currencyCode;
    }

    public static class IAP
    {
        static bool _PaidForTest;

        /// <summary>For a test only: the store answers the next purchases as paid.</summary>
        public static void MakePurchasesPaidForTest(bool paid) { _PaidForTest = paid; }

        public static void init(string androidPublicKey) => Debug.Log("[IAP] init");

        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completion)
        {
            Debug.Log("[IAP] product data for " + string.Join(", ", androidSkus));
            completion?.Invoke(androidSkus.Select(id => new IAPProduct
            {
                productId = id, title = id.Substring(id.LastIndexOf('.') + 1), description = id, price = "$0.99", currencyCode = "USD"
            }).ToList());
        }

        static void Purchase(string kind, string productId, Action<bool, string> completion)
        {
            Debug.Log($"[IAP] {kind} purchase {productId}: " + (_PaidForTest ? "paid" : "unpaid"));
            completion?.Invoke(_PaidForTest, _PaidForTest ? null : "unpaid");
        }

        public static void purchaseConsumableProduct(string productId, Action<bool, string> completion) => Purchase("consumable", productId, completion);
        public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completion) => Purchase("non-consumable", productId, completion);

        public static void restoreCompletedTransactions(Action<string> completion) => Debug.Log("[IAP] restore: nothing to restore");
    }

    public static class EtceteraAndroid
    {
        public static void showAlert(string title, string message, string positiveButton) =>
            Debug.Log($"[dialog] {title}: {message} [{positiveButton}]");

        public static void showAlert(string title, string message, string positiveButton, string negativeButton) =>
            Debug.Log($"[dialog] {title}: {message} [{positiveButton}] [{negativeButton}]");

        public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore) =>
            ReviewPrompt(title, message);

        public static void askForReviewNow(string title, string message, bool isAmazonAppStore) => ReviewPrompt(title, message);

        static void ReviewPrompt(string title, string message) =>
            Debug.Log($"[dialog] review {title}: {message} [Yes, rate it!] [Remind me later] [Don't ask again]");

        public static void resetAskForReview() => Debug.Log("[dialog] review reset");

        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML) =>
            Debug.Log($"[email] to {toAddress}: {subject}");

        public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string pathToImage) =>
            Debug.Log($"[share] {chooserText} {subject}: {text} image {pathToImage}");
    }

    public static class EtceteraAndroidManager
    {
        public static event Action<string> alertButtonClickedEvent;
        public static event Action askForReviewWillOpenMarketEvent;

        /// <summary>The device's answer: the caption of the alert button the player pressed.</summary>
        public static void alertButtonClicked(string positiveButton)
        {
            Debug.Log($"[dialog] answered {positiveButton}");
            alertButtonClickedEvent?.Invoke(positiveButton);
        }
    }
}
