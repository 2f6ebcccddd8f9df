using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;

using VisualHint.SmartPropertyGrid;

namespace LorneTia
{
    /// <summary>
    /// Utility class used to aid in modifying and utilizing a VisualHint SmartPropertyGrid.
    /// </summary>
    public class PropertyGridUtils
    {
        /// <summary>
        /// Populates the PropertyGrid with properties from the specified object.
        /// </summary>
        /// <param name="cGrid">Grid to populate.</param>
        /// <param name="oObject">Object to populate from.</param>
        /// <param name="sCategory">Name of the category that holds the object properties.</param>
        /// <param name="cRoot">Root enumerator of the grid.</param>
        /// <param name="iID">Integer to hold the next ID to assign to the grid's properties.</param>
        /// <param name="cAttributes">Attributes to assign to the grid's properties.</param>
        public static void AssignPropertiesToGrid(PropertyGrid cGrid, object oObject, string sCategory,
            PropertyEnumerator cRoot, ref int iID, params Attribute[] cAttributes)
        {
            // Create the category at the specified parent and use that as the parent for all properties in the object
            PropertyEnumerator cParent = cGrid.AppendSubCategory(cRoot, iID++, sCategory);
            // Get the type of the object
            Type type = oObject.GetType();
            // Use reflection to get all properties of the object
            PropertyInfo[] cProperties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            // Iterate through all properties
            foreach (PropertyInfo cPropertyInfo in cProperties)
            {
                // If there is a browsable attribute and it is false, here or on the property it overrides, ignore this property
                if (Attribute.GetCustomAttributes(cPropertyInfo, typeof(BrowsableAttribute), true).OfType<BrowsableAttribute>().Where(
                    d => !d.Browsable).Count() > 0)
                    continue;

                // Get the display name attribute.
                DisplayNameAttribute displayName = 
                    (DisplayNameAttribute)cPropertyInfo.GetCustomAttributes(typeof(DisplayNameAttribute),
                    true).FirstOrDefault();

                // Get the description attribute
                DescriptionAttribute description =
                    (DescriptionAttribute)cPropertyInfo.GetCustomAttributes(typeof(DescriptionAttribute),
                    true).FirstOrDefault();

                // Actually add the property to the grid.
                PropertyEnumerator cPropertyEnumerator =
                    cGrid.AppendProperty(cParent, iID++, displayName != null ? displayName.DisplayName : cPropertyInfo.Name,
                    oObject, cPropertyInfo.Name, description != null ? description.Description : "", cAttributes);
                // Add the target instance to the grid.
                cGrid.AddTargetInstance(cPropertyEnumerator, oObject, cPropertyInfo.Name);
            }
        }

        /// <summary>
        /// Finds the StringLimitErrorAttribute in the property enumerator passed.
        /// </summary>
        /// <param name="propertyEnum">Property enumeration to look through for the StringLimitErrorAttribute.</param>
        /// <returns>The StringLimitAttribute if one is found, null otherwise.</returns>
        public static StringLimitErrorAttribute FindStringLimitErrorAttribute(PropertyEnumerator propertyEnum)
        {
            // Make sure the property enumerator is valid
            if (propertyEnum == null)
                return null;

            // Make sure there is a valid property value
            PropertyEnumerator loopEnum = propertyEnum;
            // A missing Property or Value ends the lookup with null instead of throwing, so a row
            // without a value simply reports no attribute.
            if (loopEnum.Property == null)
                return null;
            if (loopEnum.Property.Value == null)
                return null;

            // Now retrieve the custom attribute from the property enumerator's value
            Attribute att = loopEnum.Property.Value.GetAttribute(typeof(StringLimitErrorAttribute));
            // Check for validity
            if (att != null && att is StringLimitErrorAttribute)
                return att as StringLimitErrorAttribute;

            // Reached when the value has no attribute of this type. Only this one enumerator is
            // checked, never its parents; FindUserModifiedAttribute is the variant that climbs the
            // tree.
            return null;
        }

        /// <summary>
        /// Attempts to find an attribute of a specific type inside the grid.
        /// </summary>
        /// <param name="propertyEnum">Property enumerator to look through.</param>
        /// <param name="attributeType">Type of the attribute to find.</param>
        /// <returns>The attribute if one is found, null otherwise.</returns>
        public static Attribute FindAttribute(PropertyEnumerator propertyEnum, Type attributeType)
        {
            // Make sure the property enumerator is valid
            if (propertyEnum == null)
                return null;

            // Make sure there is a valid property value
            PropertyEnumerator loopEnum = propertyEnum;
            // The guards are the same as in FindStringLimitErrorAttribute: a null Property or
            // Value returns null.
            if (loopEnum.Property == null)
                return null;
            if (loopEnum.Property.Value == null)
                return null;

            // Now retrieve the custom attribute from the property enumerator's value
            Attribute att = loopEnum.Property.Value.GetAttribute(attributeType);
            // Check for validity
            if (att != null)
                return att;

            // Only this enumerator's own value is examined. FindParentAttribute is the variant
            // that also tries each ancestor.
            return null;
        }

