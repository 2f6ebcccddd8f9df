/*
 * Base of a settings object shown on the TORMERENSettingsPage under its Category and SubCategory.
 * The settings file holds the object as XML; reading it copies each stored property onto this
 * instance, so references to the object stay valid.
 */
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace LorneTia
{
    public abstract class TORMERENSettings
    {
        [XmlIgnore, Browsable(false)]
        public abstract string Category { get; }

        [XmlIgnore, Browsable(false)]
        public abstract string SubCategory { get; }

        public abstract void RestoreDefaults();

        /// <summary>Loads the stored values; a missing or unreadable file leaves the object as it is.</summary>
        public void ReadFromIniFile(string filename)
        {
            if (!File.Exists(filename))
                return;
            object cStored;
            using (FileStream fs = File.OpenRead(filename))
                cStored = SerializeUtils.ConvertToObject(fs, GetType());
            if (cStored == null)
                return;
            foreach (PropertyInfo cProperty in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (cProperty.CanRead && cProperty.CanWrite && cProperty.GetIndexParameters().Length == 0 &&
                    !cProperty.IsDefined(typeof(XmlIgnoreAttribute), true))
                    cProperty.SetValue(this, cProperty.GetValue(cStored, null), null);
            }
        }

        public void SaveToIniFile(string filename)
        {
            CommonUtils.CreateDirectory(Path.GetDirectoryName(filename));
            CommonUtils.RemoveReadOnly(filename);
            using (FileStream fs = File.Create(filename))
                SerializeUtils.GetSerializer(GetType()).Serialize(fs, this);
        }
    }
}
