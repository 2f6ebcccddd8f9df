/*
 * A conversation chart that adds to the base chart a conversation type, screenplay text fields and
 * a list pairing character GUIDs with instance tags. Cloning, loading and saving mirror the base
 * versions but use this type. GenerateNodeRuns splits the depth-ordered nodes into chains, and
 * GetPrecedingNodeID finds a node's predecessor through the links reachable from the root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;
using VisualHint.SmartPropertyGrid;

namespace EvriNor.FlowCharts.Conversations
{
    public class ConversationData : FlowChartData, ICloneable
    {
        /// <summary>
        /// Pairs a character GUID with an instance tag; both start empty.
        /// </summary>
        public class CharacterMapping : ICloneable
        {
            public Guid Guid
            {
                get;
                set;
            }

            public string InstanceTag
            {
                get;
                set;
            }

            public CharacterMapping()
            {
                Guid = Guid.Empty;
                InstanceTag = string.Empty;
            }

            public CharacterMapping(Guid guid, string instanceTag)
            {
                Guid = guid;
                InstanceTag = instanceTag;
            }

            public object Clone()
            {
                return MemberwiseClone();
            }
        }      

        [Description("Describes how the conversation will be played."), ReadOnly(true), SortedPropertyAttribute(0), DisplayName("Conversation Type")]
        public ConversationType ConversationType
        {
            get;
            set;
        }

        [Description("A sentence summarizing the scene."), Category("Screenplay"), SortedPropertyAttribute(10)]
        public string Description
        {
            get;
            set;
        }

        [Description("Where the scene is taking place. Example: INT. HOTEL ROOM"), Category("Screenplay"), DisplayName("Scene Location"), SortedPropertyAttribute(20)]
        public string SceneLocation
        {
            get;
            set;
        }

        [Description("The time of the scene. Example: NIGHT"), Category("Screenplay"), DisplayName("Scene Time"), SortedPropertyAttribute(30)]
        public string SceneTime
        {
            get;
            set;
        }

        [Browsable(false)]
        public List<CharacterMapping> CharacterMappings
        {
            get;
            set;
        }
        
        /// <summary>
        /// Unlike the base constructor, this one creates the extender, which SetSourceObject and
        /// Load need.
        /// </summary>
        public ConversationData()
        {
            ConversationType = ConversationType.Conversation;
            CharacterMappings = new List<CharacterMapping>();
            Description = "Scene description.";
            SceneLocation = "SCENE LOCATION";
            SceneTime = "SCENE TIME";
            
            InitClassExtender();
        }

        /// <summary>
        /// Builds fresh node and mapping lists so the copy can be edited apart from the source,
        /// rebuilding each mapping through its constructor.
        /// </summary>
        public override object Clone()
        {
            ConversationData data = MemberwiseClone() as ConversationData;
            data.Nodes = new List<FlowChartNode>();
            data.CharacterMappings = new List<CharacterMapping>();
            Nodes.ForEach(delegate(FlowChartNode node)
            {
                data.Nodes.Add(node.Clone() as FlowChartNode);
            });

            foreach (CharacterMapping mapping in CharacterMappings)
            {
                data.CharacterMappings.Add(new CharacterMapping(mapping.Guid, mapping.InstanceTag));
            }

            return data;
        }

        /// <summary>
        /// Needed because the base Load's serializer expects a FlowChartData root element. This
        /// version returns a ConversationData with all its extenders bound again.
        /// </summary>
        public static new ConversationData Load(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ConversationData));
            using (StreamReader reader = new StreamReader(filename))
            {
                ConversationData data = serializer.Deserialize(reader) as ConversationData;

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

        public static void Save(ConversationData data, string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ConversationData));
            using (StreamWriter writer = new StreamWriter(filename))
            {
                serializer.Serialize(writer, data);
            }
        }

        /// <summary>
        /// Sorts the nodes by ID, walks them with DepthEnumeration and groups the non-root nodes
        /// into runs; SortedDictionary.Add throws on duplicate IDs. A run continues only while each
        /// node's parent is the node emitted just before it; otherwise a new run starts, with that
        /// parent as its ResetNode. For example, take the order 0, 1, 2, 3, where 1's parent is 0
        /// and both 2 and 3 have parent 1. The root is skipped, 1 opens run A with ResetNode 0, 2
        /// joins A, and 3 opens run B with ResetNode 1.
        /// </summary>
        public List<NodeRun> GenerateNodeRuns()
        {
            SortedDictionary<int, FlowChartNode> sortedNodes = new SortedDictionary<int, FlowChartNode>();
            Nodes.ForEach(delegate(FlowChartNode node)
            {
                sortedNodes.Add(node.NodeID, node);
            });

            IEnumerator enumerator = new DepthEnumeration(sortedNodes);
            enumerator.Reset();
            DepthNode lastDepthNode = null;

            List<NodeRun> nodeRuns = new List<NodeRun>();
            NodeRun curRun = null;
            while (enumerator.MoveNext())
            {
                DepthNode depthNode = enumerator.Current as DepthNode;
                FlowChartNode node = depthNode.Node;

                // The root is never put in a run, and lastDepthNode is not updated for it.
                if (!node.IsRootNode)
                {
                    if ((curRun == null) ||
                        (depthNode.ParentNode == null) ||
                        (lastDepthNode == null) ||
                        ((depthNode.ParentNode != null) && (depthNode.ParentNode.Node.NodeID != lastDepthNode.Node.NodeID)))
                    {
                        curRun = new NodeRun();
                        nodeRuns.Add(curRun);

                        // A run whose first node hangs off the root is flagged as a start run.
                        if (depthNode.IsParentRootNode())
                        {
                            curRun.IsStartNode = true;
                        }

                        if (depthNode.ParentNode != null)
                        {
                            curRun.ResetNode = depthNode.ParentNode.Node;
                        }
                    }

                    curRun.Nodes.Add(node);
                    lastDepthNode = depthNode;
                }
            }


            return nodeRuns;
        }

        /// <summary>
        /// Scans the root-reachable links in traversal order and returns the sender of the first
        /// non-ghost link into the node. With several predecessors only that first one is found,
        /// and -1 (INVALID_NODE_ID) means none was found.
        /// </summary>
        public int GetPrecedingNodeID(int nodeID)
        {
            List<FlowChartLink> links = GetAllLinks();
            foreach (FlowChartLink link in links)
            {
                if (!link.PointsToGhost && link.ToNodeID == nodeID)
                {
                    return link.FromNodeID;
                }
            }

            return FlowChartNode.INVALID_NODE_ID;
        }
    }
}
