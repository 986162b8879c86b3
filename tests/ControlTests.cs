using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using CommunityServer.Blogs.Components;
using CommunityServer.Controls;
using Telligent.DynamicConfiguration.Components;
using VelvaBex.CS.BrightCove.Controls;
using Xunit;

namespace VelvaBex.CS.BrightCove.Tests
{
    public class FragmentTests
    {
        /// <summary>
        /// Saved values come as alternating name and value, all strings as the host keeps them. An
        /// odd count throws IndexOutOfRangeException at the last name.
        /// </summary>
        private static string RenderFragment(params string[] savedValues)
        {
            BrightCoveVideoContentFragment fragment = new BrightCoveVideoContentFragment();
            for (int i = 0; i < savedValues.Length; i += 2)
                fragment.Values[savedValues[i]] = savedValues[i + 1];
            // The fragment adds its controls into this fresh container, so binding and rendering
            // the container covers everything it added.
            Control sidebar = new Control();
            fragment.AddContentControls(sidebar);
            return Host.BindAndRender(sidebar);
        }

        [Fact]
        public void TextListShowsTheChosenPropertyAndLink()
        {
            string html = RenderFragment("itemsInList", "2", "sortBy", "PLAYS_TOTAL", "sortOrder", "DESC",
                "displayProperty", "ShortDescription", "linkTarget", "Link", "listStyle", "SidebarVideos", "showThumbnail", "false");

            Assert.StartsWith("<ul class=\"SidebarVideos\">", html);
            Assert.Equal(new[] { "http://www.example.com/city", "http://www.example.com/trails" },
                Regex.Matches(html, "<li><a href=\"([^\"]+)\">").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains(">A night over the city in two minutes.</a></li>", html);
        }

        [Fact]
        public void ThumbnailModeShowsSizedImages()
        {
            string html = RenderFragment("itemsInList", "1", "sortBy", "CREATION_DATE", "sortOrder", "ASC", "showThumbnail", "true",
                "thumbnailWidth", "100", "thumbnailHeight", "75", "linkTarget", "FlashDownload", "displayProperty", "None");

            // Only one image, because itemsInList is 1.
            Assert.Single(Regex.Matches(html, "<img ").Cast<Match>());
            Assert.Contains("<a href=\"http://video.example.com/1003/video.flv\"><img src=\"http://video.example.com/1003/thumb.jpg\" style=\"border-width:0px;height:75px;width:100px;\" /></a>", html);
            // This checks the size of the element around the image. Its height differs from the
            // image's 75, so the two are set separately.
            Assert.Contains("width:100px;height:94px;", html);
            // With displayProperty None, the name of the shown video 1003 must not appear.
            Assert.DoesNotContain("Sailing Basics", html);
        }

        [Fact]
        public void UnsavedOptionsFollowTheConfiguredDefaults()
        {
            // With nothing saved, every option takes its default: 4 items, thumbnails on, plays
            // total descending. That is page 0 of the order whose page 1 LibraryTests sees as
            // 1005, 1001.
            string html = RenderFragment();

            // The pattern only counts links that wrap an image, so this also checks that
            // thumbnails are on by default.
            Assert.Equal(new[] { "1004", "1002", "1005", "1001" },
                Regex.Matches(html, @"bctid=(\d+)""><img").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void OptionsTakeTheirDefaultsFromTheConfiguration()
        {
            BrightCoveVideoContentFragment fragment = new BrightCoveVideoContentFragment();
            Property[] options = fragment.GetPropertyGroups().SelectMany(g => g.Properties).ToArray();

            Assert.Equal("Test videos", fragment.FragmentName);
            // Defaults are compared in group order, then property order. Reordering or adding an
            // option changes this array.
            Assert.Equal(new[] { "Test videos", "4", "True", "Name", "Video", "DESC", "PLAYS_TOTAL", "CommonSidebarList", "120", "90" },
                options.Select(p => p.DefaultValue));
        }
    }

    public class ListTests
    {
        /// <summary>
        /// The closing quote and &gt; make the id the end of the href, so each link counts once.
        /// </summary>
        private static readonly Regex VideoLink = new Regex(@"bctid=(\d+)"">");

        private static string[] Ids(string html)
        {
            return VideoLink.Matches(html).Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void WithoutOverridesListsAllVideos()
        {
            Assert.Equal(new[] { "1006", "1001", "1002", "1003", "1004", "1005" }, Ids(Host.BindAndRender(new BrightCoveVideoList())));
        }

        [Fact]
        public void QueryOverrideGivesThePageAndThePagerTheTotal()
        {
            Pager pager = new Pager();
            BrightCoveVideoList list = new BrightCoveVideoList();
            // Campaign 10 has three videos. Page index 1 of size 2 leaves only the third. The
            // pager gets the total of 3 and the index, not the page's count.
            list.QueryOverrides = new BrightCoveVideoQuery { QueryType = BrightCoveVideoQueryType.Campaign, CampaignID = 10, PageSize = 2, PageIndex = 1, Pager = pager };

            Assert.Equal(new[] { "1005" }, Ids(Host.BindAndRender(list)));
            Assert.Equal(3, pager.TotalRecords);
            Assert.Equal(1, pager.PageIndex);
        }

        [Fact]
        public void RelatedTakesTheVideoIdFromItsTemplate()
        {
            BrightCoveVideoList list = new BrightCoveVideoList();
            list.QueryOverrides = new BrightCoveVideoQuery
            {
                QueryType = BrightCoveVideoQueryType.Related,
                VideoIDTemplate = new ItemTemplate((control, item) => control.Controls.Add(new LiteralControl(" 1002 ")), control => { })
            };

            Assert.Equal(new[] { "1006" }, Ids(Host.BindAndRender(list)));
        }

        [Fact]
        public void QueryWithoutItsIdListsNothing()
        {
            // A campaign query without CampaignID, and a related query whose template gives no
            // number, both list nothing instead of throwing.
            BrightCoveVideoList campaign = new BrightCoveVideoList { QueryOverrides = new BrightCoveVideoQuery { QueryType = BrightCoveVideoQueryType.Campaign } };
            BrightCoveVideoList related = new BrightCoveVideoList();
            related.QueryOverrides = new BrightCoveVideoQuery
            {
                QueryType = BrightCoveVideoQueryType.Related,
                VideoIDTemplate = new ItemTemplate((control, item) => control.Controls.Add(new LiteralControl("none")), control => { })
            };

            Assert.Empty(Ids(Host.BindAndRender(campaign)));
            Assert.Empty(Ids(Host.BindAndRender(related)));
        }
    }

    public class PostTests
    {
        /// <summary>
        /// The video id is appended after bctid=.
        /// </summary>
        private const string PlayerUrl = "http://link.brightcove.com/services/player/bcpid1678718737?bctid=";

        private static string RenderInPost(WeblogPost post, params Control[] controls)
        {
            // The controls sit inside an item whose DataItem is the post.
            ListItemTemplateListItem postPage = new ListItemTemplateListItem { DataItem = post };
            foreach (Control control in controls)
                postPage.Controls.Add(control);
            return Host.BindAndRender(postPage);
        }

        private static string VideoName(WeblogPost post)
        {
            return RenderInPost(post, new BrightCoveVideoData { Property = "Name", LinkTo = BrightCoveVideoLinkTo.Nothing });
        }

        [Fact]
        public void VideoComesFromTheVideoUrl()
        {
            // Each of these three tests gives the post only one source of the video id.
            Assert.Equal("City Lights Timelapse", VideoName(new WeblogPost { HasVideo = true, VideoUrl = PlayerUrl + "1004", Body = "text", FormattedBody = "text" }));
        }

        [Fact]
        public void VideoComesFromAViewPartOfTheFormattedBody()
        {
            Assert.Equal("Sailing Basics", VideoName(new WeblogPost { Body = "text", FormattedBody = "Look [View:" + PlayerUrl + "1003:400:300] here" }));
        }

        [Fact]
        public void VideoComesFromAPlayerLinkInTheBody()
        {
            Assert.Equal("Trail Cooking", VideoName(new WeblogPost { Body = "<a href=\"" + PlayerUrl + "1006\">watch</a>", FormattedBody = "watch" }));
        }

        [Fact]
        public void EachLinkToGivesItsLink()
        {
            WeblogPost post = new WeblogPost { HasVideo = true, VideoUrl = PlayerUrl + "1001", ViewPostURL = "http://www.example.com/post/1" };
            BrightCoveVideoLinkTo[] targets = (BrightCoveVideoLinkTo[])Enum.GetValues(typeof(BrightCoveVideoLinkTo));
            // One link per LinkTo value, in enum order, each with the text "|".
            string html = RenderInPost(post, targets.Select(t => (Control)new BrightCoveVideoData { Text = "|", LinkTo = t }).ToArray());

            // The replace turns every link into "href|". The last target gives a lone "|", with
            // either an empty href or no link, hence the closing "||".
            Assert.Equal(PlayerUrl + "1001|http://www.example.com/post/1|http://video.example.com/1001/still.jpg|http://video.example.com/1001/thumb.jpg|"
                + "http://www.example.com/harbour|http://video.example.com/1001/video.flv||",
                Regex.Replace(html, "<a href=\"([^\"]*)\">\\|</a>", "$1|"));
        }

        [Fact]
        public void ImageShowsTheVideosPictureAndHidesWithoutOne()
        {
            Func<string, VideoImageType, string> image = (videoId, type) => RenderInPost(
                new WeblogPost { HasVideo = videoId != null, VideoUrl = videoId == null ? null : PlayerUrl + videoId, Body = "no video" },
                new BrightCoveVideoImage { ImageType = type, Width = 60, Height = 45 });

            Assert.Equal("<img src=\"http://video.example.com/1001/still.jpg\" style=\"border-width:0px;height:45px;width:60px;\" />", image("1001", VideoImageType.Still));
            // 1006 has no thumbnail, and a post without a video has none either. In both cases
            // nothing is rendered, not even an empty img.
            Assert.Equal("", image("1006", VideoImageType.Thumbnail));
            Assert.Equal("", image(null, VideoImageType.Thumbnail));
        }
    }
}
