/*
 * Data control for a Brightcove video that builds a hyperlink to one of the video's addresses or
 * to the current blog post. LinkTo, kept in ViewState, picks the target and defaults to Post.
 * GetHyperLink returns null when there is no data source, when Post is chosen but there is no
 * current post, or when the choice is not one of the listed cases.
 */
using System.Web.UI.WebControls;
using CommunityServer.Blogs.Components;
using CommunityServer.Controls;

namespace VelvaBex.CS.BrightCove.Controls
{
    public class BrightCoveVideoData : ObjectDataBase
    {
        protected override HyperLink GetHyperLink()
        {
            HyperLink link = null;

            if (DataSource != null)
            {
                switch (LinkTo)
                {
                    case BrightCoveVideoLinkTo.Post:
                        // For Post, the link needs a current WeblogPost in the control's context;
                        // without one no link is made, even though a video exists.
                        if (CSControlUtility.Instance().GetCurrent<WeblogPost>(this) != null)
                        { 
                            link = new HyperLink();
                            link.NavigateUrl = CSControlUtility.Instance().GetCurrent<WeblogPost>(this).ViewPostURL;
                        }
                        break;
                    case BrightCoveVideoLinkTo.Video:
                        link = new HyperLink();
                        // The remaining cases assume DataSource is a BrightCoveVideo; the as-cast
                        // gives null for anything else, and the property read then throws.
                        link.NavigateUrl = (DataSource as BrightCoveVideo).SourceURL;
                        break;
                    case BrightCoveVideoLinkTo.Link:
                        link = new HyperLink();
                        link.NavigateUrl = (DataSource as BrightCoveVideo).linkURL;
                        break;
                    case BrightCoveVideoLinkTo.VideoStill:
                        link = new HyperLink();
                        link.NavigateUrl = (DataSource as BrightCoveVideo).videoStillURL;
                        break;
                    case BrightCoveVideoLinkTo.VideoThumbnail:
                        link = new HyperLink();
                        link.NavigateUrl = (DataSource as BrightCoveVideo).thumbnailURL;
                        break;
                    case BrightCoveVideoLinkTo.FlashDownload:
                        link = new HyperLink();
                        link.NavigateUrl = (DataSource as BrightCoveVideo).FlashDownloadURL;
                        break;
                    default:
                        break;
                }
            }
            return link;
        }

        public BrightCoveVideoLinkTo LinkTo
        {
            get
            {
                object o = ViewState["LinkTo"];
                // An unset ViewState entry reads as Post, so a control with no LinkTo given links
                // to the current post.
                return (o == null) ? BrightCoveVideoLinkTo.Post : (BrightCoveVideoLinkTo)o;
            }
            set
            {
                ViewState["LinkTo"] = value;
            }
        }

        public override object DataSource
        {
            get
            {
                // The getter asks BCControlUtility for the video in this control's context on
                // every read, while the setter only passes the value on to the base class.
                return VelvaBex.CS.BrightCove.Components.BCControlUtility.GetCurrentVideo(this);
            }
            set
            {
                base.DataSource = value;
            }
        }

    }
}
