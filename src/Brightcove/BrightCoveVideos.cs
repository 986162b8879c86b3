using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CommunityServer.Components;

namespace VelvaBex.CS.BrightCove
{
    /// <summary>
    /// These calls are related to the metadata and mp4 files for Brightcove videos in your media library
    /// </summary>
    public static class BrightCoveVideos
    {

        #region Private Members
        /// <summary>
        /// Cache key for the cached finders. Every argument that shapes the request goes in, so
        /// each page, sort and field list gets its own entry. For example, page size 10, page 0,
        /// find_all_videos, no id, CREATION_DATE, ASC and fields ["name"] give
        /// "PS:10;PI:0;CMD:find_all_videos;ID:;ST:CREATION_DATE;SO:ASC;F:name,".
        /// </summary>
        static readonly string keyFormat = "PS:{0};PI:{1};CMD:{2};ID:{3};ST:{4};SO:{5};F:{6}"; 
        #endregion

        #region Public Find Methods
        /// <summary>
        /// Gets a list of all videos for a media library.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-all-videos">Brightcove Documentation</see>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindAllVideos(int pageSize, int pageNumber, BCSortByType sortBy, BCSortOrder sortOrder, List<string> fields)
        {
            // A hit is returned as is for up to the configured CacheLength. Only a miss reaches
            // the service.
            string cacheKey = CreateQueryKey(pageSize, pageNumber, "find_all_videos", null, sortBy, sortOrder, fields);
            BrightCoveResultSet<BrightCoveVideo> returnVideos = CSCache.Get(cacheKey) as BrightCoveResultSet<BrightCoveVideo>;

            if (returnVideos == null)
            {
                BrightCoveRequest request = new BrightCoveRequest();

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("command", "find_all_videos");
                dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
                // Asking for the item count makes the reply carry total_count, which
                // GetMultipleVideos copies into TotalRecords.
                dic.Add("get_item_count", bool.TrueString);


                // A null field list leaves fields out of the request. An empty list sends an empty
                // value.
                if (fields != null)
                {
                    dic.Add("fields", Implode(fields));
                }
                dic.Add("sort_order", sortOrder.ToString());
                dic.Add("sort_by", sortBy.ToString());
                // A negative page number or size, such as the -1 the short overloads pass, leaves
                // that parameter out of the request.
                if (pageNumber >= 0)
                {
                    dic.Add("page_number", pageNumber.ToString());
                }

                if (pageSize >= 0)
                {
                    dic.Add("page_size", pageSize.ToString());
                }

                JsonReader reader = request.Execute(dic);
                returnVideos = GetMultipleVideos(reader);

                // Whatever GetMultipleVideos returns is cached. This includes the empty set built
                // from an error reply, which is then served until CacheLength runs out.
                CSCache.Insert(cacheKey, returnVideos, BrightCoveConfiguration.Instance.CacheLength);
            }

            return returnVideos;
        }
        

        /// <summary>
        /// Gets a list of all videos uploaded into Brightcove by a given id number (user_id on the FTP upload).
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-videos-usingby-user-id">Brightcove Documentation</see>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByUserId(string userId, int pageSize, int pageNumber, BCSortByType sortBy, BCSortOrder sortOrder, List<string> fields)
        {
            // The user id goes into both the key and the request as given. A null id formats as an
            // empty segment in the key.
            string cacheKey = CreateQueryKey(pageSize, pageNumber, "find_videos_by_user_id", userId, sortBy, sortOrder, fields);
            BrightCoveResultSet<BrightCoveVideo> returnVideos = CSCache.Get(cacheKey) as BrightCoveResultSet<BrightCoveVideo>;

            if (returnVideos == null)
            {

                BrightCoveRequest request = new BrightCoveRequest();

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("command", "find_videos_by_user_id");
                dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
                dic.Add("user_id", userId);
                dic.Add("get_item_count", bool.TrueString);

                if (fields != null)
                {
                    dic.Add("fields", Implode(fields));
                }
                dic.Add("sort_order", sortOrder.ToString());
                dic.Add("sort_by", sortBy.ToString());

                if (pageNumber >= 0)
                {
                    dic.Add("page_number", pageNumber.ToString());
                }

                if (pageSize >= 0)
                {
                    dic.Add("page_size", pageSize.ToString());
                }
                JsonReader reader = request.Execute(dic);
                returnVideos = GetMultipleVideos(reader);

                CSCache.Insert(cacheKey, returnVideos, BrightCoveConfiguration.Instance.CacheLength);

            }


            return returnVideos;
        }

