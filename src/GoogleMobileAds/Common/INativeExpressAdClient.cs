namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;
    using System;

    // This interface contains the raw code for a native express ad object.
    internal interface INativeExpressAdClient
    {
        // Occurs when an ad is received.
        event EventHandler<EventArgs> OnAdLoaded;

        // Occurs when failed to receive an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Occurs when a click overlay is about to return to the application.
        event EventHandler<EventArgs> OnAdOpening;

        // Occurs when the native express ad is about to close.
        event EventHandler<EventArgs> OnAdClosed;

        // Occurs when an ad will leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a NativeExpressAdView Object on PlatformSupport.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

        // Creates a NativeExpressAdView Object on PlatformSupport.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

        // Performs an async request for an ad to be shown.
        void LoadAd(AdRequest request);

        // Displays a native express ad that already loaded an ad.
        void ShowNativeExpressAdView();

        // Hides a native express ad that already loaded an ad.
        void HideNativeExpressAdView();

        // Destroys a NativeExpressAdView on Platform Support.
        void DestroyNativeExpressAdView();
    }
}  // namespace GoogleMobileAds.Common
