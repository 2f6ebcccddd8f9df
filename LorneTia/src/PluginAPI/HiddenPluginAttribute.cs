using System;

namespace LorneTia.PluginAPI
{
    /// <summary>
    /// An optional attribute that a plugin interface class can have declared to
    /// mark it as hidden.
    /// </summary>
    public class HiddenPluginAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the HiddenPluginAttribute class.
        /// </summary>
        public HiddenPluginAttribute() : base() { }
    }
}