        /// <summary>
        /// Finds the UserModifiedAttribute in the property enumerator or any of its parents.
        /// </summary>
        /// <param name="propertyEnum">Property enumerator to start searching from.</param>
        /// <returns>The UserModifiedAttribute if one is found, null otherwise.</returns>
        public static UserModifiedAttribute FindUserModifiedAttribute(PropertyEnumerator propertyEnum)
        {
            // loopEnum is replaced by its Parent at the end of each pass, so the search runs from
            // the given node toward the root.
            PropertyEnumerator loopEnum = propertyEnum;
            // The loop ends only through a return: either a match, or a level with no enumerator,
            // no property or no value. A level missing its value therefore stops the climb even
            // when a higher ancestor carries the attribute.
            while(true)
            {
                // Make sure there is a valid property value
                if (loopEnum == null)
                    return null;
                if (loopEnum.Property == null)
                    return null;
                if (loopEnum.Property.Value == null)
                    return null;

                // Now retrieve the custom attribute from the property enumerator's value
                Attribute att = loopEnum.Property.Value.GetAttribute(typeof(UserModifiedAttribute));
                // Check for validity
                if (att != null && att is UserModifiedAttribute)
                    return att as UserModifiedAttribute;
                // Not found at this level, so the search moves up one. The nearest level wins: if
                // both a property and its parent carry the attribute, the property's own attribute
                // is returned.
                loopEnum = loopEnum.Parent;
            }
        }


        /// <summary>
        /// Finds an attribute of a specific type in the property enumerator or any of its parents.
        /// </summary>
        /// <param name="propertyEnum">Property enumerator to start searching from.</param>
        /// <param name="attributeType">Type of the attribute to find.</param>
        /// <returns>The attribute if one is found, null otherwise.</returns>
        public static Attribute FindParentAttribute(PropertyEnumerator propertyEnum, Type attributeType)
        {
            // This is the same upward walk as FindUserModifiedAttribute, but it looks for whatever
            // attribute type the caller names.
            PropertyEnumerator loopEnum = propertyEnum;
            while (true)
            {
                // Make sure there is a valid property value
                if (loopEnum == null)
                    return null;
                if (loopEnum.Property == null)
                    return null;
                if (loopEnum.Property.Value == null)
                    return null;

                // Now retrieve the custom attribute from the property enumerator's value
                Attribute att = loopEnum.Property.Value.GetAttribute(attributeType);
                // Check for validity
                if (att != null)
                    return att;
                // Climbs one level. The first and closest level whose value reports the attribute
                // is the one returned.
                loopEnum = loopEnum.Parent;
            }
        }

        /// <summary>
        /// Finds a parent object with the provided type.
        /// </summary>
        /// <param name="propertyEnum">Enumerator to search through.</param>
        /// <param name="type">Type the parent needs to be.</param>
        /// <param name="targetInstanceIndex">Index of the target object.</param>
        /// <returns>The parent object if one is found, null otherwise.</returns>
        public static object FindParentObjectFromType(PropertyEnumerator propertyEnum, Type type, uint targetInstanceIndex)
        {
            // Walks from propertyEnum toward the root and checks, on each level, the target object
            // at targetInstanceIndex.
            PropertyEnumerator loopEnum = propertyEnum;
            while (true)
            {
                // Make sure there is a valid property value
                if (loopEnum == null)
                    return null;
                if (loopEnum.Property == null)
                    return null;
                if (loopEnum.Property.Value == null)
                    return null;
                if (loopEnum.Property.Value.TargetInstances == null)
                    return null;
                // The index must fit on every level that is passed. For example, index 1 on a
                // level holding a single target instance gives Length 1 <= 1, and the search ends
                // with null.
                if (loopEnum.Property.Value.TargetInstances.Length <= targetInstanceIndex)
                    return null;

                // Now retrieve the target object from the property enumerator's value
                object obj = loopEnum.Property.Value.TargetInstances[targetInstanceIndex];
                // A null target at this index ends the whole search instead of skipping on to the
                // parent.
                if (obj == null)
                    return null;
                // Check for validity
                if(obj.GetType() == type || obj.GetType().IsSubclassOf(type) ||
                    CommonUtils.ImplementsInterface(obj.GetType(), type))
                    return obj;
                // A match, tested above, is the exact type, any subclass of it, or a type that
                // passes CommonUtils.ImplementsInterface. Otherwise the parent level is tried
                // next.
                loopEnum = loopEnum.Parent;
            }
        }

