/*
 * A chatter node in a conversation flow chart. It is a dialogue node that reports
 * FlowChartNodeType.Chatter, holds no child nodes and allows its text to be edited.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvriNor.FlowCharts.Conversations
{
    public class ChatterNode : DialogueNode
    {
        public ChatterNode()
        {
            InitClassExtender();
        }

        /// <summary>
        /// These fixed per-class flags are hidden from the grid and kept out of the XML.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public override FlowChartNodeType NodeType
        {
            get { return FlowChartNodeType.Chatter; }
        }

        [XmlIgnore, Browsable(false)]
        public override bool IsContainerNode
        {
            get { return false; }
        }

        [XmlIgnore, Browsable(false)]
        public override bool CanEditText
        {
            get { return true; }
        }
    }
}
