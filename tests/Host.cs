/*
 * Starts one Media API server for the whole test run, on the port of the configured service URL,
 * with the configured read token, serving the videos listed in videos.json from the test output
 * directory. It also binds and renders Web Forms controls to a string. Tests run one at a time
 * because some change the server's token and Console.Error.
 */
using System;
using System.IO;
using System.Web.UI;
using BrightCoveApi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelvaBex.CS.BrightCove.Tests
{
    /// <summary>What the host does around the plug-in in the tests: the Media API stand-in on the configured port, and rendering.</summary>
    internal static class Host
    {
        /// <summary>
        /// Set up by the static initializer, so the server is created and started once for the
        /// AppDomain.
        /// </summary>
        public static readonly MediaApiServer MediaApi = StartMediaApi();

        private static MediaApiServer StartMediaApi()
        {
            MediaApiServer server = new MediaApiServer(new Uri(BrightCoveConfiguration.Instance.ServiceURL).Port,
                BrightCoveConfiguration.Instance.ReadToken, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "videos.json"));
            server.Start();
            return server;
        }

        public static string BindAndRender(Control control)
        {
            // Reading the field makes sure the static initializer has run, so the server is
            // listening before any data binding calls it.
            GC.KeepAlive(MediaApi);
            control.DataBind();
            StringWriter writer = new StringWriter();
            control.RenderControl(new HtmlTextWriter(writer));
            return writer.ToString();
        }
    }
}
