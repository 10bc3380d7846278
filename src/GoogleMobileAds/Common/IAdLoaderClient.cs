namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;
    using System;

    // This interface contains the raw code for an AdLoader object.
    internal interface IAdLoaderClient
    {
        // Occurs when an ad loader fails to receive an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Occurs when an ad of the specified custom native format is successfully loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Initiates a request for the ad loader to load an ad for the specified request.
        void LoadAd(AdRequest request);
    }
}  // namespace GoogleMobileAds.Common
