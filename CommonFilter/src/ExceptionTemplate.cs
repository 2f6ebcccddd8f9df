/*
 * Builds one format string once, in the static constructor, and hands the same string to every
 * caller through Get.
 */
using System;
using System.Text;

namespace CommonFilter
{
    class ExceptionTemplate
    {
         static string template;
         static string header = "-----------------------------------------------------------------------------------------------";
         static string footer = "-----------------------------------------------------------------------------------------------";

        /// <summary>
        /// Each line ends in CRLF, and the numbered placeholders 0, 1 and 2 must match the argument
        /// order the caller passes to string.Format.
        /// </summary>
        static ExceptionTemplate()
        {
            StringBuilder buf = new StringBuilder();
            buf.Append(header 
                + "\r\n");
            buf.Append("DateTime: {0}" 
                +  "\r\n");
            buf.Append("ExceptionType: {1}" 
                + "\r\n");
            buf.Append("Message: {2}" 
                + "\r\n");
            buf.Append(footer 
                + "\r\n");
            template = buf.ToString();
        }

        public static string Get()
        {
            return template;
        }
    }
}
