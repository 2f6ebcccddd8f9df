/*
 * Base chart model holding the node list, the next node ID, twelve bookmark slots and an extender,
 * with XML load and save. The XmlInclude list names the node and link subtypes the serializer must
 * recognise inside the polymorphic Nodes list. After a load, each extender is bound back to its
 * owner. Links are gathered by walking outward from the root node.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;
using EvriNor.FlowCharts.Conversations;
using EvriNor.FlowCharts.Quests;

namespace EvriNor.FlowCharts
{ 
    [XmlInclude(typeof(ScriptNode)), XmlInclude(typeof(BankNode)), 
    XmlInclude(typeof(TriggerConversationNode)), XmlInclude(typeof(QuestNode)),
    XmlInclude(typeof(QuestLink)), XmlInclude(typeof(DialogueLink)),
    XmlInclude(typeof(TalkNode)), XmlInclude(typeof(PlayerResponseNode)),
    XmlInclude(typeof(EvriNor.FlowCharts.Conversations.ChatterNode)), XmlInclude(typeof(DialogueNode)), 
    XmlInclude(typeof(ObjectiveNode)), XmlInclude(typeof(EndStateNode)), XmlInclude(typeof(ConditionalNode)) ]
    public class FlowChartData : ICloneable
    {
        public const int MAX_BOOKMARKS = 12;

        [Browsable(false)]
        public int NextNodeID
        {
            get;
            set;
        }


        [Browsable(false)]
        public List<FlowChartNode> Nodes
        {
            get;
            set;
        }

        [Browsable(false)]
        public Bookmark[] Bookmarks
        {
            get;
            set;
        }

        public ClassExtender ClassExtender
        {
            get;
            set;
        }

        /// <summary>
        /// Every bookmark slot is filled, so the array holds no nulls after construction. This
        /// constructor does not create ClassExtender; subclasses do that through InitClassExtender.
        /// </summary>
        public FlowChartData()
        {
            NextNodeID = 0;
            Nodes = new List<FlowChartNode>();

            Bookmarks = new Bookmark[MAX_BOOKMARKS];
            for (int count = 0; count < MAX_BOOKMARKS; count++)
            {
                Bookmarks[count] = new Bookmark();
            }
        }

        protected void InitClassExtender()
        {
            ClassExtender = new ClassExtender();
            ClassExtender.SetSourceObject(this);
        }

        /// <summary>
        /// Nodes are cloned one by one into a new list. Other members, including the Bookmarks
        /// array and ClassExtender, come through MemberwiseClone as the same references.
        /// </summary>
        public virtual object Clone()
        {
            FlowChartData data = MemberwiseClone() as FlowChartData;
            data.Nodes = new List<FlowChartNode>();
            Nodes.ForEach(delegate(FlowChartNode node)
            {
                data.Nodes.Add(node.Clone() as FlowChartNode);
            });

            return data;
        }

        /// <summary>
        /// Deserializes a whole chart from the file, then calls SetSourceObject on the chart, on
        /// each node and on each node's links, so every extender points at its loaded owner.
        /// </summary>
        public static FlowChartData Load(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(FlowChartData));
            using (StreamReader reader = new StreamReader(filename))
            {
                FlowChartData data = serializer.Deserialize(reader) as FlowChartData;

                data.SetSourceObject();
                foreach (FlowChartNode node in data.Nodes)
                {
                    node.SetSourceObject();
                    foreach (FlowChartLink link in node.Links)
                    {
                        link.SetSourceObject();
                    }
                }

                return data;
            }
        }

        public static void Save(FlowChartData data, string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(FlowChartData));
            // StreamWriter replaces any existing file with the serialized chart.
            using (StreamWriter writer = new StreamWriter(filename))
            {
                serializer.Serialize(writer, data);
            }
        }

        public void SetSourceObject()
        {
            ClassExtender.SetSourceObject(this);
        }

        /// <summary>
        /// Returns the first node with that ID, or null.
        /// </summary>
        public FlowChartNode GetNodeByID(int id)
        {
            return Nodes.Find(
                delegate(FlowChartNode node)
                {
                    return node.NodeID == id;
                }
            );
        }

        /// <summary>
        /// Starts from node 0; when there is no root, the result is empty.
        /// </summary>
        public List<FlowChartLink> GetAllLinks()
        {
            List<FlowChartLink> links = new List<FlowChartLink>();

            FlowChartNode rootNode = GetNodeByID(0);
            if (rootNode != null)
            {
                GetAllLinks(rootNode, links);
            }

            return links;
        }

        /// <summary>
        /// Works depth first, recording each link before walking the nodes behind its target. Links
        /// marked PointsToGhost are recorded but not followed.
        /// </summary>
        private void GetAllLinks(FlowChartNode parentNode, List<FlowChartLink> links)
        {
            foreach (FlowChartLink link in parentNode.Links)
            {
                links.Add(link);
                if (!link.PointsToGhost)
                {
                    FlowChartNode node = GetNodeByID(link.ToNodeID);
                    GetAllLinks(node, links);
                }
            }
        }
    }
}
