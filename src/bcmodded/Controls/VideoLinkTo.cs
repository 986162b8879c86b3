/*
 * Enumerates seven link targets for a video, ending with Nothing.
 */
using System.Web.UI;

namespace VelvaBex.CS.BrightCove.Controls
{
    public enum BrightCoveVideoLinkTo
    {
        Video,
        Post,
        VideoStill,
        VideoThumbnail,
        Link,
        FlashDownload,
        Nothing
    }
}
