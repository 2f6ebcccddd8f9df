/*
 * A script call attached to a node, and the data naming the script it calls; a copy gets its own data.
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

        public ScriptCallData Clone()
        {
            return (ScriptCallData)MemberwiseClone();
        }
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
            ScriptCall call = (ScriptCall)MemberwiseClone();
            call.Data = Data.Clone();
            return call;
        }
    }
}
