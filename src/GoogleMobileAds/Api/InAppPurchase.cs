namespace GoogleMobileAds.Api
{
    // Handler interface for user's event callbacks
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// StartScript's demo handler calls FinishPurchase on every result passed here.
        /// </summary>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);
        bool IsValidPurchase(string sku);
        string AndroidPublicKey { get; }
    }

    // Interface for InAppPurchaseResult
    public interface IInAppPurchaseResult {
        void FinishPurchase();
        string ProductId { get; }
    }
}
