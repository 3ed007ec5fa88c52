// Stand-in for the cherrydev dialogue-graph plug-in (namespace cherrydev): src imports the namespace but uses none of its types.
namespace cherrydev
{
    internal static class NamespaceMarker { }
}
