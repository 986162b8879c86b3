namespace VelvaBex.CS.BrightCove
{
    /// <summary>
    /// Economics setting for the video.
    /// </summary>
    public enum BCVideoEconomics
    {
        /// <summary>
        /// Free video
        /// </summary>
        FREE,

        /// <summary>
        /// If video is available, include ads
        /// </summary>
        AD_SUPPORTED
    };

    /// <summary>
    /// Defines sort order for search results
    /// </summary>
    public enum BCSortOrder
    {
        ASC,

        DESC
    }

    /// <summary>
    /// Way to sort the lists of items.
    /// </summary>
    public enum BCSortByType
    {
        /// <summary>
        /// Sort by publish date.
        /// </summary>
        PUBLISH_DATE,

        /// <summary>
        /// Sort by create date.
        /// </summary>
        CREATION_DATE,

        /// <summary>
        /// Sort by modification date.
        /// </summary>
        MODIFIED_DATE,

        /// <summary>
        /// Sort by total plays.
        /// </summary>
        PLAYS_TOTAL,

        /// <summary>
        /// Sort by plays for the last week.
        /// </summary>
        PLAYS_TRAILING_WEEK
    }
}
