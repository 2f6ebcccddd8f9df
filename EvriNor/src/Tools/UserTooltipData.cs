/*
 * Keeps tooltip texts keyed by a game class name and a member name, loads and saves them as an XML
 * file, and sorts them for display. Lookups compare both names exactly and case-sensitively, and
 * the first match wins. Each tooltip also offers a display form of its class name with any
 * namespace removed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;

namespace EvriNor.Tools
{
    [Serializable]
    public class UserTooltipData : ICloneable
    {
        [Browsable( false )]
        public List<UserTooltip> UserTooltips
        {
            get;
            set;
        }


        [Serializable]
        public class UserTooltip : ICloneable
        {
            /// <summary>
            /// The name of the class in the game.
            /// </summary>
            [Browsable( false)]
            public string ClassName
            {
                get;
                set;
            }

            /// <summary>
            /// The class name displayed in the tooltip browser.
            /// </summary>
            [XmlIgnore]
            [DisplayName("Class Name")]
            public string DisplayClassName
            {
                // Keeps the text after the last dot, so "Game.Units.Soldier" gives "Soldier". A
                // name with no dot, or one ending in a dot, is returned whole.
                get
                {
                    // Remove the namespace, if it exists.
                    int pos = ClassName.LastIndexOf('.');
                    if (pos >= 0 && pos < ClassName.Length - 1)
                    {
                        return ClassName.Substring( pos + 1 );
                    }
                    return ClassName;
                }
            }

            /// <summary>
            /// The member name in the game class.
            /// </summary>
            [DisplayName("Variable Name")]
            public string VariableName
            {
                get;
                set;
            }

            /// <summary>
            /// The test to add for class and member.
            /// </summary>
            [DisplayName("Tooltip Text")]
            public string Text
            {
                get;
                set;
            }


            

            #region ICloneable Members
            /// <summary>
            /// Three strings, so the shallow copy shares nothing mutable.
            /// </summary>
            public virtual object Clone()
            {
                return this.MemberwiseClone();
            }
            #endregion

            #region Constructors
            public UserTooltip()
            {
                ClassName = string.Empty;
                VariableName = string.Empty;
                Text = string.Empty;
            }

            /// <summary>
            /// Values are stored as given. The parameterless constructor, which XmlSerializer uses,
            /// starts all three as empty strings.
            /// </summary>
            public UserTooltip(string className, string variableName, string text )
            {
                ClassName = className;
                VariableName = variableName;
                Text = text;
            }
            #endregion


            public override string ToString()
            {
                return Text;
            }
        }

        #region Constructors

        public UserTooltipData()
        {
            // Starts empty, so Find and Sort work on a new object before any load.
            UserTooltips = new List<UserTooltip>();
        }

        #endregion

        #region ICloneable Members

        public virtual object Clone()
        {
            UserTooltipData data = this.MemberwiseClone() as UserTooltipData;
            data.UserTooltips = new List<UserTooltip>();

            UserTooltips.ForEach(s =>
            {
                data.UserTooltips.Add(s.Clone() as UserTooltip);
            });

            return data;
        }
        #endregion

        #region Load/Save

          /// <summary>
        /// Load the user tooltips.
        /// </summary>
        /// <param name="filename">The filename to load.</param>
        public static UserTooltipData Load( string filename )
        {
            // As with the global variables, the root element must match this type or Deserialize
            // throws. The file is closed by the using block.
            XmlSerializer serializer = new XmlSerializer(typeof(UserTooltipData));

            using (StreamReader reader = new StreamReader(filename))
            {
                return serializer.Deserialize(reader) as UserTooltipData;
            }
        }

        /// <summary>
        /// Saves the user tooltips.
        /// </summary>
        /// <param name="filename"></param>
        public static void Save(UserTooltipData data, string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(UserTooltipData));

            // Replaces any existing file at the path.
            using (StreamWriter writer = new StreamWriter(filename))
            {
                serializer.Serialize(writer, data);
            }
        }


        #endregion

        #region Tooltip Helpers

        public UserTooltip GetTooltip( string className, string variableName )
        {
            // String.Compare without ignoreCase is case-sensitive, so "Unit" and "unit" count as
            // different classes.
            return UserTooltips.Find(s => String.Compare(s.ClassName, className) == 0 && String.Compare(s.VariableName, variableName) == 0);
        }

        public string GetTooltipText(string className, string variableName )
        {
            UserTooltip tooltip = GetTooltip(className, variableName);
            if (tooltip == null)
            {
                // A missing tooltip gives an empty string rather than null.
                return string.Empty;
            }
            return tooltip.Text;
        }

        public void Sort()
        {
            // Groups tooltips by class name and orders members within each class, both by
            // culture-aware, case-sensitive comparison.
            UserTooltips.Sort(delegate(UserTooltip tooltip1, UserTooltip tooltip2)
            {
                int result = String.Compare(tooltip1.ClassName, tooltip2.ClassName);
                if (result == 0)
                {
                    return String.Compare(tooltip1.VariableName, tooltip2.VariableName);
                }
                else
                {
                    return result;
                }
            });
        }
        #endregion
    }
}
