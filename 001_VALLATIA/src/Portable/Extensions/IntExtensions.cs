/*
 * Keeps an Int32 within a range whose upper bound is exclusive.
 */
using System;

namespace VALLATIA.Portable.Extensions
{
    public static class IntExtensions
    {
        public static Int32 Clamp(this Int32 input, Int32 from, Int32 to)
        {
            if (input < from) return from;
            // With to = 10, inputs of 10 or more return 9.
            if (input >= to) return to - 1;
            return input;
        }
    }
}
