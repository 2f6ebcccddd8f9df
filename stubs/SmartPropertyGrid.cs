// Stand-in for VisualHint SmartPropertyGrid, the outside property grid control: only the members
// that LorneTia, EvriNor and LocBuilder use, built on Windows Forms.
using System;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>Gives a property its place in the grid's sorted order.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SortedPropertyAttribute : Attribute
    {
        public SortedPropertyAttribute(int id) { Id = id; }

        public int Id { get; private set; }
    }
}
