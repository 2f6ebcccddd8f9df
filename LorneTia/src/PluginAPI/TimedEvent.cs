/*
 * Bundles a callback with the arguments to pass it and a wait period, for code that calls it again
 * once enough time has passed. Callback, arguments and wait are fixed at construction. The
 * last-call time and lock flag are settable, so the calling code can record each firing and hold
 * the event back. Nothing here fires the callback or compares times itself.
 */
using System;

namespace LorneTia.PluginAPI
{
    /// <summary>
    /// Represents a group of data on which to register a callback with a time associated.
    /// </summary>
    public class TimedEvent
    {
        /// <summary>
        /// The function that will be called when the event fires.
        /// </summary>
        private EventHandler m_callback;

        /// <summary>
        /// Arguments to pass to the callback method.
        /// </summary>
        private EventArgs m_args;

        /// <summary>
        /// How long should pass before each call.
        /// </summary>
        private long m_waitTime;

        /// <summary>
        /// Keep track of the last time we called.
        /// </summary>
        private DateTime m_lastTimeCalled;

        /// <summary>
        /// Whether or not this event is locked.
        /// </summary>
        private bool m_locked;

        public TimedEvent(EventHandler callback, EventArgs args, long waitTime)
        {
            m_callback = callback;
            m_args = args;
            // No unit is fixed for waitTime here; it only gains one where it is compared against
            // LastTimeCalled.
            m_waitTime = waitTime;
            // Starting the clock at construction means the first wait is measured from when the
            // event was created, not from any earlier call.
            m_lastTimeCalled = DateTime.Now;
            m_locked = false;
        }

        /// <summary>
        /// The callback that's raised upon firing the event.
        /// </summary>
        public EventHandler Callback { get { return m_callback; } }

        /// <summary>
        /// Additional arguments passed to the event upon firing it.
        /// </summary>
        public EventArgs Args { get { return m_args; } }

        /// <summary>
        /// How long to wait after the last event fire to call it again.
        /// </summary>
        public long WaitTime { get { return m_waitTime; } }

        /// <summary>
        /// Stores a DateTime object of the last time this event fired.
        /// </summary>
        public DateTime LastTimeCalled
        {
            get { return m_lastTimeCalled; }
            set { m_lastTimeCalled = value; }
        }

        /// <summary>
        /// Whether or not this event is locked.
        /// </summary>
        public bool Locked
        {
            get { return m_locked; }
            set { m_locked = value; }
        }
    }
}
