/*
 * Describes an XML serializer a plugin registers: a name, the callbacks that write and read its
 * data, and the layers it applies to. As a struct it is copied on assignment, so changes made to a
 * copy leave the original unchanged.
 */
namespace LorneTia.PluginAPI
{
    public struct RegisteredSerializer
    {
        /// <summary>
        /// Backing field for the Name property.
        /// </summary>
        private string m_name;

        /// <summary>
        /// Backing field for the SerializeCallback property.
        /// </summary>
        private XmlSerializeEventHandler m_serializeCallback;

        /// <summary>
        /// Backing field for the DeserializeCallback property.
        /// </summary>
        private XmlDeserializeEventHandler m_deserializeCallback;

        /// <summary>
        /// Backing field for the SerializeLayers property.
        /// </summary>
        private LayersEnum m_serializeLayers;

        /// <summary>
        /// The name of this serializer.
        /// </summary>
        public string Name
        {
            // No uniqueness is enforced here, so two registrations may share a name.
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// The callback that serializes.
        /// </summary>
        public XmlSerializeEventHandler SerializeCallback
        {
            get { return m_serializeCallback; }
            set { m_serializeCallback = value; }
        }

        /// <summary>
        /// The callback that deserializes.
        /// </summary>
        public XmlDeserializeEventHandler DeserializeCallback
        {
            get { return m_deserializeCallback; }
            set { m_deserializeCallback = value; }
        }

        /// <summary>
        /// The layers to serialize.
        /// </summary>
        public LayersEnum SerializeLayers
        {
            // In a default value this holds the zero value of LayersEnum and both callbacks are
            // null, so a consumer must check them before calling.
            get { return m_serializeLayers; }
            set { m_serializeLayers = value; }
        }
    }
}
