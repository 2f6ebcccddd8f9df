/*
 * Holds a key combination together with the handler and arguments to use when it is pressed; all
 * three are set once in the constructor and exposed read-only.
 */
using System;
using System.Windows.Forms;

namespace LorneTia.PluginAPI
{
    public class RegisteredHotKey
    {
        /// <summary>
        /// Backing field for property Key.
        /// The hotkey to register to.
        /// </summary>
        private Keys m_key;

        /// <summary>
        /// Backing field for property Callback.
        /// What to do when the keys are pressed.
        /// </summary>
        private EventHandler m_eventHandler;

        /// <summary>
        /// Backing field for property Args.
        /// Arguments to give to the event callback.
        /// </summary>
        private EventArgs m_eventArgs;

        public RegisteredHotKey(Keys key, EventHandler eventHandler, EventArgs eventArgs)
        {
            // Keys is a flags enum, so one value can carry modifier bits such as Control or Shift
            // along with the key code.
            m_key = key;
            // Stored without a null check, so a consumer must test Callback before invoking it.
            m_eventHandler = eventHandler;
            m_eventArgs = eventArgs;
        }

        /// <summary>
        /// The hotkey to register to.
        /// </summary>
        public Keys Key { get { return m_key; } }

        /// <summary>
        /// What to do when the keys are pressed.
        /// </summary>
        public EventHandler Callback { get { return m_eventHandler; } }

        /// <summary>
        /// Arguments to give to the event callback.
        /// </summary>
        public EventArgs Args { get { return m_eventArgs; } }
    }
}
