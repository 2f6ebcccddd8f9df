/*
 * Passes an exception, a plain string and null to the logging filter's IsParse. Then it writes
 * Parse's output for the exception and the string.
 */
using System;

namespace Examples
{
    /// <summary>Asks the logging filter which messages it takes and prints the formatted blocks.</summary>
    static class CommonFilterExample
    {
        public static void Run(string[] args)
        {
            var filter = new CommonFilter.CommonFilter();
            // Both values are typed as object, so the calls bind as they would for an untyped log
            // entry.
            object exception = new InvalidOperationException("The disk is full");
            object text = "A plain log line";
            Console.WriteLine("IsParse(exception) = " + filter.IsParse(exception));
            Console.WriteLine("IsParse(string)    = " + filter.IsParse(text));
            Console.WriteLine("IsParse(null)      = " + filter.IsParse(null));
            Console.Write(filter.Parse(exception));
            Console.Write(filter.Parse(text));
        }
    }
}
