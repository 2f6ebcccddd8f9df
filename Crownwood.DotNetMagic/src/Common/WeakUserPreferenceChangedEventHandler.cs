/*
 * Wraps a preference-changed handler in a weak reference and returns a proxy that forwards events
 * to it, so subscribing the proxy does not keep the handler alive.
 */
using System;
using Microsoft.Win32;

namespace Crownwood.DotNetMagic.Common
{
    internal sealed class WeakUserPreferenceChangedEventHandler : WeakReference
    {
        WeakUserPreferenceChangedEventHandler(UserPreferenceChangedEventHandler handler) : base(handler) { }
        public static UserPreferenceChangedEventHandler CreateProxy(UserPreferenceChangedEventHandler handler)
        {
            WeakUserPreferenceChangedEventHandler weakHandler = new WeakUserPreferenceChangedEventHandler(handler);
            return new UserPreferenceChangedEventHandler(weakHandler.Handler);
        }
        void Handler(object sender, UserPreferenceChangedEventArgs e)
        {
            // Target becomes null once the handler is collected, and the event is then silently
            // dropped.
            UserPreferenceChangedEventHandler realHandler = Target as UserPreferenceChangedEventHandler;
            if (realHandler != null)
            {
                realHandler(sender, e);
            }
        }
    }
}
