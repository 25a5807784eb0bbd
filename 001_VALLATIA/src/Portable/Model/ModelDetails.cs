using System;
using System.Collections.Generic;

namespace VALLATIA.Portable.Model.Tool
{
    /// <summary>
    /// A tool model of the server's model list: its display name, its kind and the accessories it
    /// takes.
    /// </summary>
    public sealed class ModelDetails
    {
        public List<AccessoryDetails> Accessories { get; set; } = new List<AccessoryDetails>();

        public String? Name { get; set; }

        public ModelType Type { get; set; }
    }

    /// <summary>
    /// An accessory a model takes: the code stored in <see cref="Accessory.Model" /> and its
    /// display name.
    /// </summary>
    public sealed class AccessoryDetails
    {
        public String? Code { get; set; }

        public String? Name { get; set; }
    }

    /// <summary>
    /// The kind of a tool model: a passive kit or an electronic tool, which is fixed once entered.
    /// </summary>
    public enum ModelType
    {
        PASSIVE,
        ELECTRONIC
    }
}