        /// <summary>
        /// Finds a parent object with the provided attribute type.
        /// </summary>
        /// <param name="propertyEnum">Property enumerator.</param>
        /// <param name="type">Attribute type.</param>
        /// <param name="targetInstanceIndex">Target instance index.</param>
        /// <returns>The parent object if one is found, null otherwise.</returns>
        public static object FindParentObjectWithAttributeType(PropertyEnumerator propertyEnum, Type type, uint targetInstanceIndex)
        {
            // Works like FindParentObjectFromType, but it matches on an attribute declared on the
            // target object's type rather than on the type itself.
            PropertyEnumerator loopEnum = propertyEnum;
            while (true)
            {
                // Make sure there is a valid property value
                if (loopEnum == null)
                    return null;
                if (loopEnum.Property == null)
                    return null;
                if (loopEnum.Property.Value == null)
                    return null;
                if (loopEnum.Property.Value.TargetInstances == null)
                    return null;
                // An index beyond this level's target list ends the search with null, just as in
                // FindParentObjectFromType.
                if (loopEnum.Property.Value.TargetInstances.Length <= targetInstanceIndex)
                    return null;

                // Now retrieve the target object from the property enumerator's value
                object obj = loopEnum.Property.Value.TargetInstances[targetInstanceIndex];
                if (obj == null)
                    return null;

                // Passing inherit as true makes an attribute declared on a base class of the
                // target's type count as a match as well.
                object[] att = obj.GetType().GetCustomAttributes(type, true);
                // Check for validity
                if (att != null && att.Length > 0)
                    return obj;
                // No attribute at this level, so the search moves up one.
                loopEnum = loopEnum.Parent;
            }
        }
        /// <summary>
        /// Finds the target instance index for the targeted object.
        /// </summary>
        /// <param name="obj">Object to retrieve index for.</param>
        /// <param name="propertyEnum">Enumerator to search through.</param>
        /// <returns>The index of the target object.</returns>
        public static uint FindTargetIndex(object obj, PropertyEnumerator propertyEnum)
        {
            // Default value
            uint returnValue = 0;
            // Make sure all values are valid
            if (obj == null)
                return returnValue;
            // Zero is both the fallback and a real index, so a caller cannot tell "first target
            // instance" apart from "not found" or "invalid input".
            if (propertyEnum == null)
                return returnValue;
            if (propertyEnum.Property == null)
                return returnValue;
            if (propertyEnum.Property.Value == null)
                return returnValue;

            // Loop through the property enumerator's value to discover which index is appropriate
            for (uint i = 0; i < propertyEnum.Property.Value.TargetInstances.Length; ++i)
            {
                // The == operator on object compares references, so an equal but distinct object
                // is never matched.
                if (obj == propertyEnum.Property.Value.TargetInstances[i])
                    return i;
            }

            // No target instance was the same object, so the method falls back to 0.
            return returnValue;
        }

        /// <summary>
        /// Holds layouts read from the file, keyed by type GUID. LoadLayoutStates fills it from
        /// nodes that have a Type attribute, and GetLayoutStates reads it for types without
        /// DynamicPropertyGridAttribute.
        /// </summary>
        private static Dictionary<Guid, GridLayoutData> s_loadedLayoutData = new Dictionary<Guid, GridLayoutData>();
        /// <summary>
        /// Holds loaded layouts for dynamic types, keyed by the hash that GetHashCode(Type, IList)
        /// builds from a type and the element types of its collection.
        /// </summary>
        private static Dictionary<Int32, GridLayoutData> s_loadedDynamicLayoutData = new Dictionary<Int32, GridLayoutData>();
        /// <summary>
        /// Holds states built or stored during this session for ordinary types. GetLayoutStates
        /// returns an entry from here before it looks at loaded data, and SaveLayoutStates writes
        /// these in place of any loaded data with the same key.
        /// </summary>
        private static Dictionary<Guid, PropertiesStates> s_layoutStates = new Dictionary<Guid, PropertiesStates>();
        /// <summary>
        /// Holds session states for dynamic types, keyed the same way as s_loadedDynamicLayoutData.
        /// </summary>
        private static Dictionary<Int32, PropertiesStates> s_dynamicLayoutStates = new Dictionary<Int32, PropertiesStates>();

