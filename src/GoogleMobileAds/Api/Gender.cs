namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Describes the gender of the user.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The gender is not known.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Male.
        /// </summary>
        Male,

        /// <summary>
        /// Female.
        /// </summary>
        Female
    }
}  // namespace GoogleMobileAds.Api
