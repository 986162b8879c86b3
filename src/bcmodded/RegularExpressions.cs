using System.Text.RegularExpressions;

namespace VelvaBex.CS.BrightCove
{
    /// <summary>
    /// Regular expressions to parse URLs and HTML.
    /// </summary>
    public static class RegularExpressions
    {
        /// <summary>
        /// Group that the player ID is matched into
        /// </summary>
        public static readonly string PlayerIdGroup = "bcpid";
        /// <summary>
        /// Group that the title ID is matched into
        /// </summary>
        public static readonly string TitleIdGroup = "bctid";
        /// <summary>
        /// Regular expression to match URLs to a BrightCove.
        /// Example:
        /// http://link.brightcove.com/services/player/bcpid1678718737?bctid=998219257
        /// </summary>
        public static Regex BrightCoveRegex = new Regex(@"http://link\.brightcove(\.com|\.tv)/services/(player|link)+/bcpid(?<" + PlayerIdGroup + @">\d+)(((\?|&)bctid=|/bctid)?(?<" + TitleIdGroup + @">\d+))?(((\?|&)bclid=|/bclid)?(?<bclid>\d+))?");
    }
}
