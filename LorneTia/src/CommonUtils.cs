/*
 * Small helpers shared by the console, the message box and the grid utilities: design-time and
 * popup switches, file and directory preparation, and an interface test.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LorneTia
{
    public static class CommonUtils
    {
        /// <summary>True while a designer hosts the controls, when their handlers do nothing.</summary>
        public static bool DesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        /// <summary>When set, message boxes write to the console and answer without showing.</summary>
        public static bool SuppressPopups { get; set; }

        /// <summary>
        /// Opens the file for writing. A read-only file is offered to be made writable first;
        /// declining gives null.
        /// </summary>
        public static FileStream CreateWriteStreamWarnReadOnly(string filename, FileMode mode, FileAccess access, FileShare share)
        {
            if (File.Exists(filename) && (File.GetAttributes(filename) & FileAttributes.ReadOnly) != 0)
            {
                if (TORMERENMessageBox.Show(filename + " is read-only. Make it writable?", "Read-only file", MessageBoxButtons.YesNo, TORMERENMessageBoxIcon.Warning) != DialogResult.Yes)
                    return null;
                RemoveReadOnly(filename);
            }
            return new FileStream(filename, mode, access, share);
        }

        public static void CreateDirectory(string directory)
        {
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);
        }

        public static void RemoveReadOnly(string filename)
        {
            if (File.Exists(filename))
                File.SetAttributes(filename, File.GetAttributes(filename) & ~FileAttributes.ReadOnly);
        }

        public static bool ImplementsInterface(Type type, Type interfaceType)
        {
            return interfaceType.IsInterface && type.GetInterfaces().Contains(interfaceType);
        }
    }
}
