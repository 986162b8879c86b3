/*
 * Checks how BrightCoveFileViewer turns a link into player markup. The player id comes from the
 * bcpid path segment and the video id from bctid, and a zero width falls back to configured sizes.
 * A site resource file can replace the markup format, and other links give an empty string. xUnit
 * creates the class anew for each test, so each gets its own viewer.
 */
using System;
using System.IO;
using VelvaBex.CS.BrightCove.Components;
using Xunit;

namespace VelvaBex.CS.BrightCove.Tests
{
    public class ViewerTests
    {
        private readonly BrightCoveFileViewer _viewer = new BrightCoveFileViewer();

        [Fact]
        public void PlayerUrlGivesThePlayerHtml()
        {
            // Player id 1678718737 comes from "bcpid1678718737", and video id 998219257 from the
            // bctid parameter.
            string html = _viewer.GetRenderedViewer(new Uri("http://link.brightcove.com/services/player/bcpid1678718737?bctid=998219257"), 640, 360);

            Assert.Contains("<param name=\"width\" value=\"640\" />", html);
            Assert.Contains("<param name=\"height\" value=\"360\" />", html);
            Assert.Contains("<param name=\"playerID\" value=\"1678718737\" />", html);
            Assert.Contains("<param name=\"@videoPlayer\" value=\"998219257\" />", html);
        }

        [Fact]
        public void NoSizeTakesTheConfiguredDefaultsAndNoTitleGivesNull()
        {
            // A width of 0 makes both sizes come from configuration, 400 by 326, so the height of
            // 300 passed in is ignored. Without bctid, the video id is written as the literal
            // null.
            string html = _viewer.GetRenderedViewer(new Uri("http://link.brightcove.com/services/player/bcpid42"), 0, 300);

            Assert.Contains("<param name=\"width\" value=\"400\" />", html);
            Assert.Contains("<param name=\"height\" value=\"326\" />", html);
            Assert.Contains("<param name=\"@videoPlayer\" value=\"null\" />", html);
        }

        [Fact]
        public void SiteResourceOverridesTheFormat()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestResources.xml");
            // Here {0} and {1} are width and height and {2} and {3} are player and video id, so
            // 320, 240, 7 and 8 give the expected text.
            File.WriteAllText(file, "<resources><resource name=\"BrightCovePlayer\">player {2}/{3} at {0}x{1}</resource></resources>");
            try
            {
                Assert.Equal("player 7/8 at 320x240", _viewer.GetRenderedViewer(new Uri("http://link.brightcove.com/services/player/bcpid7?bctid=8"), 320, 240));
            }
            finally
            {
                // Deleted in finally so the other tests see the default format again.
                File.Delete(file);
            }
        }

        [Fact]
        public void OtherUrlGivesNothing()
        {
            // A link that is not a player link gives an empty string, not null.
            Assert.Equal("", _viewer.GetRenderedViewer(new Uri("http://www.youtube.com/watch?v=12345"), 400, 300));
        }
    }
}
