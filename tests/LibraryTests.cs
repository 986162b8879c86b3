/*
 * Runs the BrightCoveVideos calls against the shared server and the data in videos.json. Covers
 * paging, sorting, field lists, caching, wrong-token handling, URL checks and configuration
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace VelvaBex.CS.BrightCove.Tests
{
    public class LibraryTests
    {
        public LibraryTests()
        {
            // Reading the field starts the server through Host's static initializer before any
            // library call.
            GC.KeepAlive(Host.MediaApi);
        }

        [Fact]
        public void ListCallPagesSortsAndCounts()
        {
            // The second page of two videos ordered by total plays, highest first, holds 1005 then
            // 1001. TotalRecords still counts all six videos, not just the page.
            BrightCoveResultSet<BrightCoveVideo> videos = BrightCoveVideos.FindAllVideos(2, 1, BCSortByType.PLAYS_TOTAL, BCSortOrder.DESC, null);

            Assert.Equal(new long[] { 1005, 1001 }, videos.Items.Select(v => v.id));
            Assert.Equal(6, videos.TotalRecords);
        }

        [Fact]
        public void ListCallWithOtherFieldsIsNotServedFromTheCache()
        {
            // This call fills the cache for the id-only field list. If the field list were not
            // part of the cache key, the next call would return this result, whose items carry no
            // name.
            BrightCoveVideos.FindAllVideos(3, 0, BCSortByType.MODIFIED_DATE, BCSortOrder.ASC, new List<string> { "id" });
            BrightCoveResultSet<BrightCoveVideo> named = BrightCoveVideos.FindAllVideos(3, 0, BCSortByType.MODIFIED_DATE, BCSortOrder.ASC, new List<string> { "id", "name" });

            Assert.Equal("Trail Cooking", named.Items[0].name);
        }

        [Fact]
        public void LookUpsGiveTheVideoOrNull()
        {
            // The video id, 1003, comes from the bctid query parameter of the player URL.
            BrightCoveVideo video = BrightCoveVideos.GetVideoFromUrl("http://link.brightcove.com/services/player/bcpid1678718737?bctid=1003");

            Assert.Equal("Sailing Basics", video.name);
            Assert.Equal(new[] { "boats", "lessons" }, video.tags);
            Assert.Equal(new DateTime(2010, 1, 25, 14, 33, 20), video.publishedDate);
            Assert.Equal("http://video.example.com/1003/video.flv", video.FlashDownloadURL);
            Assert.Equal(1002, BrightCoveVideos.FindVideoByReferenceId("ref-trail").id);
            // An unknown reference id gives null rather than throwing.
            Assert.Null(BrightCoveVideos.FindVideoByReferenceId("no-such-reference"));
        }

        [Fact]
        public void WrongTokenIsLoggedAndGivesAnEmptyResult()
        {
            TextWriter standardError = Console.Error;
            StringWriter log = new StringWriter();
            // The error log is captured, and the server's token is set to something other than the
            // configured one, so every request is rejected.
            Console.SetError(log);
            Host.MediaApi.ReadToken = "another-token";
            try
            {
                Assert.Empty(BrightCoveVideos.FindVideosByTags("boats", null).Items);
                // A failed lookup by id gives a video whose id is left at 0 rather than null.
                Assert.Equal(0, BrightCoveVideos.FindVideoById(1001).id);
            }
            finally
            {
                // Restoring in finally keeps the shared server usable for later tests, even if an
                // assertion above fails.
                Host.MediaApi.ReadToken = BrightCoveConfiguration.Instance.ReadToken;
                Console.SetError(standardError);
            }
            // Each of the two failed calls must log its own error code, 80001 and -80000, with the
            // server's message.
            Assert.Contains("Error BrightCove 80001: Error: invalid token", log.ToString());
            Assert.Contains("Error BrightCove -80000: Error: invalid token", log.ToString());
        }

        [Fact]
        public void RepeatedCallIsServedFromTheCache()
        {
            BrightCoveResultSet<BrightCoveVideo> first = BrightCoveVideos.FindVideosByUserId("u2", 10, 0, BCSortByType.PUBLISH_DATE, BCSortOrder.ASC, null);
            // Once the token is broken, any real request would fail. The same instance coming back
            // therefore shows the second call was served from the cache.
            Host.MediaApi.ReadToken = "another-token";
            try
            {
                Assert.Same(first, BrightCoveVideos.FindVideosByUserId("u2", 10, 0, BCSortByType.PUBLISH_DATE, BCSortOrder.ASC, null));
                // Ordered by publish date ascending, the videos of user u2 are 1002 then 1004.
                Assert.Equal(new long[] { 1002, 1004 }, first.Items.Select(v => v.id));
            }
            finally
            {
                Host.MediaApi.ReadToken = BrightCoveConfiguration.Instance.ReadToken;
            }
        }

        [Fact]
        public void VideoUrlMustBeAbsolute()
        {
            // A relative player URL must throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => BrightCoveVideos.GetVideoFromUrl("/services/player/bcpid1?bctid=1003"));
        }

        [Fact]
        public void ConfigurationTakesItsValuesAndDefaults()
        {
            BrightCoveConfiguration configuration = BrightCoveConfiguration.Instance;

            Assert.Equal("test-read-token", configuration.ReadToken);
            Assert.Equal(900, configuration.CacheLength);
            // SourceURL is the configured player URL with the video id appended as bctid.
            Assert.Equal("http://link.brightcove.com/services/player/bcpid1678718737?bctid=5", new BrightCoveVideo { id = 5 }.SourceURL);
            // The expected pattern is the library's own BrightCoveRegex.
            Assert.Equal(RegularExpressions.BrightCoveRegex.ToString(), configuration.FindVideoRegularExpression);
        }
    }
}
