/*
 * Gives random numbers and picks from one Random per thread, each made on first use with a seed
 * from a shared counter.
 */
namespace Dorladex.Utilities
{
    using System;

    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public static class RandomNumberUtility
    {
#region Private, protected, internal fields

        [ThreadStatic]
        private static Random rand;

        private static int seed = Environment.TickCount;

#endregion Private, protected, internal fields

#region Public methods

        // maxValue is exclusive
        public static int Next(int maxValue = int.MaxValue)
        {
            if (rand == null)
            {
                // The atomic increment gives each thread a distinct seed even when threads start
                // within the same tick.
                rand = new Random(Interlocked.Increment(ref seed));
            }

            return rand.Next(maxValue);
        }

        public static double NextDouble()
        {
            if (rand == null)
            {
                rand = new Random(Interlocked.Increment(ref seed));
            }

            return rand.NextDouble();
        }

        public static T PickRandom<T>(params T[] list)
        {
            return list[Next(list.Length)];
        }

        /// <summary>
        /// Weights are added in ascending order until the running total reaches the draw. With {a:
        /// 0.2, b: 0.8} and a draw of 0.5, the total is 0.2 and then 1.0, so b is returned. If the
        /// total never reaches the draw, the method throws.
        /// </summary>
        public static T PickWeighted<T>(Dictionary<T, float> list)
        {
            var choice = NextDouble();

            var sum = 0f;
            foreach (var item in list.OrderBy(k => k.Value))
            {
                sum += item.Value;

                if (choice <= sum)
                {
                    return item.Key;
                }
            }

            throw new InvalidOperationException();
        }

#endregion Public methods
    }
}
