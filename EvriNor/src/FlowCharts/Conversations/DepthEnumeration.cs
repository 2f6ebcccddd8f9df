/*
 * Flattens a conversation graph, held as a table of nodes keyed by ID, into a list of DepthNode
 * pairs in depth-first order, starting from the node with ID 0. The constructor builds the whole
 * list at once through recursive AddNode calls and then resets the cursor, so later changes to the
 * table are not seen. Each DepthNode records the list entry it hangs under. A node already in the
 * list is not added again, which keeps ghost nodes that recur in the graph from producing repeated
 * entries. MoveNext, Current and Reset then step over that fixed list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EvriNor.FlowCharts.Conversations
{
    /// <summary>
    /// Each node has only one possible depth node.
    /// This node is a pair of the parent of the node since it can have
    /// many parents yet there can only be one depth node
    /// </summary>
    public class DepthNode
    {
        #region Constructor
        public DepthNode(DepthNode parentNode, FlowChartNode node)
        {
            this.ParentNode        = parentNode;
            this.Node              = node;
        }

        #endregion

        #region Properties

        public DepthNode ParentNode
        {
            get;
            private set;
        }

        public FlowChartNode Node
        {
            get;
            private set;
        }

        #endregion

        #region public functions

        /// <summary>
        /// True only when there is a parent entry and its node reports IsRootNode; an entry with no
        /// parent gives false.
        /// </summary>
        public bool IsParentRootNode() 
        {
            if(ParentNode == null)
            {
                return false;
            }

            if(ParentNode.Node.IsRootNode == true)
            {
                return true;
            }
            
            return false;
        }
        #endregion
    }

    /// <summary>
    /// This is an important class. It returns the nodes in a depth first order.
    /// This is also necessary because ghost nodes can show up in the flow graph more than once.
    /// </summary>
    public class DepthEnumeration : IEnumerator
    {
        #region Constructor

        public DepthEnumeration(SortedDictionary<int, FlowChartNode> table)
        {
            // An empty table leaves the list empty, so Current returns null.
            if(table.Count <= 0)
            {
                return;
            }

            // The walk starts at the node stored under key 0, which a non-empty table must hold,
            // since the dictionary indexer throws for a missing key.
            AddNode(table, table[0], null);
            Reset();        
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Adds the DepthNode to the depth node arrays.
        /// If the node is already in the depth list, it won't add it again.
        /// If the node has children (i.e. it's a bank node), it will recursively go through the children and add them.
        /// If the node's child has a child, as long as the node has not been visted before it will enumerate the children and add them.
        /// If the node is a ghost node it might create a duplicate entry into the depth list and might renumerate some of the same children, but
        /// since the node cannot have the same node depth node pair more than once it will stop rerunning this code after the first duplicate check.
        /// </summary>
        private void AddNode(SortedDictionary<int, FlowChartNode> table, FlowChartNode node, DepthNode parentNode)
        {
            if(node == null)
            {
                return;
            }

            //Make sure that it doesn't already exist in the list. E.g.
            //a ghost node can cause the depth enumeration to have a duplicate node.            
            DepthNode foundNode = m_depthList.Find(s => s.Node == node);
            // Returning here also stops a link that leads back to an already listed node from
            // walking that node again.
            if (foundNode != null)
            {
                return;
            }

            // Default behaviour is to link all children with the parent
            DepthNode curParent = parentNode;

            // Container nodes are not added themselves; only their children appear in the list.
            if (node.IsContainerNode == true)
            {
                BankNode bankNode = node as BankNode;

                // If this node is a sequence play, play them in order
                if (bankNode.BankNodePlayType == BankNodePlayType.PlaySequence ||
                    bankNode.BankNodePlayType == BankNodePlayType.PlayRandom )
                {
                    // when we get to a sequenced node, add it to the list of nodes to do next
                    foreach (int id in bankNode.ChildNodeIDs )
                    {
                        // Sequence and random banks walk each child through AddNode, including its
                        // links, and every child hangs under the bank's own parent.
                        AddNode(table, table[id], parentNode);
                    }
                }
                else
                {
                    // Otherwise process the children in order
                    DepthNode lastParent = parentNode;
                    // Other play types chain the children: each child's entry takes the previous
                    // child's entry as parent, and the first child takes the bank's parent. For
                    // children 4 then 7 under parent P, the list gains (P, 4) and then ((P, 4),
                    // 7). The children's own links are not followed in this branch.
                    foreach(int id in bankNode.ChildNodeIDs)
                    {
                        if(m_depthList.Find(s=> s.Node == table[id]) == null)
                        {
                            DepthNode newNode = new DepthNode(lastParent, table[id]);
                            m_depthList.Add(newNode);
                            lastParent = newNode;
                        }
                    }
                }

                // Links leaving the bank are hung under the entry of its first child, found by
                // NodeID. With no children they hang under the bank's parent.
                if (bankNode.ChildNodeIDs.Count > 0)
                {
                    // For any node that points to us, link them with the first child processed
                    DepthNode firstChild = m_depthList.Find(s => s.Node.NodeID == bankNode.ChildNodeIDs[0]);
                    curParent = firstChild;
                }
            }
            else
            {
                // All other nodes add themselves as the parent of its children
                curParent = new DepthNode(parentNode, node);
                m_depthList.Add(curParent);
            }

                // Links to ghost nodes, and links whose target ID is not in the table, are
                // skipped.
                foreach (FlowChartLink link in node.Links)
                {
                    if (!link.PointsToGhost && table.ContainsKey(link.ToNodeID))
                    {
                        AddNode(table, table[link.ToNodeID], curParent);
                    }
                }
        }
        #endregion

        #region Properties
        public object Current
        {
            get
            {
                // Before the first MoveNext (index -1) and past the end, this returns null rather
                // than throwing.
                if(m_index >= m_depthList.Count || m_index < 0)
                {
                    return null;
                }
                else
                {
                    return m_depthList[m_index];
                }
            }
        }

        #endregion

        #region Public Functions
        public void Reset()
        {
            m_index = -1;
        }

        /// <summary>
        /// The first call after Reset moves from -1 to 0 and returns true when the list has an
        /// entry. Each later call advances one step and returns false once the index passes the
        /// last entry.
        /// </summary>
        public bool MoveNext()
        {
            if(m_index == -1)
            {
                m_index++;
                return m_depthList.Count > 0;
            }
        
            m_index++;
            if(m_index >= m_depthList.Count)
            {
                return false;
            }
        
            return true;        
        }
        #endregion

        #region Private Variables

        private int m_index;
        /// <summary>
        /// Filled once by the constructor; its insertion order is the enumeration order.
        /// </summary>
        private List<DepthNode> m_depthList = new List<DepthNode>();
        #endregion
    }

}
