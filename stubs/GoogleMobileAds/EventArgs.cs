// Stand-in for Google Mobile Ads' AdSize, AdFailedToLoadEventArgs and CustomNativeEventArgs, which the interfaces in
// src/GoogleMobileAds/Common name: written from those callers, not from Google's code.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
