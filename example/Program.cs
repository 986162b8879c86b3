// The host's part: creates the plug-in's classes as Community Server would, binds them and prints what they render.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using CommunityServer.Blogs.Components;
using CommunityServer.Controls;
using Newtonsoft.Json;
using Telligent.DynamicConfiguration.Components;
using VelvaBex.CS.BrightCove.Components;
using VelvaBex.CS.BrightCove.Controls;

namespace VelvaBex.CS.BrightCove.Example
{
    /// <summary>
    /// Drives the plug-in's classes from the command line, with each mode building controls or
    /// calling methods outside a web request and writing the resulting markup or data to the
    /// console.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The first argument picks the mode and later arguments are read by position; a known mode
        /// returns 0, and an empty or unknown first argument prints the usage and returns 1.
        /// </summary>
        public static int Main(string[] args)
        {
            switch (args.Length == 0 ? "" : args[0])
            {
                case "viewer":
                    // Both sizes are parsed only when WIDTH and HEIGHT are both present: "viewer
                    // URL 480" gives 0 and 0, while "viewer URL 480 270" gives 480 and 270.
                    int width = args.Length > 3 ? int.Parse(args[2]) : 0, height = args.Length > 3 ? int.Parse(args[3]) : 0;
                    Console.WriteLine(new BrightCoveFileViewer().GetRenderedViewer(new Uri(args[1]), width, height));
                    return 0;
                case "find":
                    Find(args[1], args.Skip(2).ToArray());
                    return 0;
                case "fragment":
                    Fragment(args.Skip(1));
                    return 0;
                case "list":
                    // The whole array is passed on, so List reads the type from args[1].
                    List(args);
                    return 0;
                case "post":
                    // Leaving out VIDEOURL passes null, which ShowPost turns into a post without a
                    // video.
                    ShowPost(args[1], args.Length > 2 ? args[2] : null);
                    return 0;
                default:
                    Console.Error.WriteLine("usage: viewer URL [WIDTH HEIGHT] | find METHOD ARGS... | fragment [name=value ...] | list TYPE [VALUE] [PAGEINDEX] | post BODY [VIDEOURL]");
                    return 1;
            }
        }

