/*
 * Builds selection-changing arguments for a switch from one page to two others, runs a handler on
 * each, and prints the result.
 */
using System;
using Crownwood.DotNetMagic.Controls;

namespace Examples
{
    /// <summary>Raises the tab selection-changing event for two pages; the handler cancels the switch.</summary>
    static class CrownwoodExample
    {
        public static void Run(string[] args)
        {
            // The handler assigns Cancel on every call, so the "Output" switch prints False and
            // the "Locked" switch prints True.
            SelectionChangingEventHandler handler = (sender, e) => e.Cancel = e.NewPage.Text == "Locked";
            var oldPage = new TabPage("Strings");
            foreach (var newPage in new[] { new TabPage("Output"), new TabPage("Locked") })
            {
                var e = new SelectionChangingEventArgs(newPage, oldPage);
                handler(null, e);
                Console.WriteLine("NewPage = {0}, OldPage = {1}, Cancel = {2}", e.NewPage.Text, e.OldPage.Text, e.Cancel);
            }
        }
    }
}
