// Stand-in for Demigiant's DemiLib (DG.DemiLib IntRange) and the namespaces src imports without using a type (DemiLib, DG.DeAudio, DG.Tweening.Plugins.Options).
using System;

namespace DG.DemiLib
{
    [Serializable]
    public struct IntRange
    {
        public int min, max;
    }
}

namespace DemiLib
{
    internal static class NamespaceMarker { }
}

namespace DG.DeAudio
{
    internal static class NamespaceMarker { }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class NamespaceMarker { }
}
