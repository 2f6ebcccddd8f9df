/*
 * An XML-serializable container holding two untyped lists, one of TextItem entries and one of
 * PictureItem entries.
 */
namespace GoldTrader
{
    using System.Collections;
    using System.Xml.Serialization;

    [XmlRoot]
    public class TraderResource
    {
        private System.Collections.ArrayList _textItems = new ArrayList();
        /// <summary>
        /// ArrayList is untyped, so this attribute tells the serializer which element name and type
        /// to use for each entry.
        /// </summary>
        [XmlArrayItem("TextItem", typeof(TextItem))]
        public ArrayList TextItems
        {
            get { return _textItems; }
            set { _textItems = value; }
        }

        private System.Collections.ArrayList _pictItems = new ArrayList();
        [XmlArrayItem("PictureItem", typeof(PictureItem))]
        public ArrayList PictItems
        {
            get { return _pictItems; }
            set { _pictItems = value; }
        }
    }
}
