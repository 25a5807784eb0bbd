using System.Collections.Generic;

namespace VALLATIA.Portable.Controller.Duplication.States
{
    /// <summary>
    /// What the write page writes when it does not copy an original key: the data read from a
    /// car by its VIN, or a precoding message for the given transponders.
    /// </summary>
    public abstract class WriteInfo
    {
        private WriteInfo() { }

        public sealed class FromVIN : WriteInfo
        {
            public FromVIN(string vin) => Vin = vin;

            public string Vin { get; }
        }

        public sealed class Precoding : WriteInfo
        {
            private Precoding(string message, IReadOnlyList<string> transponders)
            {
                Message = message;
                Transponders = transponders;
            }

            public string Message { get; }

            public IReadOnlyList<string> Transponders { get; }

            public static Precoding FromStrings(string message, List<string> transponders) => new Precoding(message, transponders ?? new List<string>());
        }
    }
}
