namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The AdPosition enum represents the ad position for a banner ad on screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Implicit values: Top 0, Bottom 1, TopLeft 2 through BottomRight 5.
        /// </summary>
        Top, Bottom,
        TopLeft, TopRight, BottomLeft, BottomRight,
    }
}
