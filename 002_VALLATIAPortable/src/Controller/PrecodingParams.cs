/*
 * Holds a settable list of key types, which the constructor creates empty rather than null.
 */
using System.Collections.Generic;
using VALLATIA.Portable.Model.Key;

namespace VALLATIA.Portable.Controller
{
    public class PrecodingParams
    {
        public List<KeyType> KeyTypes { get; set; }

        public PrecodingParams()
        {
            KeyTypes = new List<KeyType>();
        }
    }
}
