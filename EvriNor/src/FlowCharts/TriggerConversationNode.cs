/*
 * A node that triggers a conversation: a flow chart node that reports
 * FlowChartNodeType.TriggerConversation, holds no child nodes and reports CanEditText as false.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvriNor.FlowCharts
{
    public class TriggerConversationNode : FlowChartNode
    {
        public TriggerConversationNode()
        {
            InitClassExtender();
        }

        /// <summary>
        /// Fixed by the class, so it is hidden from the grid and from the XML.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public override FlowChartNodeType NodeType
        {
            get { return FlowChartNodeType.TriggerConversation; }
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