        /// <summary>
        /// Gets a list of all videos for a specific campaign id.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-videos-campaign-id">Brightcove Documentation</see>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByCampaignId(long campaignId, int pageSize, int pageNumber, BCSortByType sortBy, BCSortOrder sortOrder, List<string> fields)
        {

            string cacheKey = CreateQueryKey(pageSize, pageNumber, "find_videos_by_campaign_id", campaignId, sortBy, sortOrder, fields);
            BrightCoveResultSet<BrightCoveVideo> returnVideos = CSCache.Get(cacheKey) as BrightCoveResultSet<BrightCoveVideo>;

            if (returnVideos == null)
            {
                BrightCoveRequest request = new BrightCoveRequest();

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("command", "find_videos_by_campaign_id");
                dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
                dic.Add("campaign_id", campaignId.ToString());
                dic.Add("get_item_count", bool.TrueString);


                if (fields != null)
                {
                    dic.Add("fields", Implode(fields));
                }

                dic.Add("sort_order", sortOrder.ToString());
                dic.Add("sort_by", sortBy.ToString());

                if (pageNumber >= 0)
                {
                    dic.Add("page_number", pageNumber.ToString());
                }

                if (pageSize >= 0)
                {
                    dic.Add("page_size", pageSize.ToString());
                }

                JsonReader reader = request.Execute(dic);
                returnVideos = GetMultipleVideos(reader);

                CSCache.Insert(cacheKey, returnVideos, BrightCoveConfiguration.Instance.CacheLength);

            }

            return returnVideos;
        }

        /// <summary>
        /// Gets list of videos based on your search criteria. Before using this command you must have Text Searches enabled. 
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-videos-matching-text">Brightcove Documentation</see>
        /// <param name="text">the text term you wish to search videos on.</param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByText(string text, int pageSize, int pageNumber, BCSortByType sortBy, BCSortOrder sortOrder, List<string> fields)
        {
            // The key comparison is exact, so search texts differing only in case or spacing get
            // separate cache entries.
            string cacheKey = CreateQueryKey(pageSize, pageNumber, "find_videos_by_text", text, sortBy, sortOrder, fields);
            BrightCoveResultSet<BrightCoveVideo> returnVideos = CSCache.Get(cacheKey) as BrightCoveResultSet<BrightCoveVideo>;

            if (returnVideos == null)
            {
                BrightCoveRequest request = new BrightCoveRequest();

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("command", "find_videos_by_text");
                dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
                dic.Add("text", text);
                dic.Add("get_item_count", bool.TrueString);

                if (fields != null)
                {
                    dic.Add("fields", Implode(fields));
                }

                dic.Add("sort_order", sortOrder.ToString());
                dic.Add("sort_by", sortBy.ToString());

                if (pageNumber >= 0)
                {
                    dic.Add("page_number", pageNumber.ToString());
                }

                if (pageSize >= 0)
                {
                    dic.Add("page_size", pageSize.ToString());
                }

                JsonReader reader = request.Execute(dic);
                returnVideos = GetMultipleVideos(reader);

                CSCache.Insert(cacheKey, returnVideos, BrightCoveConfiguration.Instance.CacheLength);

            }

            return returnVideos;
        }

        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByTags(string and_tags, string or_tags)
        {
            // Short overloads pass -1 for paging, so no paging is sent, and they use creation date
            // ascending with no field list.
            return FindVideosByTags(and_tags, or_tags, -1, -1, BCSortByType.CREATION_DATE , BCSortOrder.ASC, null);
        }

        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByTags(string and_tags, string or_tags, int pageSize, int pageNumber)
        {
            return FindVideosByTags(and_tags, or_tags, pageSize, pageNumber, BCSortByType.CREATION_DATE, BCSortOrder.ASC, null);
        }

        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByTags(string and_tags, string or_tags, int pageSize, int pageNumber, BCSortByType sortBy, BCSortOrder sortOrder)
        {
            return FindVideosByTags(and_tags, or_tags, pageSize, pageNumber, sortBy, sortOrder, null);
        }

