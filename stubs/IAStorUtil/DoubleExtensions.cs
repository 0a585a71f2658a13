// Stand-in for the IAStorUtil extension method IsEqualTo(double?, double?) (outside helper assembly).
using System;

namespace IAStorUtil
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Two nulls are equal, a null and a number are not; two numbers are equal when they differ by
        /// no more than a relative 1e-9 (so values that went through text and back still match).
        /// </summary>
        public static bool IsEqualTo(this double? value, double? other)
        {
            if (!value.HasValue || !other.HasValue)
            {
                return value.HasValue == other.HasValue;
            }
            double a = value.Value;
            double b = other.Value;
            if (a.Equals(b))
            {
                return true;
            }
            return Math.Abs(a - b) <= 1e-9 * Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
        }
    }
}
