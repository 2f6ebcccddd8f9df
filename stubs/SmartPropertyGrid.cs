// Stand-in for VisualHint SmartPropertyGrid, the outside property grid control: only the members
// that LorneTia, EvriNor and LocBuilder use, built on Windows Forms. The grid shows its categories and
// properties in a tree ("Name: value"); the box below edits the selected value through its
// TypeConverter (Enter writes it to the target instances) and "..." opens the property's UITypeEditor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>Gives a property its place in the grid's sorted order.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SortedPropertyAttribute : Attribute
    {
        /// <summary>
        /// This grid never reads the attribute, so rows keep the order in which they are appended,
        /// while the library orders properties by this id.
        /// </summary>
        public SortedPropertyAttribute(int id) { Id = id; }

        public int Id { get; private set; }
    }

    /// <summary>Names the validator the grid runs before it writes an edited value.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyValidatorAttribute : Attribute
    {
        public PropertyValidatorAttribute(Type validatorType, params object[] args)
        {
            Validator = (PropertyValidator)Activator.CreateInstance(validatorType, args);
        }

        public PropertyValidator Validator { get; private set; }
    }

    public abstract class PropertyValidator
    {
        public abstract bool Check(object value);
    }

    /// <summary>Accepts values between min and max, both included.</summary>
    public class PropertyValidatorMinMax : PropertyValidator
    {
        private readonly IComparable m_min;
        private readonly IComparable m_max;

        public PropertyValidatorMinMax(object min, object max)
        {
            m_min = (IComparable)min;
            m_max = (IComparable)max;
        }

        public override bool Check(object value)
        {
            object converted = Convert.ChangeType(value, m_min.GetType());
            return m_min.CompareTo(converted) <= 0 && m_max.CompareTo(converted) >= 0;
        }
    }

    /// <summary>Names the in-place editor look; this grid always uses its text box.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyFeelAttribute : Attribute
    {
        public PropertyFeelAttribute(string feel) { }
    }

    /// <summary>Trackbar steps for the trackbar look; this grid always uses its text box.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TrackBarSettingsAttribute : Attribute
    {
        public TrackBarSettingsAttribute(float min, float smallChange, float largeChange) { }
    }

    /// <summary>A row of the grid: a category, or a property with its value.</summary>
    public class Property
    {
        internal Property(int id, string displayName, PropertyValue value)
        {
            Id = id;
            DisplayName = displayName;
            Value = value;
        }

        public int Id { get; private set; }
        public string DisplayName { get; private set; }
        public string Name { get { return Value != null ? Value.PropertyDescriptor.Name : DisplayName; } }
        public PropertyValue Value { get; private set; }
        public bool Expanded { get; internal set; }

        internal Property ParentProperty;
        internal readonly List<Property> ChildProperties = new List<Property>();
        internal TreeNode Node;
    }

    public class RootCategory : Property
    {
        internal RootCategory(int id, string displayName) : base(id, displayName, null) { }
    }

    /// <summary>The value of a property over its target instances.</summary>
    public class PropertyValue
    {
        private readonly Attribute[] m_attributes;

        internal PropertyValue(PropertyDescriptor descriptor, object target, Attribute[] attributes)
        {
            PropertyDescriptor = descriptor;
            TargetInstances = new[] { target };
            m_attributes = attributes ?? new Attribute[0];
        }

        public PropertyDescriptor PropertyDescriptor { get; private set; }
        public object[] TargetInstances { get; internal set; }

        public object GetValue() { return PropertyDescriptor.GetValue(TargetInstances[0]); }

        public void SetValue(object value)
        {
            foreach (object target in TargetInstances)
                PropertyDescriptor.SetValue(target, value);
        }

        public string DisplayString { get { return PropertyDescriptor.Converter.ConvertToString(GetValue()); } }

        /// <summary>The attributes given to the grid for this property, then the descriptor's.</summary>
        public ArrayList GetAttributes()
        {
            ArrayList attributes = new ArrayList(m_attributes);
            attributes.AddRange(PropertyDescriptor.Attributes);
            return attributes;
        }

        public Attribute GetAttribute(Type type)
        {
            return GetAttributes().Cast<Attribute>().FirstOrDefault(type.IsInstanceOfType);
        }
    }

    /// <summary>
    /// A position in the grid's tree; MoveNext returns a new enumerator on the next row, depth first, and leaves this one where it stands.
    /// Two enumerators are equal when they stand on the same row; past the last row is RightBound.
    /// </summary>
    public class PropertyEnumerator : ICloneable
    {
        internal readonly PropertyGrid m_grid;
        internal Property m_node;

        internal PropertyEnumerator(PropertyGrid grid, Property node)
        {
            m_grid = grid;
            m_node = node;
        }

        /// <summary>Null for the grid's hidden top row and past the end.</summary>
        public Property Property { get { return m_node == m_grid.m_root ? null : m_node; } }
        /// <summary>False for a root category: the grid's hidden top row is no parent here, though Parent still reaches it.</summary>
        public bool HasParent { get { return m_node != null && m_node.ParentProperty != null && m_node.ParentProperty != m_grid.m_root; } }
        public PropertyEnumerator Parent { get { return m_node != null && m_node.ParentProperty != null ? new PropertyEnumerator(m_grid, m_node.ParentProperty) : null; } }
        public PropertyEnumerator Children { get { return new PropertyEnumerator(m_grid, m_node.ChildProperties.FirstOrDefault()); } }
        public PropertyEnumerator RightBound { get { return new PropertyEnumerator(m_grid, null); } }

        public PropertyEnumerator GetDeepEnumerator() { return new PropertyEnumerator(m_grid, m_node); }
        public PropertySiblingEnumerator GetSiblingEnumerator() { return new PropertySiblingEnumerator(m_grid, m_node); }

        public virtual PropertyEnumerator MoveNext()
        {
            if (m_node == null)
                return this;
            if (m_node.ChildProperties.Count > 0)
                return new PropertyEnumerator(m_grid, m_node.ChildProperties[0]);
            Property node = m_node;
            while (node != null && NextSibling(node) == null)
                node = node.ParentProperty;
            return new PropertyEnumerator(m_grid, node == null ? null : NextSibling(node));
        }

        internal static Property NextSibling(Property node)
        {
            if (node.ParentProperty == null)
                return null;
            List<Property> siblings = node.ParentProperty.ChildProperties;
            int index = siblings.IndexOf(node) + 1;
            return index < siblings.Count ? siblings[index] : null;
        }

        public object Clone() { return MemberwiseClone(); }

        public static bool operator ==(PropertyEnumerator a, PropertyEnumerator b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, b);
            return a.m_node == b.m_node;
        }

        public static bool operator !=(PropertyEnumerator a, PropertyEnumerator b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj as PropertyEnumerator; }
        public override int GetHashCode() { return m_node == null ? 0 : m_node.GetHashCode(); }
    }

    /// <summary>Walks the rows that share one parent; its MoveNext moves this enumerator itself.</summary>
    public class PropertySiblingEnumerator : PropertyEnumerator
    {
        internal PropertySiblingEnumerator(PropertyGrid grid, Property node) : base(grid, node) { }

        public override PropertyEnumerator MoveNext()
        {
            m_node = m_node == null ? null : NextSibling(m_node);
            return this;
        }
    }

    /// <summary>A snapshot of the grid's rows, keyed by property id, for saving their expansion.</summary>
    public class PropertiesStates
    {
        public PropertiesStates() { States = new Hashtable(); }

        public bool SaveVisualAttributes { get; set; }
        public int SelectedPropertyVisibleIndex { get; set; }
        public int FirstDisplayedPropertyHashcode { get; set; }
        public int FirstDisplayedLine { get; set; }
        public Hashtable States { get; private set; }

        public class PropertyState
        {
            public PropertyEnumerator propertyEnumerator;
        }
    }

    public class PropertyEventArgs : EventArgs
    {
        /// <summary>
        /// No event of this grid carries these arguments, while the library's grid raises events
        /// with them.
        /// </summary>
        public PropertyEventArgs(PropertyEnumerator propertyEnum) { PropertyEnum = propertyEnum; }

        public PropertyEnumerator PropertyEnum { get; private set; }
    }

    public class PropertyButtonClickedEventArgs : PropertyEventArgs
    {
        public PropertyButtonClickedEventArgs(PropertyEnumerator propertyEnum) : base(propertyEnum) { }
    }

    public class InPlaceCtrlVisibleEventArgs : PropertyEventArgs
    {
        public InPlaceCtrlVisibleEventArgs(PropertyEnumerator propertyEnum) : base(propertyEnum) { }
    }

    public class DisplayedValuesNeededEventArgs : PropertyEventArgs
    {
        public DisplayedValuesNeededEventArgs(PropertyEnumerator propertyEnum) : base(propertyEnum) { }
    }

    public class PropertyGrid : UserControl
    {
        internal readonly Property m_root = new Property(-1, string.Empty, null);
        private readonly TreeView m_tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly TextBox m_edit = new TextBox { Dock = DockStyle.Fill };
        private readonly Button m_editorButton = new Button { Text = "...", Dock = DockStyle.Right, Width = 30 };

        public PropertyGrid()
        {
            Panel editPanel = new Panel { Dock = DockStyle.Bottom, Height = m_edit.PreferredHeight };
            editPanel.Controls.Add(m_edit);
            editPanel.Controls.Add(m_editorButton);
            Controls.Add(m_tree);
            Controls.Add(editPanel);
            m_tree.AfterSelect += delegate { ShowSelected(); };
            m_tree.AfterExpand += delegate(object s, TreeViewEventArgs e) { ((Property)e.Node.Tag).Expanded = true; };
            m_tree.AfterCollapse += delegate(object s, TreeViewEventArgs e) { ((Property)e.Node.Tag).Expanded = false; };
            m_edit.KeyDown += Edit_KeyDown;
            m_editorButton.Click += EditorButton_Click;
            ShowSelected();
        }

        /// <summary>
        /// Only stored here: setting it fills no rows, unlike the library, which builds the grid
        /// from the object's properties.
        /// </summary>
        public object SelectedObject { get; set; }

        public PropertyEnumerator FirstProperty { get { return new PropertyEnumerator(this, m_root.ChildProperties.FirstOrDefault()); } }

        public PropertyEnumerator AppendRootCategory(int id, string name)
        {
            return Append(m_root, new RootCategory(id, name));
        }

        public PropertyEnumerator AppendSubCategory(PropertyEnumerator parent, int id, string name)
        {
            return Append(parent.m_node, new Property(id, name, null));
        }

        public PropertyEnumerator AppendProperty(PropertyEnumerator parent, int id, string displayName, object target,
            string propertyName, string comment, params Attribute[] attributes)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(target)[propertyName];
            PropertyEnumerator appended = Append(parent.m_node, new Property(id, displayName, new PropertyValue(descriptor, target, attributes)));
            // The comment becomes the tree node's tooltip, which this tree does not show because
            // ShowNodeToolTips stays off. The library shows comments in an area of its own.
            appended.m_node.Node.ToolTipText = comment;
            return appended;
        }

        public void AddTargetInstance(PropertyEnumerator property, object target, string propertyName)
        {
            // propertyName is ignored here: each added target is read and written through the
            // descriptor found on the first target. The library looks up the named property on the
            // added target.
            PropertyValue value = property.m_node.Value;
            if (!value.TargetInstances.Contains(target))
                value.TargetInstances = value.TargetInstances.Concat(new[] { target }).ToArray();
        }

        public void Clear()
        {
            m_root.ChildProperties.Clear();
            m_tree.Nodes.Clear();
        }

        public void ExpandProperty(PropertyEnumerator property, bool expand)
        {
            property.m_node.Expanded = expand;
            if (expand)
                property.m_node.Node.Expand();
            else
                property.m_node.Node.Collapse(true);
        }

        public void ExpandAllProperties(bool expand)
        {
            for (PropertyEnumerator e = FirstProperty; e != e.RightBound; e = e.MoveNext())
                ExpandProperty(e, expand);
        }

        public object SavePropertiesStates(bool saveVisualAttributes)
        {
            // SelectedPropertyVisibleIndex, FirstDisplayedPropertyHashcode and FirstDisplayedLine
            // stay zero even when saveVisualAttributes is true, so only the row enumerators are
            // kept. The library also saves the selection and scroll position in that case.
            PropertiesStates states = new PropertiesStates { SaveVisualAttributes = saveVisualAttributes };
            for (PropertyEnumerator e = FirstProperty; e != e.RightBound; e = e.MoveNext())
                states.States[e.m_node.Id] = new PropertiesStates.PropertyState { propertyEnumerator = e };
            return states;
        }

        private PropertyEnumerator Append(Property parent, Property property)
        {
            property.ParentProperty = parent;
            parent.ChildProperties.Add(property);
            property.Node = new TreeNode(RowText(property)) { Tag = property };
            (parent == m_root ? m_tree.Nodes : parent.Node.Nodes).Add(property.Node);
            return new PropertyEnumerator(this, property);
        }

        private static string RowText(Property property)
        {
            return property.Value == null ? property.DisplayName : property.DisplayName + ": " + property.Value.DisplayString;
        }

        private Property SelectedValueProperty
        {
            get
            {
                Property property = m_tree.SelectedNode == null ? null : (Property)m_tree.SelectedNode.Tag;
                return property != null && property.Value != null ? property : null;
            }
        }

        private void ShowSelected()
        {
            Property property = SelectedValueProperty;
            m_edit.Text = property == null ? string.Empty : property.Value.DisplayString;
            m_edit.Enabled = property != null && !property.Value.PropertyDescriptor.IsReadOnly;
            m_editorButton.Enabled = m_edit.Enabled && property.Value.PropertyDescriptor.GetEditor(typeof(UITypeEditor)) != null;
        }

        private void Edit_KeyDown(object sender, KeyEventArgs e)
        {
            Property property = SelectedValueProperty;
            if (e.KeyCode != Keys.Enter || property == null)
                return;
            e.SuppressKeyPress = true;
            try
            {
                WriteValue(property, property.Value.PropertyDescriptor.Converter.ConvertFromString(m_edit.Text));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, property.DisplayName);
            }
            ShowSelected();
        }

        private void EditorButton_Click(object sender, EventArgs e)
        {
            Property property = SelectedValueProperty;
            UITypeEditor editor = (UITypeEditor)property.Value.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
            // EditValue gets no context or service provider here, so editors that open their
            // drop-down or dialog through the provider's editor service return the value
            // unchanged. The library's grid supplies both.
            WriteValue(property, editor.EditValue(null, null, property.Value.GetValue()));
            ShowSelected();
        }

        /// <summary>Writes a value that passes the property's validator and refreshes its row.</summary>
        private void WriteValue(Property property, object value)
        {
            PropertyValidatorAttribute validator = property.Value.GetAttribute(typeof(PropertyValidatorAttribute)) as PropertyValidatorAttribute;
            if (validator != null && !validator.Validator.Check(value))
                throw new ArgumentOutOfRangeException(property.DisplayName, value, "The value is out of range.");
            property.Value.SetValue(value);
            property.Node.Text = RowText(property);
        }
    }
}
