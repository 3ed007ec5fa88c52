namespace Astrea
{
    /// <summary>
    /// The game's debug logger. SFXHandler imports it under the alias Bdebug and calls nothing on
    /// it, so it has no members here.
    /// </summary>
    public static class Bdebug
    {
    }
}
