// Stand-in for UnityEngine.Random: a seeded xorshift128 generator, so the same seed (or saved state) replays the same values.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            public int s0, s1, s2, s3;
        }

        static State current;

        /// <summary>
        /// Starts from one fixed seed, so a run that never calls InitState gives the same values
        /// every time, unlike Unity, which seeds itself differently on each start.
        /// </summary>
        static Random() => InitState(0x2545F491);

        public static State state { get => current; set => current = value; }

        public static void InitState(int seed)
        {
            uint s = (uint)seed;
            uint[] v = new uint[4];
            for (int i = 0; i < 4; i++)
            {
                s = s * 1812433253u + 1u;
                uint z = s;
                z = (z ^ (z >> 16)) * 0x45d9f3bu;
                z = (z ^ (z >> 16)) * 0x45d9f3bu;
                v[i] = z ^ (z >> 16);
            }
            if ((v[0] | v[1] | v[2] | v[3]) == 0) v[0] = 1;
            current = new State { s0 = (int)v[0], s1 = (int)v[1], s2 = (int)v[2], s3 = (int)v[3] };
        }

        static uint Next()
        {
            uint t = (uint)current.s0;
            uint w = (uint)current.s3;
            t ^= t << 11;
            t ^= t >> 8;
            current.s0 = current.s1;
            current.s1 = current.s2;
            current.s2 = current.s3;
            current.s3 = (int)(w ^ (w >> 19) ^ t);
            return (uint)current.s3;
        }

        public static float value => (Next() & 0x7FFFFF) / 8388607f;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            long span = Math.Abs((long)maxExclusive - minInclusive);
            long offset = Next() % span;
            return minInclusive < maxExclusive ? (int)(minInclusive + offset) : (int)(minInclusive - offset);
        }
    }
}
