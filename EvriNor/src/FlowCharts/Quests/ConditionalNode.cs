/*
 * A quest flowchart node of type Conditional whose text cannot be edited and which is not a
 * container, so code that tests IsContainerNode treats it as a single node.
 */
using System;
using EvriNor.FlowCharts;
using System.Xml.Serialization;
using System.ComponentModel;

namespace EvriNor.FlowCharts.Quests
{
    public class ConditionalNode : FlowChartNode, ICloneable
    {
        #region Constructor        

        public ConditionalNode() 
            : base()
        {
            InitClassExtender();
        }


        #endregion

        /// <summary>
        /// This node is a conditional node.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public override FlowChartNodeType NodeType
        {
            get { return FlowChartNodeType.Conditional; }
        }


        [XmlIgnore]
        [Browsable(false)]
        public override bool IsContainerNode
        {
            get
            {
                return false;
            }
        }

        [XmlIgnore]
        [Browsable( false )]
        public override bool CanEditText
        {
            get
            {
                return false;
            }
        }
        #region ICloneable Members

        public override object Clone()
        {
            // Adds nothing to FlowChartNode's copy.
            return base.Clone();
        }
        #endregion

        public override string ToString()
        {
            // Shows the fixed label "Conditional" whatever the node holds.
            return "Conditional";
        }
    }
}
