using System.Web;
using System.Web.UI;
using VelvaBex.CS.BrightCove;
using CommunityServer.Controls;

namespace VelvaBex.CS.BrightCove.Controls
{
    /// <summary>
    /// Image type in video thumbnail control.
    /// </summary>
    public enum VideoImageType
    {
        /// <summary>
        /// Thumbnail image.
        /// </summary>
        Thumbnail,

        /// <summary>
        /// Still image.
        /// </summary>
        Still
    }
}
