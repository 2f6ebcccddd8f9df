/*
 * Links a file extension to the handler to run when a file with that extension is dropped; both
 * are read-only after construction.
 */
using System.IO;

namespace LorneTia.PluginAPI
{
    /// <summary>
    /// A structure that holds a string extension 
    /// along with a file event delegate.
    /// </summary>
    public class RegisteredDragDropFile
    {
        /// <summary>
        /// The file extension.
        /// </summary>
        private string m_extension;

        /// <summary>
        /// The function raised when a file with
        /// its associated extension is dropped.
        /// </summary>
        private FileEventHandler m_callback;

        /// <summary>
        /// Initializes a new instance of the RegisteredDragDropFile class.
        /// </summary>
        /// <param name="extension">A File Extension delineated with a wildcard or no.</param>
        /// <param name="callback">The callback to be raised when this extension is dropped.</param>
        public RegisteredDragDropFile(string extension, FileEventHandler callback)
        {
            // Kept exactly as passed, with no trimming, case change or wildcard handling, so
            // matching a dropped file against forms like "*.txt" or "txt" is left to the code that
            // reads Extension.
            m_extension = extension;
            m_callback = callback;
        }

        /// <summary>
        /// The extension that gets raised on.
        /// </summary>
        public string Extension { get { return m_extension; } }

        /// <summary>
        /// The callback to be raised on the event.
        /// </summary>
        public FileEventHandler Callback { get { return m_callback; } }
    }
}
