/*
 * Holds two integer indexes, a real index and an interpolate index, set together by the
 * constructor.
 */
namespace Astrea
{
    public class BattleIndexes
    {
        public int realIndex, interpolateIndex;
        public BattleIndexes(int realIndex, int interpolateIndex)
        {
            this.realIndex = realIndex;
            this.interpolateIndex = interpolateIndex;
        }
    }
}
