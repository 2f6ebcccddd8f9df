/*
 * A plain holder for one run of conversation nodes: the reset node it begins at, the nodes in it,
 * and a start flag. Nothing here fills or checks these values, so callers keep the order described
 * on Nodes.
 */
using System.Collections.Generic;

namespace EvriNor.FlowCharts.Conversations
{
    /// <summary>
    /// This helper class describes a run of nodes from a reset node down to a bank or chilren node.
    /// For example, here is the simplest of runs:
    /// 
    /// <-
    /// (Reset node)
    ///    |
    /// (NPC node)    
    ///    |
    ///  -> 
    /// 
    /// 
    /// NPCs only are in the run so the flags in another run. (ref NPCNodeRuns in ConversationData.cs)
    /// The resetNodeID stores the node that begins the run. A nodeRun can only start be reset.
    /// The last node in the array, will start the node run.
    /// </summary>
    /// <remarks>
    /// This classes exists to help visualize the runs.    
    /// </remarks>
    public class NodeRun
    {     
        public NodeRun()
        {
            // A new run has no nodes, no ResetNode and is not marked as a start.
            Nodes = new List<FlowChartNode>();
            IsStartNode = false;
        }

        /// <summary>
        /// The Reset Node that starts the node run.
        /// </summary>
        public FlowChartNode ResetNode
        {
            get;
            set;
        }


        /// <summary>
        /// Nodes that are in this run.
        /// The last node in the run is the start of
        /// the node run. (ex. a bank node) Everything else
        /// is text that the player plays.
        /// </summary>
        public List<FlowChartNode> Nodes
        {
            get;
            set;
        }


        /// <summary>
        /// Convenience function to determine if this is
        /// the start of a node run.
        /// </summary>
        public bool IsStartNode
        {
            // Set by callers; the class never derives it from Nodes.
            get;
            set;
        }

    }
}
