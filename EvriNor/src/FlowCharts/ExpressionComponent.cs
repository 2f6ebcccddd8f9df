/*
 * Abstract base of condition tree entries. By default it clones shallowly, adds no script calls
 * and reports no conditional, and subclasses override these.
 */
using System;
using System.Collections.Generic;

namespace EvriNor.FlowCharts
{
    [Serializable]
    public abstract class ExpressionComponent : ICloneable
    {
        protected ExpressionComponent()
        {
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public virtual void GetAllScriptCalls(List<ScriptCallData> scriptCallContainer)
        {
        }

        public virtual bool HasConditional(string conditional)
        {
            return false;
        }
    }
}
