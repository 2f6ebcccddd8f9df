/*
 * Holds one quest end state as an editable record with an ID shown read-only in the property grid,
 * a display name for tools and a package number. It can be cloned shallowly or filled from another
 * end state by reflection.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using EvriNor.FlowCharts;
using VisualHint.SmartPropertyGrid;

namespace EvriNor.FlowCharts.Quests
{
    public class QuestEndState : ICloneable
    {
        public const int INVALID_END_STATE_ID = -1;

        /// <summary>
        /// Derived from the ID with a fixed offset. For example, EndStateID 5 gives 35000 and the
        /// unset value -1 gives 29999. Because it has no setter, Copy skips it.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public int DescriptionID
        {
            get { return EndStateID + 30000; }
        }

        [SortedPropertyAttribute(1), DisplayName("End State ID"), ReadOnly(true),
        Description("Unique identifier associated with the end state.")]
        public int EndStateID
        {
            get;
            set;
        }

        [Description("The text to display for the end state in tools."), SortedPropertyAttribute(5), DisplayName("Display Name")]
        public string DisplayName
        {
            get;
            set;
        }

        [Category("Data"), SortedPropertyAttribute(20), DisplayName("Package ID"), ReadOnly(true)]
        public uint PackageID
        {
            get;
            set;
        }

        public QuestEndState()
        {
            EndStateID = INVALID_END_STATE_ID;
            PackageID = 1;
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Copies every public property that has a setter from the argument onto this object,
        /// looking the properties up on this instance's runtime type.
        /// </summary>
        public void Copy(QuestEndState questEndState)
        {
            PropertyInfo[] properties = GetType().GetProperties();
            foreach (PropertyInfo info in properties)
            {
                if (info.CanWrite)
                {
                    info.SetValue(this, info.GetValue(questEndState, null), null);
                }
            }
        }

        public override string ToString()
        {
            return string.Format("{0} - {1}", EndStateID, DisplayName);
        }
    }
}
