// Stand-in for Community Server (Telligent's host program): namespaces that the plug-in names and takes nothing from.
// A namespace is seen from another assembly only through a type in it, so each holds an empty internal one.
namespace CommunityServer.Configuration { internal static class NamespaceMarker { } }
namespace CommunityServer.Blogs.Controls { internal static class NamespaceMarker { } }
namespace CommunityServer.Urls { internal static class NamespaceMarker { } }
