/*
 * A quest event tied to a global variable's tag and an integer value, shown and saved like the
 * other quest events.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using VisualHint.SmartPropertyGrid;

namespace EvriNor.FlowCharts.Quests
{
    public class QuestEventGlobalVariable : QuestEvent, ICloneable
    {
        [XmlIgnore]
        [Browsable(false)]
        public override QuestEventType EventType
        {
            get { return QuestEventType.GlobalVariable; }
        }

        /// <summary>
        /// The tag of the global to monitor.
        /// </summary>
        [SortedProperty(20)]
        [DisplayName("Variable Name")]
        [Description("The name of the global variable to look at.")]
        [GlobalVariableSelectBase()]
        public string VariableName
        {
            get;
            set;            
        }

        /// <summary>
        /// The value the global is compared to.
        /// </summary>
        [DisplayName("Variable Value")]
        [Description("The event will trigger when the global variable is changed to this value.")]
        [SortedProperty(21)]
        public int VariableValue
        {
            get;
            set;
        }


        public QuestEventGlobalVariable()
        {
            VariableName = String.Empty;
            // A new event names no variable and holds -1 until set.
            VariableValue = -1;
        }


        #region ICloneable Members
        public override object Clone()
        {
            // An int and strings, so the shallow copy shares nothing mutable.
            return this.MemberwiseClone();
        }
        #endregion

        public override string ToString()
        {        
            // For event 5 named "Door", watching "DoorOpen" with value 1, this gives "5 -
            // Door(DoorOpen, 1)".
            return String.Format( "{0} - {1}({2}, {3})", EventID, DisplayName, VariableName, VariableValue);
        }
    }
}
