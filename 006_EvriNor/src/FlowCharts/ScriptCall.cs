/*
 * A script call attached to a node, and the data naming the script it calls.
 */
using System;

namespace EvriNor.FlowCharts
{
    public class ScriptCallData
    {
        public ScriptCallData()
        {
            FullName = string.Empty;
        }

        public string FullName { get; set; }
    }

    public class ScriptCall : ICloneable
    {
        public ScriptCall()
        {
            Data = new ScriptCallData();
        }

        public ScriptCallData Data { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
