/*
 * Names the two app variants and maps each one to the identifier string sent to the server.
 */
using System;

namespace VALLATIA.Portable.Application
{
    public class StakApp
    {
        public enum Name
        {
            Stak,
            StakStable
        }
    }

    public static class StakAppNameExtensions
    {
        public static string ToServerApp(this StakApp.Name appName)
        {
            switch (appName)
            {
                case StakApp.Name.Stak: return "stak_app";
                case StakApp.Name.StakStable: return "stak_stable_app";
                // Any other value, such as an out-of-range cast, throws NotImplementedException.
                default: throw new NotImplementedException();
            }
        }
    }
}
