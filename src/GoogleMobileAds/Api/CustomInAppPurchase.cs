namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a purchase that was performed by a custom in-app purchase processor.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the id of the product that is to be purchased.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Records the outcome of processing the purchase.
        /// </summary>
        /// <param name="resolution">Resolution.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }

    /// <summary>
    /// Represents the resolution of an in-app purchase.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// The purchase failed.
        /// </summary>
        Failure = 0,

        /// <summary>
        /// The purchase succeeded.
        /// </summary>
        Success = 1,

        /// <summary>
        /// The purchase was cancelled.
        /// </summary>
        Cancelled = 2,

        /// <summary>
        /// The requested product was invalid.
        /// </summary>
        InvalidProduct = 3
    }

    /// <summary>
    /// Represents a type that can process in-app purchases using a custom processing model.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Requests that the purchase by processed. The object that implements this method will
        /// take the proper steps to process the purchase.
        /// </summary>
        /// <param name="purchase">A the purchase to process.</param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
