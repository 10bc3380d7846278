namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specifies the position for an ad in a banner view.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The top position of a banner view.
        /// </summary>
        Top = 0,

        /// <summary>
        /// The bottom position of a banner view.
        /// </summary>
        Bottom,

        /// <summary>
        /// The top left position of a banner view.
        /// </summary>
        TopLeft,

        /// <summary>
        /// The top right position of a banner view.
        /// </summary>
        TopRight,

        /// <summary>
        /// The bottom left position of a banner view.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// The bottom right position of a banner view.
        /// </summary>
        BottomRight,

        /// <summary>
        /// The center position of a banner view.
        /// </summary>
        Center
    }
}  // namespace GoogleMobileAds.Api
