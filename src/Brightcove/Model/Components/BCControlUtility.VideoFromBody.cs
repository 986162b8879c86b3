/*
 * Finds the video that a post refers to. The post bound to the given control is looked up, its
 * body is searched with the configured FindVideoRegularExpression, and the captured title id is
 * loaded through FindVideoById. Null comes back when there is no post, no body or no usable id.
 */
using System.Text.RegularExpressions;
using CommunityServer.Controls;
using CommunityServer.Components;
using CommunityServer.Blogs.Components;

namespace VelvaBex.CS.BrightCove.Components
{
    public static partial class BCControlUtility
    {
        /// <summary>
        /// Returns the current video in the context of the control that is passed in
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static BrightCoveVideo GetCurrentVideoFromBody(System.Web.UI.Control control)
        {
            Post currentAsPost = CSControlUtility.Instance().GetCurrent<Post>(control);
            BrightCoveVideo currentVideo = null;

            if (currentAsPost != null && currentAsPost.Body != null)
            {
                Match m = Regex.Match(currentAsPost.Body, BrightCoveConfiguration.Instance.FindVideoRegularExpression);
                Group titleGroup = m.Groups[RegularExpressions.TitleIdGroup];
                if (titleGroup != null && titleGroup.Value != null)
                {
                    long titleId;
                    // If the pattern does not match, the group value is empty and TryParse fails,
                    // so no request is made; only the first match in the body is used.
                    if (long.TryParse(titleGroup.Value, out titleId))
                    {
                        currentVideo = BrightCoveVideos.FindVideoById(titleId);
                    }
                }
            }
            return currentVideo;
        }
    }
}
