/*
 * A quest objective node: a plain flow chart node that reports FlowChartNodeType.Objective, holds
 * no child nodes and reports CanEditText as false.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvriNor.FlowCharts.Quests
{
    public class ObjectiveNode : FlowChartNode
    {
        public ObjectiveNode()
        {
            InitClassExtender();
        }

        /// <summary>
        /// Fixed by the class, so it is hidden from the grid and from the XML.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public override FlowChartNodeType NodeType
        {
            get { return FlowChartNodeType.Objective; }
        }

        [XmlIgnore, Browsable(false)]
        public override bool IsContainerNode
        {
            get { return false; }
        }

        [XmlIgnore, Browsable(false)]
        public override bool CanEditText
        {
            get { return false; }
        }
    }
}
