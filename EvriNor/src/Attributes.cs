/*
 * Property grid markers: a bool property shown and edited as a check box, and a string property
 * whose value is picked from the global variables.
 */
using System;

namespace EvriNor
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CheckBoxLookAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class CheckBoxFeelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class GlobalVariableSelectBaseAttribute : Attribute
    {
    }
}