        /// <summary>
        /// Gets a list of all videos associated with any and/or all tags. Note that tags are case sensitive.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-videos-all-tags">Brightcove Documentation</see>
        /// <param name="and_tags">a comma-seperated list of tags that must all be matched</param>
        /// <param name="or_tags">a comma-seperated list of tags that can be matched by any tag</param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByTags(string and_tags, string or_tags, int pageSize, int pageNumber, BCSortByType sortBy, BCSortOrder sortOrder , List<string> fields)
        {
            // This finder is not cached, so every call sends a request. Both tag parameters are
            // added whatever their value.
            BrightCoveRequest request = new BrightCoveRequest();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("command", "find_videos_by_tags");
            dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
            dic.Add("and_tags", and_tags);
            dic.Add("or_tags", or_tags);
            dic.Add("get_item_count", bool.TrueString);

            if (fields != null)
            {
                dic.Add("fields", Implode(fields));
            }

            dic.Add("sort_order", sortOrder.ToString());
            dic.Add("sort_by", sortBy.ToString());

            if (pageNumber >= 0)
            {
                dic.Add("page_number", pageNumber.ToString());
            }

            if (pageSize >= 0)
            {
                dic.Add("page_size", pageSize.ToString());
            }

            JsonReader reader = request.Execute(dic);
            return GetMultipleVideos(reader);
        }

        public static BrightCoveResultSet<BrightCoveVideo> FindRelatedVideos(long videoId)
        {
            // Passing -1 leaves paging out of the request.
            return FindRelatedVideos(videoId, -1, -1, null);
        }

        public static BrightCoveResultSet<BrightCoveVideo> FindRelatedVideos(long videoId, int pageSize, int pageNumber)
        {
            return FindRelatedVideos(videoId, pageSize, pageNumber, null);
        }

        /// <summary>
        /// Gets basic information for the videos related to a video id.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-related-videos">Brightcove Documentation</see>
        /// <param name="videoId"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindRelatedVideos(long videoId, int pageSize, int pageNumber, List<string> fields)
        {
            // No sort is sent for related videos. The key uses a fixed CREATION_DATE and ASC, so
            // entries differ only by video id, paging and fields.
            string cacheKey = CreateQueryKey(pageSize, pageNumber, "find_related_videos", videoId, BCSortByType.CREATION_DATE, BCSortOrder.ASC, fields);
            BrightCoveResultSet<BrightCoveVideo> returnVideos = CSCache.Get(cacheKey) as BrightCoveResultSet<BrightCoveVideo>;

            if (returnVideos == null)
            {
                BrightCoveRequest request = new BrightCoveRequest();

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("command", "find_related_videos");
                dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
                dic.Add("video_id", videoId.ToString());
                dic.Add("get_item_count", bool.TrueString);

                if (fields != null)
                {
                    dic.Add("fields", Implode(fields));
                }

                if (pageNumber >= 0)
                {
                    dic.Add("page_number", pageNumber.ToString());
                }

                if (pageSize >= 0)
                {
                    dic.Add("page_size", pageSize.ToString());
                }

                JsonReader reader = request.Execute(dic);
                returnVideos = GetMultipleVideos(reader);

                CSCache.Insert(cacheKey, returnVideos, BrightCoveConfiguration.Instance.CacheLength);

            }
            return returnVideos;
        }

        /// <summary>
        /// Provides basic information for a set of up to 50 Brightcove video Ids. Note that the order of the video objects returned may not be in the same order as the ids you provided.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-multiple-videos-id">Brightcove Documentation</see>
        /// <param name="videoIds">list of video ids</param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByIds(List<long> videoIds)
        {
            return FindVideosByIds(videoIds, null);
        }

        /// <summary>
        /// Provides basic information for a set of up to 50 Brightcove video Ids. Note that the order of the video objects returned may not be in the same order as the ids you provided.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-multiple-videos-id">Brightcove Documentation</see>
        /// <param name="videoIds">list of video ids</param>
        /// <param name="fields">list of fields to return with each video object.</param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByIds(List<long> videoIds, List<string> fields)
        {
            // Not cached. videoIds must not be null, since Implode iterates it. Ids are sent
            // comma-joined with a trailing comma: 5 and 7 give "5,7,".
            BrightCoveRequest request = new BrightCoveRequest();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("command", "find_videos_by_ids");
            dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
            dic.Add("video_ids", Implode(videoIds));

            if (fields != null)
            {
                dic.Add("fields", Implode(fields));
            }

            JsonReader reader = request.Execute(dic);
            return GetMultipleVideos(reader);
        }

