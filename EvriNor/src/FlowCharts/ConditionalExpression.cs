/*
 * A branch of a condition tree that holds an ordered list of child components and a logical
 * operator defaulting to And. The children are nested expressions or conditional calls, as its
 * XmlInclude attributes allow. Cloning, gathering script calls and looking up conditionals each
 * recurse through the children.
 */
using EvriNor.FlowCharts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvriNor.FlowCharts
{
    [XmlInclude(typeof(ConditionalExpression)), XmlInclude(typeof(ConditionalCall)), Serializable]
    public class ConditionalExpression : ExpressionComponent, ICloneable
    {
        [Description("Logical operation to perform with the expression below it.")]
        public LogicalOperator Operator
        {
            get;
            set;
        }

        [Browsable(false)]
        public List<ExpressionComponent> Components
        {
            get;
            set;
        }


        public ConditionalExpression()
        {
            Operator = LogicalOperator.And;
            Components = new List<ExpressionComponent>();
        }

        /// <summary>
        /// Copies this object, then fills a fresh list with clones of each child in the same order,
        /// so nested expressions are copied all the way down. FlowChartNode.FindMatchingExpression
        /// depends on that order.
        /// </summary>
        public override object Clone()
        {
           ConditionalExpression expression = MemberwiseClone() as ConditionalExpression;
           expression.Components = new List<ExpressionComponent>();
           Components.ForEach(delegate(ExpressionComponent component)
           {
               expression.Components.Add(component.Clone() as ExpressionComponent);
           });

           return expression;
        }

        /// <summary>
        /// Each child appends into the caller's list, so the results collect depth first across the
        /// whole tree.
        /// </summary>
        public override void GetAllScriptCalls(List<ScriptCallData> scriptCallContainer)
        {
            foreach (ExpressionComponent component in Components)
            {
                component.GetAllScriptCalls(scriptCallContainer);
            }
        }

        public override bool HasConditional(string conditional)
        {
            foreach (ExpressionComponent component in Components)
            {
                if (component.HasConditional(conditional))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Yields "() " alone, or with the operator name appended, as in "() And".
        /// </summary>
        public string GetDisplayString(bool displayOperator)
        {
            string displayString = "() ";
            if (displayOperator)
            {
                displayString += Operator.ToString();
            }

            return displayString;
        }

        public override string ToString()
        {
            return "Expression " + Operator.ToString() + " Components: " + Components.Count;
        }
    }
}
