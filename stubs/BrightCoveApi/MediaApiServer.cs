// Stand-in for Brightcove's Media API read service: a small console server (HttpListener on 127.0.0.1) that answers,
// from the videos in videos.json, the read commands that BrightCoveVideos sends.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrightCoveApi
{
    public class MediaApiServer
    {
        /// <summary>The fields of a video that an answer may carry; videos.json also holds userId and campaignId.</summary>
        private static readonly string[] VideoFields =
        {
            "id", "name", "shortDescription", "longDescription", "creationDate", "publishedDate", "lastModifiedDate",
            "linkURL", "linkText", "tags", "videoStillURL", "thumbnailURL", "referenceId", "length", "economics",
            "customFields", "cuePoints", "playsTotal", "playsTrailingWeek", "FLVURL"
        };

        private static readonly Dictionary<string, string> SortFields = new Dictionary<string, string>
        {
            { "PUBLISH_DATE", "publishedDate" }, { "CREATION_DATE", "creationDate" }, { "MODIFIED_DATE", "lastModifiedDate" },
            { "PLAYS_TOTAL", "playsTotal" }, { "PLAYS_TRAILING_WEEK", "playsTrailingWeek" }
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<JObject> _videos;

        public MediaApiServer(int port, string readToken, string videosFile)
        {
            ReadToken = readToken;
            _videos = JArray.Parse(File.ReadAllText(videosFile)).Cast<JObject>().ToList();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        /// <summary>The read token that the server accepts.</summary>
        public string ReadToken { get; set; }

        public static void Main(string[] args)
        {
            string videos = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "videos.json");
            MediaApiServer server = new MediaApiServer(int.Parse(args[0]), args[1], videos);
            server._listener.Start();
            Console.WriteLine("Media API stand-in listening on http://127.0.0.1:{0}/", args[0]);
            server.Serve();
        }

        /// <summary>Starts answering on a background thread.</summary>
        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string answer;
                try
                {
                    answer = Answer(context.Request.QueryString);
                }
                catch (Exception e)
                {
                    answer = Error(e.Message);
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>The JSON answer to one read command.</summary>
        public string Answer(NameValueCollection query)
        {
            if (query["token"] != ReadToken)
                return Error("invalid token");

            IEnumerable<JObject> found;
            switch (query["command"])
            {
                case "find_all_videos":
                    found = _videos;
                    break;
                case "find_videos_by_user_id":
                    found = _videos.Where(v => (string)v["userId"] == query["user_id"]);
                    break;
                case "find_videos_by_campaign_id":
                    found = _videos.Where(v => (string)v["campaignId"] == query["campaign_id"]);
                    break;
                case "find_videos_by_text":
                    string text = query["text"] ?? "";
                    found = _videos.Where(v => new[] { "name", "shortDescription", "longDescription" }
                        .Any(f => ((string)v[f] ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0));
                    break;
                case "find_videos_by_tags":
                    string[] andTags = Split(query["and_tags"]), orTags = Split(query["or_tags"]);
                    found = _videos.Where(v => andTags.All(Tags(v).Contains) && (orTags.Length == 0 || orTags.Any(Tags(v).Contains)));
                    break;
                case "find_related_videos":
                    // related: the other videos that share a tag with the given one
                    JObject video = Find("id", query["video_id"]);
                    found = video == null ? new JObject[0] : _videos.Where(v => v != video && Tags(v).Intersect(Tags(video)).Any());
                    break;
                case "find_videos_by_ids":
                    found = _videos.Where(v => Split(query["video_ids"]).Contains((string)v["id"]));
                    break;
                case "find_videos_by_reference_ids":
                    found = _videos.Where(v => Split(query["reference_ids"]).Contains((string)v["referenceId"]));
                    break;
                case "find_video_by_id":
                    return Select(Find("id", query["video_id"]), query["fields"]).ToString(Formatting.None);
                case "find_video_by_reference_id":
                    return Select(Find("referenceId", query["reference_id"]), query["fields"]).ToString(Formatting.None);
                default:
                    return Error("unknown command " + query["command"]);
            }
            return List(found, query).ToString(Formatting.None);
        }

        private static JObject List(IEnumerable<JObject> found, NameValueCollection query)
        {
            string sortField;
            if (query["sort_by"] != null && SortFields.TryGetValue(query["sort_by"], out sortField))
            {
                found = query["sort_order"] == "DESC"
                    ? found.OrderByDescending(v => (long?)v[sortField])
                    : found.OrderBy(v => (long?)v[sortField]);
            }
            List<JObject> all = found.ToList();
            int pageSize = query["page_size"] == null ? 100 : int.Parse(query["page_size"]);
            int pageNumber = query["page_number"] == null ? 0 : int.Parse(query["page_number"]);
            bool count = string.Equals(query["get_item_count"], "true", StringComparison.OrdinalIgnoreCase);

            return new JObject(
                new JProperty("items", new JArray(all.Skip(pageNumber * pageSize).Take(pageSize).Select(v => Select(v, query["fields"])))),
                new JProperty("page_number", pageNumber),
                new JProperty("page_size", pageSize),
                new JProperty("total_count", count ? all.Count : -1));
        }

        /// <summary>The video with only the asked fields (all that an answer carries when none are asked); null stays null.</summary>
        private static JToken Select(JObject video, string fields)
        {
            if (video == null)
                return JValue.CreateNull();
            string[] asked = Split(fields);
            return new JObject(VideoFields.Where(f => video[f] != null && (asked.Length == 0 || asked.Contains(f)))
                .Select(f => new JProperty(f, video[f])));
        }

        private JObject Find(string field, string value)
        {
            return _videos.FirstOrDefault(v => (string)v[field] == value);
        }

        private static IEnumerable<string> Tags(JObject video)
        {
            return video["tags"] == null ? new string[0] : video["tags"].Values<string>();
        }

        private static string[] Split(string list)
        {
            return (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Error(string message)
        {
            return new JObject(new JProperty("error", message)).ToString(Formatting.None);
        }
    }
}