        /// <summary>
        /// Gets the layout states for a specific type.
        /// </summary>
        /// <param name="type">Type to retrieve layout states for.</param>
        /// <param name="propertyGrid">Property grid to have layout assigned to.</param>
        /// <returns>The layout states for the type provided.</returns>
        public static PropertiesStates GetLayoutStates(Type type, PropertyGrid propertyGrid)
        {
            // Check for validity
            if (type == null)
                return null;

            // Check for dynamic type.
            object[] atts = type.GetCustomAttributes(typeof(DynamicPropertyGridAttribute), true);
            // hash stays 0 for ordinary types. Later code uses hash != 0 to choose between the
            // dynamic and the ordinary dictionaries.
            int hash = 0;
            // Kept so that the result can be cached through the dynamic overload of
            // SetLayoutStates.
            IList collection = null;
            // A type marked with DynamicPropertyGridAttribute has its layout keyed by what its
            // collection holds, not only by its own GUID.
            if (atts != null && atts.Length > 0)
            {
                // Only the first such attribute on the type is used.
                var dynamicPropertyAttribute = atts[0] as DynamicPropertyGridAttribute;
                if (dynamicPropertyAttribute == null)
                    return null;
                // CollectionProperty names a public property of type. Its value on the grid's
                // SelectedObject supplies the elements that go into the key.
                PropertyInfo prop = type.GetProperty(dynamicPropertyAttribute.CollectionProperty);
                if (prop == null)
                    return null;
                // The declared property type must be generic and its value must be an IList.
                // Otherwise no layout is returned.
                if (!prop.PropertyType.IsGenericType)
                    return null;
                // The value is read from propertyGrid.SelectedObject, so the grid must already
                // show an instance of type.
                collection = prop.GetValue(propertyGrid.SelectedObject, null) as IList;
                if (collection == null)
                    return null;
                // Get the hash based on the type and collection.
                hash = GetHashCode(type, collection);
                // Check to see if we already have this layout stored in the dynamic layout states. If we do, simply return it.
                if (s_dynamicLayoutStates.ContainsKey(hash))
                    return s_dynamicLayoutStates[hash];
            }
            else
            {
                // Check to see if we already have this layout stored in the layout states. If we do, simply return it.
                if (s_layoutStates.ContainsKey(type.GUID))
                    return s_layoutStates[type.GUID];
            }

            // Make sure the grid is valid
            if (propertyGrid == null)
                return null;

            // Check to see if we already have the data for this layout loaded. If not, simply set it at the desired values and return it.
            // This converts the loaded layout states into the proper properties states.
            PropertiesStates states = null;
            // data stays null unless a saved layout exists for this key, and without it nothing is
            // applied or cached.
            GridLayoutData data = null;
            // Dynamic path: a missing entry leaves data null, and the method returns null at its
            // end.
            if (hash != 0)
            {
                if (s_loadedDynamicLayoutData.ContainsKey(hash))
                {
                    // SavePropertiesStates(true) takes a snapshot of the grid's current
                    // properties. The loaded expansion flags are applied to the entries of that
                    // snapshot.
                    states = propertyGrid.SavePropertiesStates(true) as PropertiesStates;
                    if (states == null)
                        return null;
                    data = s_loadedDynamicLayoutData[hash];
                }
            }
            else
            {
                // Ordinary path: with no loaded data for this type GUID, the method returns null
                // at once and caches nothing.
                if (s_loadedLayoutData.ContainsKey(type.GUID))
                {
                    states = propertyGrid.SavePropertiesStates(true) as PropertiesStates;
                    if (states == null)
                        return null;
                    data = s_loadedLayoutData[type.GUID];
                }
                else
                    // Do nothing.
                    return null;
            }

            // Set the states all at once.
            if (data != null)
            {
                // The header values from the file are copied onto the fresh snapshot before the
                // expansion flags are applied.
                states.SaveVisualAttributes = data.SaveVisualAttributes;
                states.SelectedPropertyVisibleIndex = data.SelectedPropertyVisibleIndex;
                states.FirstDisplayedPropertyHashcode = data.FirstDisplayedPropertyHashcode;
                states.FirstDisplayedLine = data.FirstDisplayedLine;
                // Each current property is matched to the saved entries by its path hash. For
                // example, Color shown under Appearance hashes the string "Appearance.Color", and
                // a saved entry with that hash sets its expansion. Properties with no saved entry
                // keep their current expansion.
                foreach (DictionaryEntry entry in states.States)
                {
                    PropertiesStates.PropertyState state = (PropertiesStates.PropertyState)entry.Value;
                    int propertyHash = GetPropertyHashCode(state.propertyEnumerator);

                    // Search through the loaded layout data to see which matches.
                    foreach(GridLayoutData.State s in data.States)
                    {
                        if(propertyHash == s.m_hash)
                        {
                            // ExpandProperty receives the saved flag as it stands, so a saved
                            // false collapses a property that is currently open.
                            propertyGrid.ExpandProperty(state.propertyEnumerator, s.m_expanded);
                            // The first matching entry wins. Later entries with the same hash are
                            // ignored.
                            break;
                        }
                    }
                }
                // Cache the states.
                if (collection != null)
                    SetLayoutStates(type, states, collection);
                else
                    SetLayoutStates(type, states);
                // The snapshot is cached, so the next call with this key returns it from the
                // states map without applying the file data again.
                return states;
            }
            // Reached when a dynamic type has no loaded layout for its current hash.
            return null;
        }

        /// <summary>
        /// Sets the layout states for a specific type.
        /// </summary>
        /// <param name="type">Type to set states for.</param>
        /// <param name="states">States to save.</param>
        public static void SetLayoutStates(Type type, PropertiesStates states)
        {
            // Check for validity
            if (type == null || states == null)
                return;

            // Check to see if the states already exist, simply replace them. Otherwise, add them.
            if (s_layoutStates.ContainsKey(type.GUID))
                s_layoutStates[type.GUID] = states;
            else
                s_layoutStates.Add(type.GUID, states);
        }

