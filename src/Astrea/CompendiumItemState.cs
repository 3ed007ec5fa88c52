/*
 * Compendium states; HexAction moves an undiscovered die to Discovered when granting it.
 */
namespace Astrea
{
    public enum CompendiumItemState
    {
        Discovered, 
        Undiscovered, 
        Locked
    }
}