        /// <summary>
        /// Provides basic information for a set of up to 50 Brightcove reference Ids. Note that the order of the video objects returned may not be in the same order as the ids you provided.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-multiple-videos-id">Brightcove Documentation</see>
        /// <param name="referenceIds">list of reference ids</param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByReferenceIds(List<string> referenceIds)
        {
            return FindVideosByReferenceIds(referenceIds, null);
        }

        /// <summary>
        /// Provides basic information for a set of up to 50 Brightcove reference Ids. Note that the order of the video objects returned may not be in the same order as the ids you provided.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-multiple-videos-id">Brightcove Documentation</see>
        /// <param name="referenceIds">list of reference ids</param>
        /// <param name="fields">list of fields to return with each video object.</param>
        /// <returns></returns>
        public static BrightCoveResultSet<BrightCoveVideo> FindVideosByReferenceIds(List<string> referenceIds, List<string> fields)
        {
            // Not cached. referenceIds must not be null, since Implode iterates it.
            BrightCoveRequest request = new BrightCoveRequest();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("command", "find_videos_by_reference_ids");
            dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
            dic.Add("reference_ids", Implode(referenceIds));

            if (fields != null)
            {
                dic.Add("fields", Implode(fields));
            }

            JsonReader reader = request.Execute(dic);
            return GetMultipleVideos(reader);
        }

        /// <summary>
        /// Provides video information for a video based on its Brightcove video ID.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-video-id">Brightcove Documentation</see>
        /// <param name="videoId">The unique id of the video. </param>
        /// <returns></returns>
        public static BrightCoveVideo FindVideoById(long videoId)
        {
            return FindVideoById(videoId, null);
        }

        /// <summary>
        /// Provides video information for a video based on its Brightcove video ID.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-video-id">Brightcove Documentation</see>
        /// <param name="videoId">The unique id of the video. </param>
        /// <param name="fields">list of fields to return with the object.</param>
        /// <returns></returns>
        public static BrightCoveVideo FindVideoById(long videoId, List<string> fields)
        {
            // Not cached. A reply that does not start with an object yields null.
            BrightCoveRequest request = new BrightCoveRequest();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("command", "find_video_by_id");
            dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
            dic.Add("video_id", videoId.ToString());

            if (fields != null)
            {
                dic.Add("fields", Implode(fields));
            }

            JsonReader reader = request.Execute(dic);
            return GetSingleVideo(reader);
        }

        /// <summary>
        /// Extracts the video id from the video url. The url must be a bright cove url and there must be a titleid in the url
        /// </summary>
        /// <param name="videoUrl"></param>
        /// <returns></returns>
        public static BrightCoveVideo GetVideoFromUrl(string videoUrl)
        {
            // The well-formedness check comes first, so a relative or malformed url throws here
            // instead of returning null.
            if (!Uri.IsWellFormedUriString(videoUrl,UriKind.Absolute))
                throw new InvalidOperationException("The video url must be a properly formed absolute url to the video");

            if (RegularExpressions.BrightCoveRegex.IsMatch(videoUrl))
            {
                long id;

                // The title id group must hold a whole number. When the url has no title id, the
                // group's value is empty, TryParse fails, and null is returned without a request.
                if (long.TryParse(RegularExpressions.BrightCoveRegex.Match(videoUrl).Groups[RegularExpressions.TitleIdGroup].Value, out id))
                    return FindVideoById(id);
            }
            return null;
        }

        /// <summary>
        /// Provides video information for a video based on its Brightcove reference ID.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-videos-referenceid">Brightcove Documentation</see>
        /// <param name="referenceId">the unique reference id of the video.</param>
        /// <returns></returns>
        public static BrightCoveVideo FindVideoByReferenceId(string referenceId)
        {
            return FindVideoByReferenceId(referenceId, null);
        }

