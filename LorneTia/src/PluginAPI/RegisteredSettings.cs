/*
 * Pairs a settings object with a callback and its arguments, so that a change can be announced to
 * whoever registered it.
 */
using System;

namespace LorneTia.PluginAPI
{
    public class RegisteredSettings
    {
        /// <summary>
        /// Backing field for property Settings.
        /// </summary>
        private TORMERENSettings m_settings;

        /// <summary>
        /// Called when the settings have been changed.
        /// </summary>
        private EventHandler m_callback;

        /// <summary>
        /// Arguments to pass to the callback.
        /// </summary>
        private EventArgs m_args;

        public RegisteredSettings(TORMERENSettings settings, EventHandler callback, EventArgs args)
        {
            m_settings = settings;
            m_callback = callback;
            m_args = args;
        }

        /// <summary>
        /// The registered settings.
        /// </summary>
        public TORMERENSettings Settings { get { return m_settings; } }

        /// <summary>
        /// Tell whatever is listening that the settings have been changed.
        /// </summary>
        public void SettingsChanged()
        {
            // A registration without a callback is allowed, and the call is then skipped;
            // otherwise the callback receives this registration as sender and the stored
            // arguments.
            if (m_callback != null)
                m_callback(this, m_args);
        }
    }
}
