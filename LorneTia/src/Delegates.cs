/*
 * Event delegates and their arguments named by the transaction manager, the console and the
 * plug-in API.
 */
using System;
using System.Xml;

namespace LorneTia
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message) { Message = message; }
        public string Message { get; private set; }
    }

    public delegate void MessageEventHandler(object sender, MessageEventArgs e);

    public class ConsoleInputEventArgs : EventArgs
    {
        public ConsoleInputEventArgs(string input) { Input = input; }
        public string Input { get; private set; }
    }

    public delegate void ConsoleInputEventHandler(object sender, ConsoleInputEventArgs e);

    /// <summary>Called with the path of a dropped file.</summary>
    public delegate void FileEventHandler(string fileName);

    public delegate void XmlSerializeEventHandler(XmlWriter writer);

    public delegate void XmlDeserializeEventHandler(XmlReader reader);
}
