using System.Web.UI;
using System.Web.UI.WebControls;
using VelvaBex.CS.BrightCove;
using CommunityServer;
using CommunityServer.Components;
using CommunityServer.Controls;
using CommunityServer.Blogs.Controls;
using CommunityServer.Blogs.Components;
using CommunityServer.Urls;

namespace VelvaBex.CS.BrightCove.Controls
{
    /// <summary>
    /// Video search modes.
    /// </summary>
    public enum BrightCoveVideoQueryType { All, Campaign, Tags, Text, Related, User };
}
