namespace GoogleMobileAds.Api
{
    using UnityEngine;

    /// <summary>
    /// Represents a type that can process in-app purchases.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Requests that a completed in-app purchase be processed.
        /// </summary>
        /// <param name="result">A result of processing the purchase.</param>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        /// <summary>
        /// Requests that the app perform validation of the given purchase.
        /// </summary>
        /// <returns>A boolean indicating if the validation was successful.</returns>
        /// <param name="sku">The sku for the purchase.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Gets the base64 encoded public key associated with the app.
        /// </summary>
        string AndroidPublicKey { get; }
    }

    /// <summary>
    /// Indicates an object that represents a result of an in-app purchase.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Finishes the in-app purchase. This method should be called once the app has
        /// taken all the necessary steps to finalize the purchase.
        /// </summary>
        void FinishPurchase();

        /// <summary>
        /// Gets the identifier of the product associated with this purchase.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }
    }
}
