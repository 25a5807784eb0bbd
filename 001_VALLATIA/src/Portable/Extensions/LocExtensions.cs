/*
 * Formats the localized Start_your_car_some_times resource text with the count 3 and the given
 * class.
 */
using Loc = VALLATIA.Portable.Properties.Loc;

namespace VALLATIA.Portable.Extensions
{
    public static class LocExtensions
    {
        public static string StartYourCarThreeTimes(string @class) => string.Format(Loc.Start_your_car_some_times, 3, @class);
    }
}
