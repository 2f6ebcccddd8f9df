/*
 * A leaf of a condition tree: a call to one conditional script, which answers for itself when the
 * tree gathers script calls or looks up a conditional by name.
 */
using System;
using System.Collections.Generic;

namespace EvriNor.FlowCharts
{
    [Serializable]
    public class ConditionalCall : ExpressionComponent
    {
        public ConditionalCall()
        {
            Data = new ScriptCallData();
        }

        public ScriptCallData Data { get; set; }

        public override object Clone()
        {
            ConditionalCall call = (ConditionalCall)MemberwiseClone();
            call.Data = Data.Clone();
            return call;
        }

        public override void GetAllScriptCalls(List<ScriptCallData> scriptCallContainer)
        {
            scriptCallContainer.Add(Data);
        }

        public override bool HasConditional(string conditional)
        {
            return string.Compare(Data.FullName, conditional) == 0;
        }
    }
}
