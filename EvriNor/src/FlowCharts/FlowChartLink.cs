/*
 * Defines a directed link between two flow chart nodes by their IDs, with a flag for links that
 * end at a ghost node. Both constructors run the virtual Init, which subclasses extend to set
 * their own defaults before the ClassExtender is created and bound to the link. Equals treats two
 * links as equal when their end IDs and ghost flag match.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using VisualHint.SmartPropertyGrid;

namespace EvriNor.FlowCharts
{
    public class FlowChartLink: ICloneable
    {
        #region Constructor
        public FlowChartLink()
        {
            ToNodeID                = 0;
            FromNodeID              = 0;
            // Init is virtual and runs from this constructor, so a derived override runs before
            // the derived constructor body.
            Init();
        }

        public FlowChartLink(int fromNodeID, int toNodeID)
        {
            ToNodeID				= toNodeID;
            FromNodeID				= fromNodeID;
            Init();
        }

        protected virtual void Init()
        {
            PointsToGhost = false;

            ClassExtender = new ClassExtender();
            ClassExtender.SetSourceObject( this );
        }
        #endregion


        #region Public app Properties
       
        /// <summary>
		/// The node that this link comes from.
		/// </summary>
		[Description("The link comes from the node with this ID")]
        [DisplayName("From Node ID")]
        [SortedProperty( 10 )]
        [ReadOnly( true )]
		public int FromNodeID { get; set; }

	
        /// <summary>
		/// The node that this link points to.
		/// </summary>
        [Description("The link points to the node with this ID")]
		[ReadOnly( true )]
		[DisplayName("To Node ID")]
        [SortedProperty(20)]
		public int ToNodeID { get; set; }

        /// <summary>
        /// True if the link points to a ghost node.
        /// </summary>
        [Browsable( false) ]
        public bool PointsToGhost { get; set; }

        public ClassExtender ClassExtender { get; set; }

        #region ICloneable Members
        public virtual object Clone()
        {
            // The copy keeps the same ClassExtender object as the source, because MemberwiseClone
            // copies the reference.
            return this.MemberwiseClone();
        }
        #endregion

        public override string ToString()
        {
            if( PointsToGhost == true )
            {
                // For a ghost link from 2 to 5 this gives "Ghost Link from 2 to 5".
                return "Ghost Link from " + FromNodeID + " to " + ToNodeID;
            }
            else
            {
                return "Link from " + FromNodeID + " to " + ToNodeID; 
            }
        }
        #endregion

        public override bool Equals(object obj)
        {
            FlowChartLink otherLink = obj as FlowChartLink;

            if (otherLink == null)
            {
                return false;
            }

            // The ClassExtender is not part of the comparison.
            if (ToNodeID == otherLink.ToNodeID && FromNodeID == otherLink.FromNodeID && PointsToGhost == otherLink.PointsToGhost)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Built from the same fields that Equals compares, so equal links hash alike.
            return ToNodeID.GetHashCode() ^ FromNodeID.GetHashCode() ^ PointsToGhost.GetHashCode();
        }

        public void SetSourceObject()
        {
            ClassExtender.SetSourceObject( this );
        }

    }
}
