/*
 * Renders an image for a BrightCove video inside a wrapped content control. The video is looked up
 * as the current video, and the image URL comes from its thumbnail or its still, depending on
 * ImageType. The control hides itself when there is no video or no URL. Display settings live in
 * ViewState, and unset sizes read as -1 so resizing is skipped.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using CommunityServer.Components;
using CommunityServer.Controls;

namespace VelvaBex.CS.BrightCove.Controls
{
    public class BrightCoveVideoImage : WrappedContentBase
    {
        /// <summary>
        /// Builds the image as the control's default content; when there is nothing to show, it
        /// clears AutomatedVisible instead of throwing.
        /// </summary>
        protected override void BindDefaultContent(Control control, IDataItemContainer dataItemContainer)
        {
            if (DataSource != null)
            {
                BrightCoveVideo video = DataSource as BrightCoveVideo;
                CommunityServer.Controls.Image image = new CommunityServer.Controls.Image();

                // Only the URL that matches ImageType is used, so a Still setting with an empty
                // still URL does not fall back to the thumbnail.
                if (ImageType == VideoImageType.Thumbnail && !string.IsNullOrEmpty(video.thumbnailURL))
                    image.ImageUrl = video.thumbnailURL;
                else if (ImageType == VideoImageType.Still && !string.IsNullOrEmpty(video.videoStillURL))
                    image.ImageUrl = video.videoStillURL;

                // The image is still added below even when the control is hidden.
                if (string.IsNullOrEmpty(image.ImageUrl))
                    AutomatedVisible = false;

                // Both sizes must be set; with Height 100 and Width unset (-1), the image keeps
                // its natural size.
                if (Height > 0 && Width > 0)
                    Globals.ResizeImageHtml(image, Height, Width);
                
                image.BorderWidth = BorderWidth;

                control.Controls.Add(image);

            }
            else
                AutomatedVisible = false;
        }

        public VideoImageType ImageType
        {
            get
            {
                // An unset entry gives an empty nullable, so Thumbnail is the default.
                VideoImageType? t = (VideoImageType?)ViewState["ImageType"];

                if (!t.HasValue)
                    return VideoImageType.Thumbnail;
                return t.Value;
            }
            set
            {
                ViewState["ImageType"] = value;
            }
        }

        [System.ComponentModel.DefaultValue(0)]
        public virtual int BorderWidth
        {
            get
            {
                return (ViewState["BorderWidth"] != null) ?
                    (int)ViewState["BorderWidth"] :
                    0;
            }
            set
            {
                ViewState["BorderWidth"] = value;
            }
        }

        public virtual int Height
        {
            get
            {
                int? height = (int?)ViewState["Height"];
                return (height == null) ? -1 : height.Value;

            }
            set { ViewState["Height"] = value; }
        }

        public virtual int Width
        {
            get
            {
                int? width = (int?)ViewState["Width"];
                return (width == null) ? -1 : width.Value;

            }
            set { ViewState["Width"] = value; }
        }

        public override object DataSource
        {
            get
            {
                // Reads come from the current-video lookup, not from the value given to the
                // setter.
                return VelvaBex.CS.BrightCove.Components.BCControlUtility.GetCurrentVideo(this);
            }
            set
            {
                base.DataSource = value;
            }
        }



    }
}