        /// <summary>
        /// Sets the layout states for a specific type in dynamic layouts.
        /// </summary>
        /// <param name="type">Type to set states for.</param>
        /// <param name="states">States to save.</param>
        /// <param name="collection">The collection for the dynamic layout.</param>
        public static void SetLayoutStates(Type type, PropertiesStates states, IList collection)
        {
            // The key depends on the element types currently in the collection, so the same type
            // with a different mix of element types gets a separate entry.
            int hash = GetHashCode(type, collection);
            // An existing entry is overwritten, so the most recent states are the ones
            // SaveLayoutStates writes.
            if (s_dynamicLayoutStates.ContainsKey(hash))
                s_dynamicLayoutStates[hash] = states;
            else
                s_dynamicLayoutStates.Add(hash, states);
        }

        /// <summary>
        /// Gets the hash code matching this particular type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="collection">The collection whose element types are part of the hash.</param>
        /// <returns>The hash code.</returns>
        private static int GetHashCode(Type type, IList collection)
        {
            // Get the base hash.
            string hash = type.GUID.ToString();
            // Check the collection and get the type for each element as well.
            foreach (object obj in collection)
                hash += obj.GetType().GUID.ToString();
            // Return the hash
            return hash.GetHashCode();
        }

        /// <summary>
        /// Identifies a property across sessions by hashing its dotted display-name path. For
        /// example, Color under Appearance becomes "Appearance.Color". Two properties with the same
        /// path share a hash, and changing any ancestor's display name changes the hash, so a saved
        /// flag no longer matches.
        /// </summary>
        private static int GetPropertyHashCode(PropertyEnumerator propertyEnum)
        {
            // Check for validity
            if (propertyEnum == null)
                return 0;

            // Split each part and cache it.
            string hashCode = propertyEnum.Property.DisplayName;
            // Starts with the property's own display name and puts each ancestor's name in front
            // of it.
            PropertyEnumerator iterator = propertyEnum;
            // Stops at the first parent without a Property, which this loop treats as the top of
            // the tree.
            while(iterator.Parent.Property != null)
            {
                hashCode = iterator.Parent.Property.DisplayName + "." + hashCode;
                iterator = iterator.Parent;
            }

            // The int produced by string.GetHashCode for the joined path is the value stored in
            // the XML and compared in GetLayoutStates.
            return hashCode.GetHashCode();
        }

        /// <summary>
        /// Loads the layout states from a file.
        /// </summary>
        /// <param name="filename">Filename to load from.</param>
        public static void LoadLayoutStates(string filename)
        {
            // Nothing to load if the file does not exist.
            if (!System.IO.File.Exists(filename))
                return;
            // Clear the layout states.
            s_layoutStates.Clear();
            // Clearing happens only after the file has been found to exist. A missing file leaves
            // the current caches as they are, while a file that then fails to load or has the
            // wrong root leaves them empty.
            s_loadedLayoutData.Clear();
            s_dynamicLayoutStates.Clear();
            s_loadedDynamicLayoutData.Clear();
            // Make sure the file exists.
            if (!System.IO.File.Exists(filename))
                return;
            // Get a temporary reference to the xml configuration file
            System.Xml.XmlDocument xml = new XmlDocument();
            // A null XmlResolver stops the document from fetching external DTDs or entities while
            // it loads.
            xml.XmlResolver = null;
            // Load the contents of the xml file into memory
            try
            {
                xml.Load(filename);
            }
            catch (Exception)
            {
                // Any load error, such as malformed XML or an unreadable file, ends the method
                // with all four dictionaries empty.
                return;
            }
            // Validate the contents of the xml file
            XmlElement root = xml.DocumentElement;
            // A document with no root element, or with a root not named PropertyGridStates, is
            // ignored.
            if (root == null)
                return;
            // Make sure we are valid.
            if (root.Name != "PropertyGridStates")
                return;

            // Populate the list.
            foreach (XmlNode node in root.ChildNodes)
            {
                // Only States children are read. Each one carries either a Type GUID or a Hash,
                // matching what WriteGridLayoutAttributes writes. If both are present, Type is
                // used.
                if (node.Name == "States")
                {
                    // Try a normal states load.
                    if (node.Attributes["Type"] != null)
                    {
                        // Get the guid of the type, check to see if it is valid.
                        Guid guid;
                        try
                        {
                            // A Type value that new Guid cannot parse throws FormatException,
                            // which skips just this node.
                            guid = new Guid(node.Attributes["Type"].Value);
                        }
                        catch (FormatException)
                        {
                            continue;
                        }

                        // Get the data stored.
                        GridLayoutData data = DeserializeGridLayout(node);
                        // Dictionary.Add throws ArgumentException if two States nodes have the
                        // same Type, and nothing in this method catches it. The same holds for a
                        // repeated Hash below.
                        if (data != null)
                            s_loadedLayoutData.Add(guid, data);
                    }
                    // Check dynamic states load.
                    else if (node.Attributes["Hash"] != null)
                    {
                        // Format the hash properly.
                        int hash = 0;
                        // Hash must parse as a 32-bit integer. For example, -12345 is accepted,
                        // while 12.5 or a value outside the Int32 range skips the node.
                        if (!Int32.TryParse(node.Attributes["Hash"].Value, out hash))
                            continue;

                        // Get the data stored.
                        GridLayoutData data = DeserializeGridLayout(node);
                        // Dynamic entries are keyed by the stored number exactly as
                        // GetHashCode(Type, IList) produced it when it was saved.
                        if (data != null)
                            s_loadedDynamicLayoutData.Add(hash, data);
                    }
                }
            }

            if (s_layoutStates == null)
                s_layoutStates = new Dictionary<Guid, PropertiesStates>();
        }


