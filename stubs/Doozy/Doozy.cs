// Stand-in for Doozy UI (Doozy.Engine, Doozy.Engine.UI): src imports the namespaces but uses none of their types.
namespace Doozy.Engine
{
    internal static class NamespaceMarker { }
}

namespace Doozy.Engine.UI
{
    internal static class NamespaceMarker { }
}
