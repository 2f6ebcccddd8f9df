/*
 * Attributes that AttributeUtils and PropertyGridUtils look for on properties shown in the grid.
 * The abstract ones are filled in by the editor that puts them on its properties.
 */
using System;
using VisualHint.SmartPropertyGrid;

namespace LorneTia
{
    /// <summary>Marks a string property whose length limit is reported as an error.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StringLimitErrorAttribute : Attribute
    {
    }

    /// <summary>Supplies the values a grid property offers.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class CustomValuesAttribute : Attribute
    {
        public abstract void DisplayedValuesNeeded(string filter, DisplayedValuesNeededEventArgs e);

        public abstract void InPlaceCtrlVisible(object sender, InPlaceCtrlVisibleEventArgs e);
    }

    /// <summary>Marks a property whose row shows the colour it holds.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class IsColorAttribute : Attribute
    {
        public abstract void UpdatePropertyColor(PropertyEnumerator propertyEnum);
    }

    /// <summary>An attribute that handles a click on its property's button.</summary>
    public interface ICustomButtonEventAttribute
    {
        void PropertyButtonClicked(object sender, PropertyButtonClickedEventArgs e);
    }

    /// <summary>Keys a type's grid layout by what its named collection property holds.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicPropertyGridAttribute : Attribute
    {
        public DynamicPropertyGridAttribute(string collectionProperty)
        {
            CollectionProperty = collectionProperty;
        }

        public string CollectionProperty { get; private set; }
    }
}
