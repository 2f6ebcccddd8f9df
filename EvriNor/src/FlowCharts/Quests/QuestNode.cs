/*
 * A quest node: a plain flow chart node that reports FlowChartNodeType.Quest, holds no child nodes
 * and reports CanEditText as false.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvriNor.FlowCharts.Quests
{
    public class QuestNode : FlowChartNode
    {
        public QuestNode()
        {
            InitClassExtender();
        }

        /// <summary>
        /// Fixed by the class, so it is neither shown nor serialized.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public override FlowChartNodeType NodeType
        {
            get { return FlowChartNodeType.Quest; }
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
