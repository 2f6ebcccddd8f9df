/*
 * Names a position in a conversation by node ID, with a second ID used when the target is a ghost
 * node.
 */
using System;

namespace EvriNor.FlowCharts.Conversations
{
    /// <summary>
    /// A bookmark is associated with a name, but only goes to a real node.
    /// It can be looked up via a name using a hash.
    /// </summary>
    public class Bookmark
    {

        #region Constructor

        public Bookmark()
        {
            Type       = BookmarkType.Unassigned;
            Name       = string.Empty;
            // -1 in either ID means no node is set; a new bookmark is also Unassigned and has an
            // empty name.
            NodeID     = FlowChartNode.INVALID_NODE_ID;
            GhostNodeParentID  = FlowChartNode.INVALID_NODE_ID; // Not used in nodes that aren't ghost nodes

        }
        #endregion

        #region Properties
        public BookmarkType Type 
        {
            get; set; 
        }

        public string Name
        {
            get; set;
        }

        public int NodeID
        {
            get;set;
        }

        /// <summary>
        /// This is only used if the bookmark is pointed to a ghost node.
        /// </summary>
        public int GhostNodeParentID
        {
            get;
            set;
        }

        #endregion
    }
}
