using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace LorneTia
{
    /// <summary>
    /// XML serialization helpers with one cached serializer per type.
    /// </summary>
    public static class SerializeUtils
    {
        private static readonly Dictionary<Type, XmlSerializer> s_serializers = new Dictionary<Type, XmlSerializer>();

        public static XmlSerializer GetSerializer(Type type)
        {
            lock (s_serializers)
            {
                XmlSerializer cSerializer;
                if (!s_serializers.TryGetValue(type, out cSerializer))
                    s_serializers[type] = cSerializer = new XmlSerializer(type);
                return cSerializer;
            }
        }

        /// <summary>
        /// Reads an object of the type from the stream's current position. Text before the first element,
        /// such as what is left of the XML declaration, is skipped. Null when the XML holds no such object.
        /// </summary>
        public static object ConvertToObject(Stream stream, Type type)
        {
            string sText = new StreamReader(stream).ReadToEnd();
            int iStart = sText.IndexOf('<');
            while (iStart >= 0 && iStart + 1 < sText.Length && sText[iStart + 1] == '?')
                iStart = sText.IndexOf('<', iStart + 1);
            if (iStart < 0)
                return null;
            try
            {
                using (StringReader cReader = new StringReader(sText.Substring(iStart)))
                    return GetSerializer(type).Deserialize(cReader);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