        /// <summary>
        /// Saves the layout states for later use.
        /// </summary>
        /// <param name="filename">The filename to save to.</param>
        public static void SaveLayoutStates(string filename)
        {
            // Before building the document, the target directory is created and any read-only flag
            // on an existing file is cleared, through CommonUtils helpers.
            string directory = System.IO.Path.GetDirectoryName(filename);
            CommonUtils.CreateDirectory(directory);
            CommonUtils.RemoveReadOnly(filename);

            // Open up an xml document.
            XmlDocument xml = new XmlDocument();
            // Build the template xml.
            XmlElement root = xml.CreateElement("PropertyGridStates");
            // Build all new states here.
            foreach (var pair in s_layoutStates)
                SerializeGridLayout(xml, root, pair.Key, 0, pair.Value);
            // Ordinary entries, in the loop above, pass hash 0 and so get a Type attribute.
            // Dynamic entries pass Guid.Empty with a non-zero hash, which makes
            // WriteGridLayoutAttributes write Hash instead.
            foreach (var pair in s_dynamicLayoutStates)
                SerializeGridLayout(xml, root, Guid.Empty, pair.Key, pair.Value);
            // Build all non-viewed states here.
            foreach (var pair in s_loadedLayoutData)
            {
                // Loaded data for a type not opened during this session is written back unchanged,
                // so its layout survives sessions that never show that type.
                if (!s_layoutStates.ContainsKey(pair.Key))
                    SerializeGridLayout(xml, root, pair.Key, 0, pair.Value);
            }
            foreach (var pair in s_loadedDynamicLayoutData)
            {
                // Dynamic layouts are carried over in the same way when their hash was not seen
                // during this session.
                if (!s_dynamicLayoutStates.ContainsKey(pair.Key))
                    SerializeGridLayout(xml, root, Guid.Empty, pair.Key, pair.Value);
            }
            // Append the root to the xml document at the end.
            xml.AppendChild(root);

            // Save the xml to the desired file.
            xml.Save(filename);
        }

        /// <summary>
        /// Serializes the properties states into xml that can be saved and loaded.
        /// </summary>
        /// <param name="xml">The xml to append data to.</param>
        /// <param name="parentElement">The parent element to append data to.</param>
        /// <param name="key">The key used to identify this xml node.</param>
        /// <param name="hash">The hashcode used to identify this xml node.</param>
        /// <param name="propertiesStates">The properties states to serialize into xml.</param>
        private static void SerializeGridLayout(XmlDocument xml, XmlElement parentElement, Guid key, int hash, PropertiesStates propertiesStates)
        {
            // First create the node that holds all the data.
            XmlElement element = xml.CreateElement("States");
            // Now save the attributes of the states.
            WriteGridLayoutAttributes(xml, element, key, hash,
                propertiesStates.SaveVisualAttributes, propertiesStates.SelectedPropertyVisibleIndex, propertiesStates.FirstDisplayedPropertyHashcode,
                propertiesStates.FirstDisplayedLine);
            // Save the expanded state of all properties.
            string inner = string.Empty;
            // Each entry becomes "hash~Expanded", and entries are joined by "|". For example, two
            // properties give 123456~True|-98765~False.
            foreach (DictionaryEntry entry in propertiesStates.States)
            {
                // The separator goes before every entry except the first, so there is no leading
                // or trailing "|".
                if (!string.IsNullOrEmpty(inner))
                    inner += "|";
                PropertiesStates.PropertyState state = (PropertiesStates.PropertyState)entry.Value;
                // The expanded flag is taken from the enumerator's Property at save time. The key
                // is the same path hash that GetLayoutStates matches against.
                inner += GetPropertyHashCode(state.propertyEnumerator) + "~" + state.propertyEnumerator.Property.Expanded;
            }
            // The text holds only digits, "-", "~", "|" and True/False, so it is read back
            // unchanged through InnerXml. An empty state set writes an empty element, which
            // DeserializeGridLayout rejects, so that layout is not restored.
            element.InnerXml = inner;
            // Append the node to the parent.
            parentElement.AppendChild(element);
        }

