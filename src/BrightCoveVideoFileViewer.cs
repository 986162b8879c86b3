/*
 * Turns a video URL into embeddable player HTML. The URL is tested against BrightCoveRegex. On a
 * match, a template comes from the configured resource string, or from the assembly's embedded
 * ViewerFormat resource when none is configured or the lookup returns empty. The template is then
 * filled with width, height, player id and title id in format slots 0 to 3. A URL that does not
 * match yields an empty string.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using CommunityServer.Components;
using System.Reflection;

namespace VelvaBex.CS.BrightCove.Components
{
    /// <summary>
    /// Renders the embedded player for video urls.
    /// </summary>
    public class BrightCoveFileViewer : WebVideoFileViewer
    {

        #region WebVideoFileViewer Members
        public override string GetPreviewImageUrl()
        {
            // No preview image is offered for these videos, so callers always get an empty string.
            return string.Empty;
        }

        public override string GetRenderedViewer(Uri url, int width, int height)
        {
            Match match = RegularExpressions.BrightCoveRegex.Match(url.ToString());
            if (match.Success)
            {
                //The flash player will set itself up at size 0,0. We don't want that.
                if (width <= 0 || height <= 0)
                {
                    // Both dimensions are replaced together, so width 400 with height 0 becomes
                    // the configured default width and default height.
                    width = BrightCoveConfiguration.Instance.DefaultPlayerWidth;
                    height = BrightCoveConfiguration.Instance.DefaultPlayerHeight;
                }
                string viewerHtml = null;

                if (!string.IsNullOrEmpty(BrightCoveConfiguration.Instance.ScriptResourceName))
                {
                    viewerHtml = ResourceManager.GetString(BrightCoveConfiguration.Instance.ScriptResourceName, BrightCoveConfiguration.Instance.ResourceFileName);
                }

                if (string.IsNullOrEmpty(viewerHtml))
                {
                    // Read the viewer format from the embedded resources
                    Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("VelvaBex.CS.BrightCove.Components.BrightCove.ViewerFormat.resource");
                    StreamReader reader = new StreamReader(s);
                    viewerHtml = reader.ReadToEnd();
                }

                // When the URL carries no title id, the template receives the literal text null in
                // slot 3.
                string titleId = "null";
                string playerId = match.Groups[RegularExpressions.PlayerIdGroup].Value;

                if (match.Groups[RegularExpressions.TitleIdGroup].Success)
                    titleId = match.Groups[RegularExpressions.TitleIdGroup].Value;

                
                return string.Format(viewerHtml, 
                    width,
                    height,
                    playerId,
                    titleId);
            }
            return string.Empty;
        } 
        #endregion

    }
}
