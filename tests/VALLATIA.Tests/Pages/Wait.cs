using System;
using System.Threading;

namespace VALLATIA.Tests.Pages
{
    internal static class Wait
    {
        /// <summary>
        /// The value once it is not null, for what a click starts in the background; null after
        /// five seconds.
        /// </summary>
        public static T For<T>(Func<T> value) where T : class
        {
            for (var i = 0; i < 100; i++)
            {
                var result = value();
                if (result != null)
                    return result;
                Thread.Sleep(50);
            }
            return null;
        }
    }
}
