using System;
using System.Web.UI;
using CommunityServer.Components;
using CommunityServer.Controls;
using VelvaBex.CS.BrightCove;

namespace VelvaBex.CS.BrightCove.Components
{
    /// <summary>
    /// Control utilities are a common place for methods that you need to share across a number of controls.  This way you
    /// can remove duplicates and provide a single place for retrieving the object.
    /// </summary>
    public static partial class BCControlUtility
    {
        /// <summary>
        /// Returns the current video from the given control.
        /// </summary>
        /// <param name="currentControl"></param>
        /// <returns></returns>
        public static BrightCoveVideo GetCurrentVideo(Control currentControl)
        {
            BrightCoveVideo video = CSControlUtility.Instance().GetCurrent<BrightCoveVideo>(currentControl);

            if (video == null)
            {
                Post post = CSControlUtility.Instance().GetCurrent<Post>(currentControl);

                if (post != null && post.HasVideo && (!string.IsNullOrEmpty(post.VideoUrl)))
                {
                    video = BrightCoveVideos.GetVideoFromUrl(post.VideoUrl);
                }

                if (video == null && post != null)
                {   
                    var textPartSet = TextPartManager.Parse(post.FormattedBody);
                    foreach (var part in textPartSet)
                    {
                        if (string.Compare(part.Name, "View", true) == 0 && part.Count >= 2)
                        {
                            Uri viewHref;
                            if (part[1].EndsWith("tp") && part[1].Length <= 5 && part.Count >= 3)
                                viewHref = new Uri(part[1] + ":" + part[2], UriKind.RelativeOrAbsolute);
                            else
                                viewHref = new Uri(part[1], UriKind.RelativeOrAbsolute);

                            if (viewHref != null && RegularExpressions.BrightCoveRegex.IsMatch(viewHref.ToString()))
                            {
                                video = BrightCoveVideos.GetVideoFromUrl(viewHref.ToString());
                                break;
                            }
                        }
                    }
                }

                if (video == null)
                    video = GetCurrentVideoFromBody(currentControl);
            }
            return video;
        }
    }
}
