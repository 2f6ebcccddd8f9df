// Stand-in for Kingstar.Core, the outside logging framework that CommonFilter plugs into.
// Only the members that CommonFilter uses: the filter interface and the factory attribute.
using System;

namespace Kingstar.Core
{
    /// <summary>A logging filter: IsParse tells whether it handles a message, Parse formats it.</summary>
    public interface IKSLoggingFilter
    {
        bool IsParse(object message);
        string Parse(object message);
    }

    /// <summary>Marks a class that the logging factory may create by configuration.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FactoryConfigureAttribute : Attribute
    {
    }
}
