/*
 * Runs one example chosen by name: types of this assembly whose names end in "Example" are the
 * parts, and the first argument plus "Example" picks one, ignoring case. The chosen type's public
 * static Run gets the remaining arguments. With no match, it prints the parts and returns 1.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    /// <summary>Runs the example of the library part named by the first argument (e.g. GoldTrader).</summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            var examples = Assembly.GetExecutingAssembly().GetTypes().Where(t => t.Name.EndsWith("Example")).ToList();
            var type = args.Length > 0 ? examples.FirstOrDefault(t => t.Name.Equals(args[0] + "Example", StringComparison.OrdinalIgnoreCase)) : null;
            if (type == null)
            {
                // 7 is the length of "Example", so GoldTraderExample is listed as GoldTrader.
                Console.WriteLine("usage: Examples.exe <part>   parts: " + string.Join(", ", examples.Select(t => t.Name.Substring(0, t.Name.Length - 7)).OrderBy(n => n)));
                return 1;
            }
            type.GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
            return 0;
        }
    }
}
