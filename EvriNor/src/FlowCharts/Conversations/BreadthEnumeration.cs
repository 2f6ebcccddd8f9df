/*
 * Traversal helpers over a node table keyed by ID. LinkedNodeEnumerable yields the distinct nodes
 * a parent links to. BreadthEnumeration uses it to sort every node reachable from ID 0 into depth
 * levels, then walks the levels in order through the non-generic IEnumerator interface.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace EvriNor.FlowCharts.Conversations
{
    public class LinkedNodeEnumerable : IEnumerable<FlowChartNode>
    {
        public class LinkedNodeEnumerator : IEnumerator<FlowChartNode>
        {
            private List<FlowChartNode> m_list;
            private int m_index = -1;

            /// <summary>
            /// Records the targets once, at construction, in link order. IDs missing from the table
            /// are skipped, and a target already listed is not added again, so two links to one
            /// node yield it once.
            /// </summary>
            public LinkedNodeEnumerator(SortedDictionary<int, FlowChartNode> table, FlowChartNode node)
            {
                m_list = new List<FlowChartNode>();

                foreach (FlowChartLink link in node.Links)
                {
                    if ((table.ContainsKey(link.ToNodeID)) &&
                        (!m_list.Contains(table[link.ToNodeID])))                        
                    {
                        m_list.Add(table[link.ToNodeID]);
                    }
                }
            }

            #region IEnumerator Members

            /// <summary>
            /// Drops the list, so the enumerator cannot be used after disposal.
            /// </summary>
            public void Dispose()
            {
                m_list = null;
            }

            #endregion

            #region IEnumerator Members

            public void Reset()
            {
                m_index = -1;
            }

            /// <summary>
            /// Enumeration starts before the first item, so Current is valid only after MoveNext
            /// returns true.
            /// </summary>
            public bool MoveNext()
            {
                return ++m_index < m_list.Count;
            }

            public FlowChartNode Current
            {
                get { return m_list[m_index]; }
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return m_list[m_index]; }
            }

            #endregion
        }

        private SortedDictionary<int, FlowChartNode> m_table;
        private FlowChartNode m_parentNode;

        public LinkedNodeEnumerable(SortedDictionary<int, FlowChartNode> table, FlowChartNode parentNode)
        {
            m_table = table;
            m_parentNode = parentNode;
        }

        #region IEnumerable<FlowChartNode> Members

        public IEnumerator<FlowChartNode> GetEnumerator()
        {
            return new LinkedNodeEnumerator(m_table, m_parentNode);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new LinkedNodeEnumerator(m_table, m_parentNode);
        }

        #endregion
    }

    public class BreadthEnumeration : IEnumerator
    {
        private int m_depthIndex = -1;
        private int m_childIndex;
        private List<List<FlowChartNode>> m_breadthList = new List<List<FlowChartNode>>();

        /// <summary>
        /// A non-empty table must contain key 0, the root. An empty table leaves no levels.
        /// </summary>
        public BreadthEnumeration(SortedDictionary<int, FlowChartNode> table)
        {
            if (table.Count <= 0)
            {
                return;
            }

            AddNode(table, table[0], 0);
            Reset();
        }

        /// <summary>
        /// Recurses depth first but records each node at the depth where it is first reached,
        /// skipping any node already in a level, which also stops recursion around loops. For
        /// example, with links 0→1, 0→2 and 1→2, node 1 lands at level 1, node 2 lands at level 2
        /// via 1, and the later 0→2 link is skipped.
        /// </summary>
        public void AddNode(SortedDictionary<int, FlowChartNode> table, FlowChartNode node, int currentDepth)
        {
            if (node == null)
            {
                return;
            }

            for (int depth = 0; depth < m_breadthList.Count; depth++)
            {
                if (m_breadthList[depth].Contains(node))
                {
                    return;
                }
            }

            // Depth grows by only one per call, so a depth equal to the level count means exactly
            // one new level is needed.
            if (m_breadthList.Count == currentDepth)
            {
                m_breadthList.Add(new List<FlowChartNode>());
            }

            m_breadthList[currentDepth].Add(node);
            currentDepth++;

            LinkedNodeEnumerable linkedNodes = new LinkedNodeEnumerable(table, node);
            foreach (FlowChartNode childNode in linkedNodes)
            {
                AddNode(table, childNode, currentDepth);
            }
        }

        #region IEnumerator Members

        public object Current
        {
            get { return m_breadthList[m_depthIndex][m_childIndex]; }
        }

        public void Reset()
        {
            m_depthIndex = -1;
            m_childIndex = 0;
        }

        /// <summary>
        /// The first call only moves to level 0 and answers whether it has a node. Later calls step through
        /// each level and then on to the next, returning false after the last. For example, levels
        /// [[0], [1, 2]] yield 0, 1, 2.
        /// </summary>
        public bool MoveNext()
        {
            if (m_depthIndex == -1)
            {
                m_depthIndex++;
                return m_breadthList.Count > 0;
            }

            m_childIndex++;
            if (m_childIndex >= m_breadthList[m_depthIndex].Count)
            {
                m_depthIndex++;
                if (m_depthIndex >= m_breadthList.Count)
                {
                    return false;
                }

                m_childIndex = 0;
            }

            return true;
        }

        #endregion
    }
}
