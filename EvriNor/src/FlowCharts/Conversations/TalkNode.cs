/*
 * A talk node in a conversation flow chart. It is a dialogue node that reports
 * FlowChartNodeType.Talk, holds no child nodes and has editable text.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvriNor.FlowCharts.Conversations
{
    public class TalkNode : DialogueNode
    {
        public TalkNode()
        {
            InitClassExtender();
        }

        /// <summary>
        /// The type follows from the class, so it is neither shown nor serialized.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public override FlowChartNodeType NodeType
        {
            get { return FlowChartNodeType.Talk; }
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
