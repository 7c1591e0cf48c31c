/*
 * Converts between degrees and radians with precomputed factors. For example, 180 degrees times
 * PiOverHalf gives about 3.1416.
 */
using System;

namespace Dorladex.Controls
{
    internal static class MBMath
    {
        private static readonly float PiOverHalf = (float)(Math.PI / 180);
        private static readonly float HalfOverPi = (float)(180 / Math.PI);

        public static float DegreesToRadians(float deg) => deg * PiOverHalf;
        public static float RadiansToDegrees(float rad) => rad * HalfOverPi;
    }
}