        /// <summary>
        /// Provides video information for a video based on its Brightcove reference ID.
        /// </summary>
        /// <see cref="http://support.brightcove.com/en/video-cloud/docs/find-videos-referenceid">Brightcove Documentation</see>
        /// <param name="referenceId">the unique reference id of the video.</param>
        /// <param name="fields">list of fields to return with the object.</param>
        /// <returns></returns>
        public static BrightCoveVideo FindVideoByReferenceId(string referenceId, List<string> fields)
        {
            // Not cached. A reply that does not start with an object yields null.
            BrightCoveRequest request = new BrightCoveRequest();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("command", "find_video_by_reference_id");
            dic.Add("token", BrightCoveConfiguration.Instance.ReadToken);
            dic.Add("reference_id", referenceId);

            if (fields != null)
            {
                dic.Add("fields", Implode(fields));
            }

            JsonReader reader = request.Execute(dic);
            return GetSingleVideo(reader);
        } 
        #endregion

        #region Private Static Methods
        /// <summary>
        /// Reads a reply shaped {"items":[{...},...], ..., "total_count":n}. Videos are read only
        /// when items is the first property, and an error first property is logged instead. Any
        /// other shape leaves Items empty.
        /// </summary>
        private static BrightCoveResultSet<BrightCoveVideo> GetMultipleVideos(JsonReader reader)
        {
            BrightCoveResultSet<BrightCoveVideo> returnVideos = new BrightCoveResultSet<BrightCoveVideo>();
            reader.Read();
            if (reader.TokenType == JsonToken.StartObject)
            {
                reader.Read();
                if (reader.TokenType == JsonToken.PropertyName)
                {
                    if (reader.Value.ToString() == "items")
                    {
                        reader.Read();
                        if (reader.TokenType == JsonToken.StartArray)
                        {
                            reader.Read();
                            while (reader.TokenType == JsonToken.StartObject)
                            {
                                // Each BrightCoveVideo constructor consumes one whole object and
                                // leaves the reader on the next token, so the loop ends on the
                                // array's EndArray.
                                BrightCoveVideo video = new BrightCoveVideo(reader);
                                returnVideos.Items.Add(video);
                            }
                        }
                    }
                    else if (reader.Value.ToString() == "error")
                    {
                        reader.Read();
                        EventLogs.Write(string.Format("Error: {0}", reader.Value), "BrightCove", 80001, EventType.Error); 
                    }
                }
            }

            // The rest of the reply is scanned to the end for total_count, so its position after
            // items does not matter. The value must parse as an int.
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.PropertyName && reader.Value.ToString() == "total_count")
                {
                    reader.Read();
                    returnVideos.TotalRecords = int.Parse(reader.Value.ToString());
                }
            }
            return returnVideos;
        }

        /// <summary>
        /// The reply must begin with an object. Otherwise the first token's value is logged and
        /// null is returned.
        /// </summary>
        private static BrightCoveVideo GetSingleVideo(JsonReader reader)
        {
            BrightCoveVideo returnVideo = null;
            reader.Read();
            if (reader.TokenType == JsonToken.StartObject)
            {
                returnVideo = new BrightCoveVideo(reader);
            }
            else 
            {
                EventLogs.Write(string.Format("Error: {0}", reader.Value), "BrightCove", 80001, EventType.Error); 
            }
            return returnVideo;
        }

        /// <summary>
        /// Appends a comma after every item, including the last: ["a","b"] gives "a,b,". An empty
        /// list gives an empty string, and a null list makes foreach throw NullReferenceException.
        /// </summary>
        private static string Implode(List<string> values)
        {
            string imploded = "";
            foreach (string s in values)
            {
                imploded += s + ",";
            }
            return imploded;
        }

        private static string Implode(List<long> values)
        {
            string imploded = "";
            foreach (long s in values)
            {
                imploded += s.ToString() + ",";
            }
            return imploded;
        }

        private static string CreateQueryKey(int pageSize, int pageIndex, string command, object id, BCSortByType sortType, BCSortOrder sortOrder, List<string> fields)
        {
            // A null id or field list formats as an empty segment, so a null field list and an
            // empty one give the same key.
            return string.Format(keyFormat, pageSize, pageIndex, command, id, sortType, sortOrder, fields == null ? null : Implode(fields));
        } 
        #endregion
    }
}
