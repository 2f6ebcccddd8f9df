/*
 * Defines quest events that the editor shows in a property grid and saves as XML. A base class
 * holds an ID and a display name, and subclasses cover moving through a trigger and interacting
 * with an object. Each subclass fixes its EventType through a read-only override, which XmlIgnore
 * keeps out of saved files. Events copy through MemberwiseClone, and Copy overwrites one event's
 * writable properties with another's by reflection.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using VisualHint.SmartPropertyGrid;

namespace EvriNor.FlowCharts.Quests
{
    public abstract class QuestEvent : ICloneable
    {
        /// <summary>
        /// A new event holds this ID until one is assigned.
        /// </summary>
        public const int    INVALID_EVENT_ID        = -1;

        [SortedProperty(1)]
        [DisplayName("Event ID")]
        [Description("Unique identifier associated with the event.")]
        [ReadOnly(true)]
        public int EventID
        {
            get;
            set;
        }

        [XmlIgnore]
        [Browsable(false)]
        public abstract QuestEventType EventType
        {
            get;
        }
        
        [DisplayName("Display Name")]
        [SortedProperty(5)]
        [Description("The text to display for the event in tools.")]
        public string           DisplayName                 { get; set; }
        

        public QuestEvent()
        {
            EventID = INVALID_EVENT_ID;
        }

        #region ICloneable Members

        public virtual object Clone()
        {
            // The properties shown are ints and strings, so the shallow copy shares nothing
            // mutable.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Copys the important properties from the given event to this event.
        /// </summary>
        /// <param name="questEvent"></param>
        public void Copy(QuestEvent questEvent)
        {
            // Properties come from this object's runtime type, so the source must be of that type
            // or derived from it for GetValue to succeed.
            System.Reflection.PropertyInfo[] pInfoArray = this.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo info in pInfoArray)
            {
                // Read-only properties such as EventType are skipped. Values are assigned as they
                // are, so any reference-typed value ends up shared.
                if (info.CanWrite == true)
                {
                    info.SetValue(this, info.GetValue(questEvent, null), null);
                }
            }
        }

        #endregion
    }

    public class QuestEventLocation : QuestEvent, ICloneable
    {
        [XmlIgnore]
        [Browsable(false)]
        public override QuestEventType EventType
        {
            get { return QuestEventType.Location; }
        }

        [DisplayName("Trigger Name")]
        [SortedProperty(20)]
        [Description("The name of the trigger the player must move through.")]
        public string TriggerObject
        {
            get;
            set;
        }

        public QuestEventLocation() : base ()
        {
            TriggerObject = String.Empty;
        }

        #region ICloneable Members

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

        public override string ToString()
        {
            // For EventID 3, DisplayName "Gate" and TriggerObject "T1" this gives "3 - Gate(T1)".
            return String.Format("{0} - {1}({2})", EventID, DisplayName, TriggerObject);
        }
    }

    public class QuestEventInteract : QuestEvent, ICloneable
    {
        [XmlIgnore]
        [Browsable(false)]
        public override QuestEventType EventType
        {
            get { return QuestEventType.Interact; }
        }

        [SortedProperty(20)]
        [DisplayName("Object Name")]
        [Description("The name of the object that muste be interacted with.")]
        public string Object
        {
            get;
            set;
        }

        public QuestEventInteract()
            : base()
        {
            Object = String.Empty;
        }

        #region ICloneable Members

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

        public override string ToString()
        {
            return String.Format("{0} - {1}({2})", EventID, DisplayName, Object);
        }
    }
}
