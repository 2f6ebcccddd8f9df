/*
 * A container node that groups other nodes by listing their IDs. Its play type chooses how the
 * contained nodes are played and sets the label the node shows. Cloning also copies the child ID
 * list, so a clone can be edited apart from its source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvriNor.FlowCharts
{
    public class BankNode : FlowChartNode, ICloneable
    {
        [Description("Specifies how nodes within the bank will be played"), TypeConverter(typeof(EnumDisplay)), DisplayName("Bank Node Play Type")]
        public BankNodePlayType BankNodePlayType
        {
            get;
            set;
        }

        [Browsable(false)]
        public List<int> ChildNodeIDs
        {
            get;
            set;
        }

        public BankNode()
        {
            BankNodePlayType = BankNodePlayType.PlayFirst;

            ChildNodeIDs = new List<int>();
            InitClassExtender();
        }

        [Browsable(false), XmlIgnore]
        public override FlowChartNodeType NodeType
        {
            get { return FlowChartNodeType.Bank; }
        }

        [XmlIgnore, Browsable(false)]
        public override bool IsContainerNode
        {
            get { return true; }
        }

        [XmlIgnore, Browsable(false)]
        public override bool CanEditText
        {
            get { return false; }
        }

        /// <summary>
        /// base.Clone calls the virtual CloneLists, so the override below still runs for bank
        /// nodes.
        /// </summary>
        public override object Clone()
        {
            return base.Clone();
        }

        public override void CloneLists(FlowChartNode node)
        {
            base.CloneLists(node);

            BankNode otherNode = node as BankNode;
            if (otherNode != null)
            {
                ChildNodeIDs = new List<int>();
                ChildNodeIDs.AddRange(otherNode.ChildNodeIDs);
            }
        }

        /// <summary>
        /// Labels the node by play type. For node 7 this gives "Cascade Node 7" for PlayAll,
        /// "Random Node 7" for PlayRandom and "Bank Node 7" for PlayFirst or any other value.
        /// </summary>
        public override string ToString()
        {
            if (BankNodePlayType == BankNodePlayType.PlayAll)
            {
                return "Cascade Node " + NodeID;
            }

            if (BankNodePlayType == BankNodePlayType.PlayRandom)
            {
                return "Random Node " + NodeID;
            }

            return "Bank Node " + NodeID;
        }

        /// <summary>
        /// Membership is decided only by the IDs in ChildNodeIDs.
        /// </summary>
        public override bool Contains(int nodeID)
        {
            return ChildNodeIDs.Contains(nodeID);
        }
    }
}
