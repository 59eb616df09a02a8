/*
 * Internal contracts: a listener that forwards in-app purchase results and SKU checks, and a
 * banner client that creates, loads, shows, hides and destroys banners.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IInAppPurchaseListener {
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);
        bool FireIsValidPurchase(string sku);
    }

    internal interface IGoogleMobileAdsBannerClient
    {
        void CreateBannerView(
            string adUnitId, AdSize adSize, AdPosition position);
        void LoadAd(AdRequest request);
        void ShowBannerView();
        void HideBannerView();
        void DestroyBannerView();
    }
}
