/*
 * Turns a logged object into a bordered text block, using the shared template from
 * ExceptionTemplate.
 */
using System;
using Kingstar.Core;

namespace CommonFilter
{
    [FactoryConfigure]
    public class CommonFilter : IKSLoggingFilter
    {
        private delegate string ParseMessage(object message);
        public CommonFilter()
        {
        }

        public bool IsParse(object message)
        {
            return message == null ? false : true;
        }

        public string Parse(object message)
        {
            return ExceptionMessage(message);
        }

        public string ExceptionMessage(object message)
        {
            // Placeholder 0 gets the local time, 1 gets the runtime type name only for exceptions
            // (empty otherwise), and 2 gets the object's ToString text.
            return string.Format(ExceptionTemplate.Get(), DateTime.Now, 
                message is Exception ? message.GetType().ToString() : "",
                message.ToString());

        }
    }
}