        /// <summary>
        /// Serializes the layout data into xml that can be saved and loaded.
        /// </summary>
        /// <param name="xml">The xml to append data to.</param>
        /// <param name="parentElement">The parent element to append data to.</param>
        /// <param name="key">The key used to identify this xml node.</param>
        /// <param name="hash">The hashcode used to identify this xml node.</param>
        /// <param name="layoutData">The layout data to serialize into xml.</param>
        private static void SerializeGridLayout(XmlDocument xml, XmlElement parentElement, Guid key, int hash, GridLayoutData layoutData)
        {
            // First create the node that holds all the data.
            XmlElement element = xml.CreateElement("States");
            // Now save the attributes of the states.
            WriteGridLayoutAttributes(xml, element, key, hash,
                layoutData.SaveVisualAttributes, layoutData.SelectedPropertyVisibleIndex, layoutData.FirstDisplayedPropertyHashcode,
                layoutData.FirstDisplayedLine);
            // Save the expanded state of all properties.
            string inner = string.Empty;
            // Builds the same "hash~Expanded" text as the PropertiesStates overload, but from the
            // stored pairs, so layouts that were never viewed round-trip unchanged.
            foreach(var state in layoutData.States)
            {
                if (!string.IsNullOrEmpty(inner))
                    inner += "|";
                // bool.ToString gives "True" or "False", which bool.TryParse accepts on load.
                inner += state.m_hash + "~" + state.m_expanded;
            }
            element.InnerXml = inner;
            // Append the node to the parent.
            parentElement.AppendChild(element);
        }


        /// <summary>
        /// Writes the header attributes for the xml file.
        /// </summary>
        /// <param name="xml">The xml to append data to.</param>
        /// <param name="element">The element to append data to.</param>
        /// <param name="type">The type to append to the attributes.</param>
        /// <param name="hash">The hash to append to the attributes.</param>
        /// <param name="saveVisualAttributes">The save visual attributes attribute.</param>
        /// <param name="selectedPropertyVisibleIndex">The selection property visible index attribute.</param>
        /// <param name="firstDisplayedPropertyHashcode">The first displayed property hashcode attribute.</param>
        /// <param name="firstDisplayedLine">The first displayed line attribute.</param>
        private static void WriteGridLayoutAttributes(XmlDocument xml, XmlElement element, Guid type, int hash, bool saveVisualAttributes, int selectedPropertyVisibleIndex,
            int firstDisplayedPropertyHashcode, int firstDisplayedLine)
        {
            // Both identifier attributes are created, but only one of them is appended to the
            // element below.
            XmlAttribute typeAttribute = xml.CreateAttribute("Type");
            XmlAttribute hashAttribute = xml.CreateAttribute("Hash");
            XmlAttribute saveVisualAttributesAttribute = xml.CreateAttribute("SaveVisualAttributes");
            XmlAttribute selectedPropertyVisibleIndexAttribute = xml.CreateAttribute("SelectedPropertyVisibleIndex");
            XmlAttribute firstDisplayedPropertyHashcodeAttribute = xml.CreateAttribute("FirstDisplayedPropertyHashcode");
            XmlAttribute firstDisplayedLineAttribute = xml.CreateAttribute("FirstDisplayedLine");

            // Guid.ToString uses the default hyphenated form, which new Guid(string) in
            // LoadLayoutStates parses back.
            typeAttribute.InnerText = type.ToString();
            hashAttribute.InnerText = hash.ToString();
            saveVisualAttributesAttribute.InnerText = saveVisualAttributes.ToString();
            selectedPropertyVisibleIndexAttribute.InnerText = selectedPropertyVisibleIndex.ToString();
            firstDisplayedPropertyHashcodeAttribute.InnerText = firstDisplayedPropertyHashcode.ToString();
            // Every value is written as its ToString text. The integer fields are read back with
            // int.TryParse and the flag with bool.TryParse.
            firstDisplayedLineAttribute.InnerText = firstDisplayedLine.ToString();

            // Only show one or the other.
            if (hash == 0)
                element.Attributes.Append(typeAttribute);
            else
                element.Attributes.Append(hashAttribute);
            // The four header attributes follow the identifier in both cases. A hash of 0 selects
            // Type and any other hash selects Hash.
            element.Attributes.Append(saveVisualAttributesAttribute);
            element.Attributes.Append(selectedPropertyVisibleIndexAttribute);
            element.Attributes.Append(firstDisplayedPropertyHashcodeAttribute);
            element.Attributes.Append(firstDisplayedLineAttribute);
        }

