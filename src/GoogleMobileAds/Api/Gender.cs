namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The Gender enum represents the gender used for ad targeting.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so a default Gender is Unknown. Male is 1 and Female is 2.
        /// </summary>
        Unknown = 0, Male, Female
    }
}
