/*
 * A quest flowchart node that records an end-state ID and whether reaching it fails the quest. It
 * has no editable text, contains no other nodes, and its only string ID is its own node ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EvriNor.FlowCharts;
using VisualHint.SmartPropertyGrid;

namespace EvriNor.FlowCharts.Quests
{
    public class EndStateNode : FlowChartNode, ICloneable
    {
        [CheckBoxFeel, CheckBoxLook, DisplayName("Failed"), Description("If true, mark the quest as failed on exit."), SortedPropertyAttribute(93)]
        public bool Failed
        {
            get;
            set;
        }

        [DisplayName("End State ID"), Description("The ID of the end state to trigger when reaching this node."), SortedPropertyAttribute(95)]
        public int EndStateID
        {
            get;
            set;
        }

        /// <summary>
        /// EndStateID starts at 0 rather than at QuestEndState.INVALID_END_STATE_ID.
        /// InitClassExtender binds the extender that the base constructor leaves null.
        /// </summary>
        public EndStateNode()
        {
            Failed = false;
            EndStateID = 0;

            InitClassExtender();
        }

        [Browsable(false), XmlIgnore]
        public override FlowChartNodeType NodeType
        {
            get { return FlowChartNodeType.EndState; }
        }

        [Browsable(false), XmlIgnore]
        public override bool IsContainerNode
        {
            get { return false; }
        }

        [Browsable(false), XmlIgnore]
        public override bool CanEditText
        {
            get { return false; }
        }

        public override List<int> GetStringIDs()
        {
            return new List<int> { NodeID };
        }

        /// <summary>
        /// The two properties added here are value types, so MemberwiseClone inside base.Clone
        /// already copies them.
        /// </summary>
        public override object Clone()
        {
            return base.Clone();
        }

        public override string ToString()
        {
            return "End State Node " + NodeID;
        }
    }
}