        /// <summary>
        /// Deserializes a xml node into a grid layout data object.
        /// </summary>
        /// <param name="node">The xml node to deserialize.</param>
        /// <returns>The grid layout data object.</returns>
        private static GridLayoutData DeserializeGridLayout(XmlNode node)
        {
            // Header fields default to false and 0 unless their attributes are present. Null is
            // returned when the node has neither identifier or has no state text.
            GridLayoutData gridLayoutData = new GridLayoutData();
            if (node.Attributes["Type"] == null && node.Attributes["Hash"] == null)
                return null;

            // Get each header element.
            if (node.Attributes["SaveVisualAttributes"] != null)
            {
                bool value = true;
                // bool.TryParse sets value to false when parsing fails, which replaces the initial
                // true. For example, "yes" stores false, while "True" or "true" stores true.
                bool.TryParse(node.Attributes["SaveVisualAttributes"].Value, out value);
                gridLayoutData.SaveVisualAttributes = value;
            }
            if (node.Attributes["SelectedPropertyVisibleIndex"] != null)
            {
                int value = 0;
                // A malformed number stores 0, because int.TryParse sets its out value to 0 on
                // failure. The same applies to the next two attributes.
                int.TryParse(node.Attributes["SelectedPropertyVisibleIndex"].Value, out value);
                gridLayoutData.SelectedPropertyVisibleIndex = value;
            }
            if (node.Attributes["FirstDisplayedPropertyHashcode"] != null)
            {
                int value = 0;
                int.TryParse(node.Attributes["FirstDisplayedPropertyHashcode"].Value, out value);
                gridLayoutData.FirstDisplayedPropertyHashcode = value;
            }
            if (node.Attributes["FirstDisplayedLine"] != null)
            {
                int value = 0;
                int.TryParse(node.Attributes["FirstDisplayedLine"].Value, out value);
                gridLayoutData.FirstDisplayedLine = value;
            }

            // Get the contents of the node.
            string innerText = node.InnerXml;
            // With no state text the node yields no layout at all. Its header values alone are not
            // kept.
            if (string.IsNullOrEmpty(innerText))
                return null;
            string[] splitText = innerText.Split('|');
            if (splitText == null || splitText.Length <= 0)
                return null;
            foreach (string property in splitText)
            {
                // Each piece is expected in the form "hash~bool". For example, "123~True" adds
                // (123, true), while "123", "123~" and "abc~True" are skipped.
                string[] propertyValues = property.Split('~');
                if (propertyValues != null && propertyValues.Length == 2 && !string.IsNullOrEmpty(propertyValues[1]))
                {
                    int hash = 0;
                    bool expanded = false;
                    // Both halves must parse, or the piece is dropped. Repeated hashes are all
                    // added, and GetLayoutStates uses the first.
                    if(int.TryParse(propertyValues[0], out hash) &&
                        bool.TryParse(propertyValues[1], out expanded))
                        gridLayoutData.AddState(hash, expanded);
                }
            }

            // Can return an object with an empty States list when every piece was malformed, and
            // LoadLayoutStates still stores it.
            return gridLayoutData;
        }


        /// <summary>
        /// Contains data needed to create the loaded layout states for the property grid.
        /// It looks sloppy, but it is simply for data storage.
        /// </summary>
        private class GridLayoutData
        {
            /// <summary>
            /// These header fields mirror the PropertiesStates values that GetLayoutStates copies
            /// and that SerializeGridLayout writes.
            /// </summary>
            private bool m_saveVisualAttributes;
            private int m_selectedPropertyVisibleIndex;
            private int m_firstDisplayedPropertyHashcode;
            private int m_firstDisplayedLine;
            /// <summary>
            /// Holds expansion flags in file order. Lookups in GetLayoutStates take the first entry
            /// whose hash matches.
            /// </summary>
            private List<State> m_states;

            /// <summary>
            /// The constructor for this class.
            /// </summary>
            public GridLayoutData()
            {
                // The list is created here so that AddState can append at once. The States setter
                // can still replace it.
                m_states = new List<State>();
            }

            /// <summary>
            /// Adds a state to this.
            /// </summary>
            /// <param name="hash">The hash of the state.</param>
            /// <param name="expanded">If it is expanded.</param>
            public void AddState(int hash, bool expanded)
            {
                // State is a struct, so the copy filled in here is the value the list stores.
                State state = new State();
                state.m_hash = hash;
                state.m_expanded = expanded;
                m_states.Add(state);
            }

            /// <summary>
            /// Saves the visual attributes of the grid.
            /// </summary>
            public bool SaveVisualAttributes
            {
                get { return m_saveVisualAttributes; }
                set { m_saveVisualAttributes = value; }
            }

            /// <summary>
            /// Gets or sets the selected property visible index.
            /// </summary>
            public int SelectedPropertyVisibleIndex
            {
                get { return m_selectedPropertyVisibleIndex; }
                set { m_selectedPropertyVisibleIndex = value; }
            }

            /// <summary>
            /// Gets or sets the first displayed property hashcode.
            /// </summary>
            public int FirstDisplayedPropertyHashcode
            {
                get { return m_firstDisplayedPropertyHashcode; }
                set { m_firstDisplayedPropertyHashcode = value; }
            }

            /// <summary>
            /// Gets or sets the first displayed line.
            /// </summary>
            public int FirstDisplayedLine
            {
                get { return m_firstDisplayedLine; }
                set { m_firstDisplayedLine = value; }
            }

            /// <summary>
            /// Gets or sets the states.
            /// </summary>
            public List<State> States
            {
                // The getter returns the list itself, so callers see and can change the stored
                // entries directly.
                get { return m_states; }
                set { m_states = value; }
            }

            /// <summary>
            /// Represents a layout state of the property grid.
            /// </summary>
            public struct State
            {
                /// <summary>
                /// Path hash produced by GetPropertyHashCode for the property this entry belongs
                /// to.
                /// </summary>
                public int m_hash;
                /// <summary>
                /// Saved expansion flag: true expands the matching property and false collapses it.
                /// </summary>
                public bool m_expanded;
            }
        }

    }
}