        /// <summary>Calls the BrightCoveVideos method of that name that takes as many arguments as given ("null" for none, lists comma-separated).</summary>
        private static void Find(string method, string[] args)
        {
            // The first public method of BrightCoveVideos with this name and parameter count is
            // used, so overloads that differ only in parameter types cannot be chosen, and no
            // match makes First throw; invoking with a null target only works for static methods.
            MethodInfo call = typeof(BrightCoveVideos).GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length);
            // Each argument string is converted to the declared type of the parameter at the same
            // position.
            object[] values = call.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            object result = call.Invoke(null, values);
            // A result that is neither a result set nor a single video prints as "null", since
            // both casts use as.
            BrightCoveResultSet<BrightCoveVideo> set = result as BrightCoveResultSet<BrightCoveVideo>;
            if (set != null)
            {
                Console.WriteLine("total: {0}", set.TotalRecords);
                set.Items.ForEach(Print);
            }
            else
                Print(result as BrightCoveVideo);
        }

        /// <summary>
        /// The "null" check runs first, so the literal text null can never reach a string
        /// parameter. Enums are parsed by name, lists are split on commas (for example "12,34"
        /// becomes a List&lt;long&gt; of 12 and 34), and any other type goes through ChangeType.
        /// </summary>
        private static object Convert(string value, Type type)
        {
            if (value == "null")
                return null;
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (type == typeof(List<string>))
                return value.Split(',').ToList();
            if (type == typeof(List<long>))
                return value.Split(',').Select(long.Parse).ToList();
            return System.Convert.ChangeType(value, type);
        }

        private static void Print(BrightCoveVideo video)
        {
            // The id and name come first for quick reading, followed by the full JSON of the
            // video.
            Console.WriteLine(video == null ? "null" : video.id + " " + video.name + " " + JsonConvert.SerializeObject(video));
        }

        private static void Fragment(IEnumerable<string> savedValues)
        {
            // Each pair is split at its first '=', so "a=b=c" stores "b=c" under the key "a".
            BrightCoveVideoContentFragment fragment = new BrightCoveVideoContentFragment();
            // the values the admin saved; an option never saved falls back to the fragment's own default
            foreach (string pair in savedValues)
                fragment.Values[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);

            Console.WriteLine("{0}: {1}", fragment.FragmentName, fragment.FragmentDescription);
            // For each property group, this lists each property's id, data type and default, plus
            // its selectable values written as value=text.
            foreach (PropertyGroup group in fragment.GetPropertyGroups())
            {
                Console.WriteLine("[{0}] {1}", group.Id, group.Text);
                foreach (Property property in group.Properties)
                    Console.WriteLine("  {0} ({1}, default {2}) {3}", property.Id, property.DataType, property.DefaultValue,
                        string.Join(" ", property.SelectableValues.Select(v => v.Value + "=" + v.Text)));
            }
            // A bare Control serves as the container the fragment adds its content to. DataBind
            // must run before rendering, or the bound values would not be filled in.
            Control sidebar = new Control();
            fragment.AddContentControls(sidebar);
            sidebar.DataBind();
            Console.WriteLine(Render(sidebar));
        }

        private static void List(string[] args)
        {
            BrightCoveVideoList list = new BrightCoveVideoList();
            Pager pager = new Pager();
            // "none" sets no query, so the list binds with its own settings and the pager is not
            // printed.
            if (args[1] != "none")
            {
                BrightCoveVideoQuery query = new BrightCoveVideoQuery { QueryType = (BrightCoveVideoQueryType)Enum.Parse(typeof(BrightCoveVideoQueryType), args[1]) };
                int next = 2;
                // The All type takes no value argument, so the page index shifts one place left:
                // "list Text cats 1" searches "cats" with PageIndex 1, while "list All 1" gives
                // PageIndex 1.
                string value = query.QueryType == BrightCoveVideoQueryType.All ? null : args[next++];
                switch (query.QueryType)
                {
                    case BrightCoveVideoQueryType.Campaign: query.CampaignID = long.Parse(value); break;
                    case BrightCoveVideoQueryType.Text: query.SearchText = value; break;
                    case BrightCoveVideoQueryType.User: query.UserID = value; break;
                    // The template writes the given id as literal text when it is instantiated, in
                    // place of a real video id.
                    case BrightCoveVideoQueryType.Related:
                        // as a page's template would write the id of the video on show
                        query.VideoIDTemplate = new ItemTemplate((control, item) => control.Controls.Add(new LiteralControl(value)), control => { });
                        break;
                }
                query.PageSize = 2;
                query.PageIndex = args.Length > next ? int.Parse(args[next]) : 0;
                // The pager is handed to the query so that binding the list can fill it; it is
                // rendered only after the list has been bound.
                query.Pager = pager;
                list.QueryOverrides = query;
            }
            list.DataBind();
            Console.WriteLine(Render(list));
            if (list.QueryOverrides != null)
                Console.WriteLine(Render(pager));
        }

        private static void ShowPost(string body, string videoUrl)
        {
            // Both Body and FormattedBody get the raw text, and HasVideo is true only when a video
            // URL was given.
            WeblogPost post = new WeblogPost { Body = body, FormattedBody = body, HasVideo = videoUrl != null, VideoUrl = videoUrl, ViewPostURL = "http://www.example.com/blogs/post.aspx" };
            // The post is set as the DataItem of a list item, so the child controls added below
            // can bind to it.
            ListItemTemplateListItem postPage = new ListItemTemplateListItem { DataItem = post };
            // One name display is added for every LinkTo value, each preceded by a label, so all
            // the link variants appear side by side.
            foreach (BrightCoveVideoLinkTo linkTo in Enum.GetValues(typeof(BrightCoveVideoLinkTo)))
            {
                postPage.Controls.Add(new LiteralControl("\nBrightCoveVideoData LinkTo=" + linkTo + ": "));
                postPage.Controls.Add(new BrightCoveVideoData { Property = "name", LinkTo = linkTo });
            }
            foreach (VideoImageType imageType in Enum.GetValues(typeof(VideoImageType)))
            {
                postPage.Controls.Add(new LiteralControl("\nBrightCoveVideoImage " + imageType + ": "));
                // Every image type is rendered at the same 120 by 90 size.
                postPage.Controls.Add(new BrightCoveVideoImage { ImageType = imageType, Width = 120, Height = 90 });
            }
            postPage.DataBind();
            Console.WriteLine(Render(postPage));
        }

        /// <summary>
        /// Renders the control into an in-memory writer and returns the resulting markup as a
        /// string.
        /// </summary>
        private static string Render(Control control)
        {
            StringWriter writer = new StringWriter();
            control.RenderControl(new HtmlTextWriter(writer));
            return writer.ToString();
        }
    }
}
