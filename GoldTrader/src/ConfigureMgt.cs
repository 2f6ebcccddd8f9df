/*
 * Loads and saves a TraderResource as XML that is encrypted on disk. Saving serializes the object
 * to an XML string, passes it through Encrypt.DES.Encode and writes the Base64 text. Loading
 * reverses these steps, so a file can be read back only if it was written by the save path. The
 * plain-XML helpers do the same work without the cipher.
 */
namespace GoldTrader
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    public class ConfigureMgt
    {
        public readonly static string _currentPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The default file location, built by appending a relative path directly onto the
        /// application's base directory string.
        /// </summary>
        public readonly static string _traderResource = ConfigureMgt._currentPath + @"Config\TraderResource.xml";

        public static TraderResource LoadTraderResource(string path)
        {
            return ConfigureMgt.LoadEncryptContent<TraderResource>(path);
        }

        public static void SaveTraderResource(TraderResource content, string path)
        {
            ConfigureMgt.SaveEncryptContent<TraderResource>(content, path);
        }

        private static T LoadContent<T>(string contentPath)
        {
            string io = File.ReadAllText(contentPath);
            XmlSerializer xSerial = new XmlSerializer(typeof(T));
            TextReader sReader = new StringReader(io);
            return (T)(xSerial.Deserialize(sReader));
        }

        private static void SaveContent<T>(T content, string contentPath)
        {
            XmlSerializer xSerial = new XmlSerializer(typeof(T));
            TextWriter sWriter = new StringWriter();
            xSerial.Serialize(sWriter, content);
            File.WriteAllText(contentPath, sWriter.ToString());
        }

        /// <summary>
        /// Decryption has to come before deserialization because the file holds Base64 ciphertext,
        /// not XML.
        /// </summary>
        private static T LoadEncryptContent<T>(string contentPath)
        {
            string io = File.ReadAllText(contentPath);
            io = Encrypt.DES.Decode(io);
            XmlSerializer xSerial = new XmlSerializer(typeof(T));
            TextReader sReader = new StringReader(io);
            return (T)(xSerial.Deserialize(sReader));
        }

        private static void SaveEncryptContent<T>(T content, string contentPath)
        {
            XmlSerializer xSerial = new XmlSerializer(typeof(T));
            TextWriter sWriter = new StringWriter();
            xSerial.Serialize(sWriter, content);
            // Each save replaces the whole file with the newly encoded text.
            File.WriteAllText(contentPath, Encrypt.DES.Encode(sWriter.ToString()));
        }
    }
}
