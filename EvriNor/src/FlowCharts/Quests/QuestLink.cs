/*
 * A quest link with one extra flag, RequiredToExitObjective, shown as a checkbox in the property
 * grid.
 */
using System;
using EvriNor.FlowCharts;
using System.ComponentModel;
using VisualHint.SmartPropertyGrid;

namespace EvriNor.FlowCharts.Quests
{
    public class QuestLink : FlowChartLink, ICloneable
    {        

        public QuestLink() 
            : base()
        {
        }

        public QuestLink(int fromNodeID, int toNodeID)
            : base(fromNodeID, toNodeID)
        {
        }

        protected override void Init()
        {
            // This runs from the FlowChartLink constructors through the virtual Init, before this
            // class's constructor bodies, which is why the default is set here.
            RequiredToExitObjective = false;
            base.Init();
        }

        #region Public app Properties

        /// <summary>
        /// An objective cannot be advanced unless all events that have this set to true have been triggered.
        /// </summary>
        [DisplayName("Required To Exit Objective")]
        [Description("An active objective cannot be exited until all events marked as \"required to exit\" have been triggered.")]
        [CheckBoxLook]
        [CheckBoxFeel]
        [SortedProperty( 40 )]
        public bool RequiredToExitObjective
        {
            get;
            set;
        }
        #endregion

        #region ICloneable Members
        public override object Clone()
        {
            // Shares the ClassExtender with the source, as FlowChartLink.Clone does.
            return this.MemberwiseClone();
        }
        #endregion
    }
}
