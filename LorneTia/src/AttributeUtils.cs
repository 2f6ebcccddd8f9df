/*
 * Static helpers for the Smart PropertyGrid that route grid events to the custom attributes on a
 * property and that build or resolve dotted property paths. The event handlers look for an
 * attribute first on the grid property value and then among the property descriptor's attributes.
 * The path helpers join display or underlying names up the parent enumerators. GetPropertyValue
 * and SetPropertyValue walk an object graph by matching each dotted segment against a property's
 * DisplayName or Name. All shared state lives in static fields, so every grid in the process sees
 * the same lock, hash, resource list and dialog events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using VisualHint.SmartPropertyGrid;

namespace LorneTia
{
    public class AttributeUtils
    {
        private static Hashtable s_readOnlyHash = new Hashtable();
        private static int[] s_customColors = new int[16];
        /// <summary>
        /// Set while an IsColorAttribute updates a property's color. Both grid handlers return at
        /// once while it is set, so events raised by that update are not handled again.
        /// </summary>
        private static bool s_updateLock = false;
        /// <summary>
        /// Null until a caller assigns it.
        /// </summary>
        private static List<string> s_resourceList = null;

        /// <summary>
        /// Raised by FireOnBeginDialogEvent and FireOnEndDialogEvent with the dialog as sender.
        /// Because they are static, handlers stay attached until removed.
        /// </summary>
        public static event EventHandler OnBeginDialogEvent;
        public static event EventHandler OnEndDialogEvent;

        public AttributeUtils()
        {
        }

        public static Hashtable ReadOnlyHash
        {
            get { return s_readOnlyHash; }
        }

        public static List<string> ResourceList
        {
            get { return s_resourceList; }
            set { s_resourceList = value; }
        }

        public static void DisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
        {
            if (s_updateLock)
            {
                return;
            }
            // Without a value object there is no descriptor or attribute to consult.
            if (e.PropertyEnum.Property.Value == null)
            {
                return;
            }

            List<Attribute> cAttributes = e.PropertyEnum.Property.Value.PropertyDescriptor.Attributes.Cast<Attribute>().ToList();

            // An attribute found on the grid value wins over one on the property descriptor; the
            // descriptor list is searched only when the value has none.
            CustomValuesAttribute cCustomValues = (CustomValuesAttribute)e.PropertyEnum.Property.Value.GetAttribute(typeof(CustomValuesAttribute));
            if (cCustomValues == null)
            {
                cCustomValues = cAttributes.FirstOrDefault(s => s is CustomValuesAttribute) as CustomValuesAttribute;
            }
            if (cCustomValues != null)
            {
                // A CustomValuesAttribute handles the event alone, so a property carrying both
                // attributes never gets its color updated here.
                cCustomValues.DisplayedValuesNeeded(string.Empty, e);
                return;
            }

            IsColorAttribute cIsColor = (IsColorAttribute)e.PropertyEnum.Property.Value.GetAttribute(typeof(IsColorAttribute));
            if (cIsColor == null)
            {
                cIsColor = cAttributes.FirstOrDefault(s => s is IsColorAttribute) as IsColorAttribute;
            }
            // The color is updated only when the property currently holds a value.
            if (cIsColor != null && e.PropertyEnum.Property.Value.GetValue() != null)
            {
                // The lock spans the call, so grid events raised while the color is updated return
                // early.
                s_updateLock = true;
                cIsColor.UpdatePropertyColor(e.PropertyEnum);
                s_updateLock = false;
            }
        }

        public static void InPlaceCtrlVisible(object sender, InPlaceCtrlVisibleEventArgs e)
        {
            if (s_updateLock)
            {
                return;
            }
            if (e.PropertyEnum.Property.Value == null)
            {
                return;
            }

            List<Attribute> cAttributes = e.PropertyEnum.Property.Value.PropertyDescriptor.Attributes.Cast<Attribute>().ToList();

            CustomValuesAttribute cCustomValues = (CustomValuesAttribute)e.PropertyEnum.Property.Value.GetAttribute(typeof(CustomValuesAttribute));
            if (cCustomValues == null)
            {
                cCustomValues = cAttributes.FirstOrDefault(s => s is CustomValuesAttribute) as CustomValuesAttribute;
            }
            // Only CustomValuesAttribute reacts to in-place control visibility; other attributes
            // are ignored.
            if (cCustomValues != null)
            {
                cCustomValues.InPlaceCtrlVisible(sender, e);
            }
        }

        public static void UpdateReadOnlyData(VisualHint.SmartPropertyGrid.PropertyGrid spgReadOnly, PropertyEnumerator pe)
        {
            int iId = 0;
            spgReadOnly.Clear();
            // iId++ passes 0, so the grid holds just one root category, with id 0.
            spgReadOnly.AppendRootCategory(iId++, "Read-Only Data");
        }

        public static string MakeNameFromProperty(PropertyEnumerator p)
        {
            string sName = "";
            if (p.HasParent)
            {
                // The recursion prefixes every ancestor's display name, categories included, so
                // Width under Geometry under category General gives General.Geometry.Width.
                sName = MakeNameFromProperty(p.Parent);
                sName += ".";
            }
            sName += p.Property.DisplayName;
            return sName;
        }

        public static string MakeUnderlyingNameFromProperty(PropertyEnumerator p)
        {
            string sName = "";
            if (p.HasParent)
            {
                // Same walk as MakeNameFromProperty, but it uses each property's Name instead of
                // its DisplayName.
                sName = MakeUnderlyingNameFromProperty(p.Parent);
                sName += ".";
            }
            sName += p.Property.Name;
            return sName;
        }

        public static string MakeNameFromPropertyWithoutCategories(PropertyEnumerator p)
        {
            string sName = "";
            if (p.HasParent)
            {
                PropertyEnumerator cParent = p.Parent;
                // Climbs past parents that have no property or are root categories. The climb
                // stops at the top node, and the check below rejects that node if it is still a
                // category, which leaves just this property's own name.
                while (cParent != null && cParent.HasParent && (cParent.Property == null || cParent.Property is RootCategory))
                {
                    cParent = cParent.Parent;
                }
                if (cParent != null && cParent.Property != null && !(cParent.Property is RootCategory))
                {
                    sName = MakeNameFromPropertyWithoutCategories(cParent);
                    sName += ".";
                }
            }
            sName += p.Property.DisplayName;
            return sName;
        }

        public static string MakeUnderlyingNameFromPropertyWithoutCategories(PropertyEnumerator p)
        {
            string sName = "";
            if (p.HasParent)
            {
                PropertyEnumerator cParent = p.Parent;
                while (cParent != null && cParent.HasParent && (cParent.Property == null || cParent.Property is RootCategory))
                {
                    cParent = cParent.Parent;
                }
                if (cParent != null && cParent.Property != null && !(cParent.Property is RootCategory))
                {
                    // Recursing into this same method drops categories at every level above, not
                    // just the nearest one.
                    sName = MakeUnderlyingNameFromPropertyWithoutCategories(cParent);
                    sName += ".";
                }
            }
            sName += p.Property.Name;
            return sName;
        }

        public static object GetPropertyValue(object obj, string propertyName)
        {
            // Each dotted segment is lowercased and compared, ignoring case, with a property's
            // DisplayName, or with its Name when it has none. "Geometry.Width" reads the property
            // displayed as Geometry, then Width on that value. obj must not be null.
            string[] sParts = propertyName.Split('.');
            object cCurrent = obj;
            object cValue = null;

            for (int iIndex = 0; iIndex < sParts.Length; iIndex++)
            {
                string sPart = sParts[iIndex].ToLower();
                Type cType = cCurrent.GetType();
                cValue = null;

                // A generic type that is not an IList shows an error box and returns null.
                if (cType.IsGenericType)
                {
                    if (!(cCurrent is IList))
                    {
                        KryptonMessageBox.Show("Cannot get property values for generic types other than lists: " + cType.Name, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    }
                }
                else
                {
                    // The first public property whose name matches, in reflection order, is read.
                    foreach (PropertyInfo cInfo in cType.GetProperties())
                    {
                        string sName = cInfo.Name;
                        object[] cDisplayNames = cInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                        if (cDisplayNames != null && cDisplayNames.Length > 0)
                        {
                            sName = (cDisplayNames[0] as DisplayNameAttribute).DisplayName;
                        }
                        if (string.Compare(sName, sPart, true) == 0)
                        {
                            try
                            {
                                // A getter exception, or an indexed property read without index
                                // arguments, shows an error box and returns null.
                                cValue = cInfo.GetValue(cCurrent, null);
                            }
                            catch (Exception err)
                            {
                                KryptonMessageBox.Show("Error Getting Property Value: " + err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return null;
                            }
                            break;
                        }
                    }
                }

                // A segment with no match, or a null value, ends the walk with null, so callers
                // cannot tell a null property from an unknown name.
                if (cValue == null)
                {
                    break;
                }
                cCurrent = cValue;
            }

            return cValue;
        }

        public static void SetPropertyValue(object obj, string propertyName, object valueToSet)
        {
            string[] sParts = propertyName.Split('.');
            int iIndex = 0;
            object cCurrent = obj;
            PropertyInfo cTargetInfo = null;

            // Uses the same segment matching as GetPropertyValue, but cCurrent advances only while
            // segments remain, so after the last segment it is the object that owns the property
            // in cTargetInfo.
            while (iIndex < sParts.Length)
            {
                string sPart = sParts[iIndex].ToLower();
                Type cType = cCurrent.GetType();
                object cValue = null;
                cTargetInfo = null;

                if (cType.IsGenericType)
                {
                    if (!(cCurrent is IList))
                    {
                        KryptonMessageBox.Show("Cannot set property values for generic types other than lists: " + cType.Name, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {
                    foreach (PropertyInfo cInfo in cType.GetProperties())
                    {
                        string sName = cInfo.Name;
                        object[] cDisplayNames = cInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                        if (cDisplayNames != null && cDisplayNames.Length > 0)
                        {
                            sName = (cDisplayNames[0] as DisplayNameAttribute).DisplayName;
                        }
                        if (string.Compare(sName.ToLower(), sPart, true) == 0)
                        {
                            try
                            {
                                cValue = cInfo.GetValue(cCurrent, null);
                                cTargetInfo = cInfo;
                            }
                            catch (Exception err)
                            {
                                KryptonMessageBox.Show("Error Setting Property Value: " + err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            break;
                        }
                    }
                }

                // When the final property's current value is null the loop still breaks here, but
                // cTargetInfo and cCurrent are already set, so a null property can still be
                // assigned.
                if (cValue == null)
                {
                    break;
                }
                iIndex++;
                if (iIndex < sParts.Length)
                {
                    cCurrent = cValue;
                }
            }

            // A null value or unknown name before the last segment leaves nothing to assign.
            if (cTargetInfo != null && cCurrent != null && iIndex >= sParts.Length - 1)
            {
                try
                {
                    Type cPropertyType = cTargetInfo.PropertyType;
                    // Convert.ChangeType needs an IConvertible value: "12" becomes 12 for an int
                    // property, while enum or Nullable<T> targets throw and reach the error box.
                    object cConverted = Convert.ChangeType(valueToSet, cPropertyType);
                    cTargetInfo.SetValue(cCurrent, cConverted, null);
                }
                catch (Exception err)
                {
                    KryptonMessageBox.Show("Error Setting Property Value: " + err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        public static object GetSubObjectFromProperty(object parentObject, string propertyName)
        {
            if (parentObject == null)
            {
                return null;
            }
            string sParentName = string.Empty;
            // Only the part before the last dot is resolved: "Geometry.Width" returns the Geometry
            // value, while a name without a dot returns null, not parentObject.
            if (propertyName.Contains("."))
            {
                sParentName = propertyName.Substring(0, propertyName.LastIndexOf("."));
            }
            if (!string.IsNullOrEmpty(sParentName))
            {
                return GetPropertyValue(parentObject, sParentName);
            }
            return null;
        }

        public static void PropertyButtonClicked(VisualHint.SmartPropertyGrid.PropertyGrid sender, PropertyButtonClickedEventArgs e)
        {
            AttributeCollection cDescriptorAttributes = e.PropertyEnum.Property.Value.PropertyDescriptor.Attributes;
            // Descriptor attributes come first, then any value attributes not already present.
            // Contains uses Attribute.Equals, which compares field values, so an equal copy is
            // skipped.
            ArrayList cValueAttributes = e.PropertyEnum.Property.Value.GetAttributes();

            List<Attribute> cAttributes = new List<Attribute>();
            foreach (Attribute cAttribute in cDescriptorAttributes)
            {
                cAttributes.Add(cAttribute);
            }
            foreach (Attribute cAttribute in cValueAttributes)
            {
                if (!cAttributes.Contains(cAttribute))
                {
                    cAttributes.Add(cAttribute);
                }
            }

            foreach (Attribute cAttribute in cAttributes)
            {
                // The interface is matched by name, and every matching attribute gets the click,
                // in list order.
                if (cAttribute.GetType().GetInterface(typeof(ICustomButtonEventAttribute).Name) != null)
                {
                    ICustomButtonEventAttribute cButtonAttribute = (ICustomButtonEventAttribute)cAttribute;
                    cButtonAttribute.PropertyButtonClicked(sender, e);
                }
            }
        }

        public static void FireOnBeginDialogEvent(Component dialog)
        {
            // With no subscribers nothing is raised.
            if (OnBeginDialogEvent != null)
            {
                OnBeginDialogEvent(dialog, new EventArgs());
            }
        }

        public static void FireOnEndDialogEvent(Component dialog)
        {
            if (OnEndDialogEvent != null)
            {
                OnEndDialogEvent(dialog, new EventArgs());
            }
        }
    }
}
