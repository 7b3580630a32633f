/*
 * Clamps a comparable value into the range min to max: below min gives min, above max gives max,
 * otherwise the value itself.
 */
using System;

namespace EasyBackup.Helpers
{
    public static class MathHelper
    {
        public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;

            if (value.CompareTo(max) > 0)
                return max;

            return value;
        }
    }
}
