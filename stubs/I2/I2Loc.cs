// Stand-in for I2 Localization (I2.Loc): src imports the namespace but uses none of its types.
namespace I2.Loc
{
    internal static class NamespaceMarker { }
}
