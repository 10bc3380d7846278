namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;

    /// <summary>
    /// Used to designate the native ad template.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom native ad template type.
        /// </summary>
        CustomTemplate
    }
}  // namespace GoogleMobileAds.Api
