// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): no ad network here. Loading
// succeeds at once, showing opens and closes the ad, and nothing is drawn.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The id is dropped here; the plug-in's builder adds it to the request's test devices.
            /// </summary>
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>The events and calls a banner and an interstitial share.</summary>
    public abstract class AdView
    {
        bool loaded, destroyed;
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "The ad was destroyed." });
                return;
            }
            loaded = true;
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded && !destroyed; }

        public void Show()
        {
            if (!IsLoaded()) return;
            AdOpened?.Invoke(this, EventArgs.Empty);
            AdClosing?.Invoke(this, EventArgs.Empty);
            AdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { destroyed = true; }
    }

    public class BannerView : AdView
    {
        /// <summary>
        /// The arguments are ignored here; the plug-in uses them to pick the unit, size and screen
        /// position.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
    }

    public class InterstitialAd : AdView
    {
        public InterstitialAd(string adUnitId) { }
    }
}
