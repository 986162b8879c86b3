// Stand-in for Community Server (Telligent's host program): the plain components that the plug-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Caching;
using System.Xml;

namespace CommunityServer.Components
{
    public class Post
    {
        public string Body { get; set; }
        public string FormattedBody { get; set; }
        public bool HasVideo { get; set; }
        public string VideoUrl { get; set; }
    }

    public enum EventType { Error }

    public static class EventLogs
    {
        /// <summary>Writes the event to standard error, where the host would keep its event log.</summary>
        public static void Write(string message, string category, int eventId, EventType type)
        {
            Console.Error.WriteLine("{0} {1} {2}: {3}", type, category, eventId, message);
        }
    }

    public static class CSCache
    {
        public static object Get(string key)
        {
            return HttpRuntime.Cache.Get(key);
        }

        public static void Insert(string key, object value, int seconds)
        {
            HttpRuntime.Cache.Insert(key, value, null, DateTime.UtcNow.AddSeconds(seconds), Cache.NoSlidingExpiration);
        }
    }

    public static class ResourceManager
    {
        public static string GetString(string name)
        {
            return GetString(name, "Resources.xml");
        }

        /// <summary>Reads a &lt;resource name="..."&gt; entry of an XML file beside the program; null when there is none.</summary>
        public static string GetString(string name, string fileName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (!File.Exists(path))
                return null;
            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement resource in document.GetElementsByTagName("resource"))
            {
                if (resource.GetAttribute("name") == name)
                    return resource.InnerText;
            }
            return null;
        }
    }

    public static class Globals
    {
        public static void ResizeImageHtml(System.Web.UI.WebControls.Image image, int height, int width)
        {
            image.Height = height;
            image.Width = width;
        }
    }

    /// <summary>One [Name:a:b...] part of a text: its ':'-separated pieces, piece 0 being the name.</summary>
    public class TextPart
    {
        private readonly string[] _pieces;

        public TextPart(string text)
        {
            _pieces = text.Split(':');
        }

        public string Name { get { return _pieces[0]; } }
        public int Count { get { return _pieces.Length; } }
        public string this[int index] { get { return _pieces[index]; } }
    }

    public static class TextPartManager
    {
        private static readonly Regex PartRegex = new Regex(@"\[([^\[\]]+)\]");

        public static List<TextPart> Parse(string text)
        {
            List<TextPart> parts = new List<TextPart>();
            if (text != null)
            {
                foreach (Match match in PartRegex.Matches(text))
                    parts.Add(new TextPart(match.Groups[1].Value));
            }
            return parts;
        }
    }

    public abstract class WebVideoFileViewer
    {
        public abstract string GetPreviewImageUrl();
        public abstract string GetRenderedViewer(Uri url, int width, int height);
    }
}

namespace CommunityServer.Blogs.Components
{
    public class WeblogPost : CommunityServer.Components.Post
    {
        public string ViewPostURL { get; set; }
    }
}
