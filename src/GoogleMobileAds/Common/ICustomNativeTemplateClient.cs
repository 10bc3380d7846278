namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;
    using GoogleMobileAds.Api;
    using UnityEngine;

    // This interface contains the raw code for a custom native template.
    internal interface ICustomNativeTemplateClient
    {
        // Returns the id of the custom native template ad.
        string GetTemplateId();

        // Returns the image byte corresponding to the requested key.
        byte[] GetImageByteArray(string key);

        // Returns the list of available asset names.
        List<string> GetAvailableAssetNames();

        // Returns the text corresponding to the requested key.
        string GetText(string key);

        // Performs a click action on behalf of the asset corresponding to the requested key.
        void PerformClick(string assetName);

        // Records impressions for custom native templates.
        void RecordImpression();
    }
}  // namespace GoogleMobileAds.Common
