/*
 * Extension point bound to the object that owns it. The owner reference is held only in memory,
 * so an owner's XML holds an empty extender and Load binds it again.
 */
using System.Xml.Serialization;

namespace EvriNor
{
    public class ClassExtender
    {
        public ClassExtender()
        {
        }

        [XmlIgnore]
        public object SourceObject { get; private set; }

        public void SetSourceObject(object sourceObject)
        {
            SourceObject = sourceObject;
        }

        public void ClearSourceObject()
        {
            SourceObject = null;
        }
    }
}
