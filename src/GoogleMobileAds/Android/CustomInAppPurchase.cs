using UnityEngine;

namespace GoogleMobileAds.Android
{
    class CustomInAppPurchase : GoogleMobileAds.Api.ICustomInAppPurchase
    {
        /// <summary>
        /// Java purchase object; every member forwards to it through JNI calls.
        /// </summary>
        private AndroidJavaObject purchase;
        public CustomInAppPurchase(AndroidJavaObject purchase)
        {
            this.purchase = purchase;
        }

        /// <summary>
        /// Returns product id.
        /// </summary>
        public string ProductId
        {
            get
            {
                return this.purchase.Call<string>("getProductId");
            }
        }

        /// <summary>
        /// Communicate to the Google Play that certain transaction has been consumed, allow a user to buy more products.
        /// </summary>
        /// <param name="resolution">Resolution to report for the transaction.</param>
        public void RecordResolution(GoogleMobileAds.Api.PurchaseResolutionType resolution)
        {
            // The enum is sent as its integer value, so its numbering must match what the Java
            // side expects.
            this.purchase.Call("recordResolution", (int) resolution);
        }
    }
}
