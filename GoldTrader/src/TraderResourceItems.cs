/*
 * Defines two plain data classes that XmlSerializer can read and write: one for a styled text
 * resource and one for a picture resource located by path. Each property is stored as an XML
 * attribute, not a child element, under the name given in its XmlAttribute. Renaming a C# property
 * therefore leaves the XML format unchanged, but editing an AttributeName stops existing files
 * from loading those values. Attributes missing from the XML leave the field initializers in
 * place.
 */
using System.Xml.Serialization;
using System.Xml;
namespace GoldTrader
{
    /// <summary>
    /// An XmlRootAttribute with no arguments keeps the class name as the root element name when a
    /// TextItem is serialized on its own.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute()]
    public class TextItem
    {
        private string _id = null;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "ID")]
        public string ID
        {
            get { return _id; }
            set { this._id = value; }
        }

        private string _name = null;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "名称")]
        public string Name
        {
            get { return _name; }
            set { this._name = value; }
        }

        private string _value = null;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "文字")]
        public string Value
        {
            get { return _value; }
            set { this._value = value; }
        }

        /// <summary>
        /// This default font stays in effect when the XML omits the attribute.
        /// </summary>
        private string _font = "宋体";
        [System.Xml.Serialization.XmlAttribute(AttributeName = "字体")]
        public string Font
        {
            get { return _font; }
            set { this._font = value; }
        }

        /// <summary>
        /// Size is an int, so a non-integer value in the XML makes deserialization throw instead of
        /// falling back to zero.
        /// </summary>
        private int _size = 0;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "字号")]
        public int Size
        {
            get { return _size; }
            set { this._size = value; }
        }

        /// <summary>
        /// XmlSerializer writes bools as "true" or "false" and reads only xsd boolean forms.
        /// </summary>
        private bool _bold = false;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "粗体")]
        public bool Bold
        {
            get { return _bold; }
            set { this._bold = value; }
        }

        private bool _italic = false;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "斜体")]
        public bool Italic
        {
            get { return _italic; }
            set { this._italic = value; }
        }

        private string _purpose = null;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "说明")]
        public string Purpose
        {
            get { return _purpose; }
            set { this._purpose = value; }
        }
    }

    [System.Xml.Serialization.XmlRootAttribute()]
    public class PictureItem
    {
        private string _id = null;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "ID")]
        public string ID
        {
            get { return _id; }
            set { this._id = value; }
        }

        private string _name = null;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "名称")]
        public string Name
        {
            get { return _name; }
            set { this._name = value; }
        }

        /// <summary>
        /// Here Value holds a path under a different attribute name than TextItem.Value, so the two
        /// classes cannot read each other's XML.
        /// </summary>
        private string _value = null;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "路径")]
        public string Value
        {
            get { return _value; }
            set { this._value = value; }
        }

        /// <summary>
        /// Defaults to 3 when the XML omits the attribute, and no range is checked here.
        /// </summary>
        private int _fillType = 3;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "填充方式")]
        public int FillType
        {
            get { return _fillType; }
            set { this._fillType = value; }
        }

        private string _purpose = null;
        [System.Xml.Serialization.XmlAttribute(AttributeName = "说明")]
        public string Purpose
        {
            get { return _purpose; }
            set { this._purpose = value; }
        }
    }
}
