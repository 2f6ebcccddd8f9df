/*
 * Extension methods on PropertyGrid for walking its property tree: an ancestor test, flat lists of
 * every enumerator or property reached from the first property's deep enumerator, and lookups by
 * display name or by a dotted path of display names. The flat walks clone the deep enumerator and
 * follow MoveNext until the iterator equals its RightBound. They always take the starting
 * position, even when it already equals the bound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using VisualHint.SmartPropertyGrid;

namespace LorneTia
{
    /// <summary>
    /// Every method here except IsPropertyUnderneath reads cGrid.FirstProperty, so the grid needs
    /// at least one property before they are called.
    /// </summary>
    public static class SmartPropertyGridUtils
    {
        /// <summary>
        /// Checks to see if a property is underneath a parent.
        /// </summary>
        /// <param name="cProperty">Property to check.</param>
        /// <param name="cParent">Parent to check.</param>
        /// <returns>True if the property is underneath the parent, false otherwise.</returns>
        public static bool IsPropertyUnderneath(this PropertyGrid cGrid, PropertyEnumerator cProperty, PropertyEnumerator cParent)
        {
            // Climbs Parent links from cProperty. The test Parent != cProperty stops the climb at
            // a node that is its own parent, which would otherwise loop forever.
            while (cProperty.Parent != null && cProperty.Parent != cProperty)
            {
                // Only ancestors are compared, so a property is never reported as underneath
                // itself.
                if (cProperty.Parent == cParent)
                    return true;
                cProperty = cProperty.Parent;
            }

            return false;
        }

        /// <summary>
        /// Gets all of the property enumerators listed in the grid.
        /// </summary>
        /// <returns>All of the property enumerators listed in the grid.</returns>
        public static IEnumerable<PropertyEnumerator> GetAllPropertyEnumerators(this PropertyGrid cGrid)
        {
            // Create a list of the property enumerators.
            List<PropertyEnumerator> cEnumerators = new List<PropertyEnumerator>();

            // Build the initial enumerator
            PropertyEnumerator cStart = cGrid.FirstProperty.GetDeepEnumerator();
            PropertyEnumerator cIterator = cStart.Clone() as PropertyEnumerator;

            // Loop through until we reach the right bound.
            bool bFirstIteration = true;
            // bFirstIteration lets the starting position be taken even when it already equals
            // RightBound. After that, the walk stops on reaching the right bound, and the bound
            // itself is not added.
            while ((cIterator != null) && (bFirstIteration || cIterator != cIterator.RightBound))
            {
                bFirstIteration = false;
                cEnumerators.Add(cIterator);
                cIterator = cIterator.MoveNext();
            }
            return cEnumerators;
        }

        /// <summary>
        /// Gets all of the properties listed in the grid.
        /// </summary>
        /// <returns>All of the properties in the grid.</returns>
        public static IEnumerable<Property> GetAllProperties(this PropertyGrid cGrid)
        {
            List<Property> cProperties = new List<Property>();

            // Build the initial enumerator
            PropertyEnumerator cStart = cGrid.FirstProperty.GetDeepEnumerator();
            PropertyEnumerator cIterator = cStart.Clone() as PropertyEnumerator;

            // Loop through until we reach the right bound.
            bool bFirstIteration = true;
            while ((cIterator != null) && (bFirstIteration || cIterator != cIterator.RightBound))
            {
                bFirstIteration = false;
                // Positions without a Property are skipped, so this list can be shorter than the
                // one GetAllPropertyEnumerators returns.
                if(cIterator.Property != null)
                    cProperties.Add(cIterator.Property);
                cIterator = cIterator.MoveNext();
            }
            return cProperties;
        }

        /// <summary>
        /// Gets the property enumerator by its display name.
        /// </summary>
        /// <param name="sDisplayName">Display name to retrieve enumerator with.</param>
        /// <returns>The property enumerator for the display name.</returns>
        public static PropertyEnumerator GetPropertyEnumeratorByDisplayName(this PropertyGrid cGrid, string sDisplayName)
        {
            // Build the initial enumerator
            PropertyEnumerator cStart = cGrid.FirstProperty.GetDeepEnumerator();
            PropertyEnumerator cIterator = cStart.Clone() as PropertyEnumerator;

            // Loop through until we reach the right bound.
            bool bFirstIteration = true;
            while ((cIterator != null) && (bFirstIteration || cIterator != cIterator.RightBound))
            {
                bFirstIteration = false;
                // The match ignores case under the current culture, so "color" finds "Color". The
                // first match in walk order is returned, and null is returned if nothing matches.
                if(cIterator.Property != null && !string.IsNullOrEmpty(cIterator.Property.DisplayName))
                    if(string.Equals(cIterator.Property.DisplayName, sDisplayName, StringComparison.CurrentCultureIgnoreCase))
                        return cIterator;
                cIterator = cIterator.MoveNext();
            }

            return null;
        }

        /// <summary>
        /// Retrieves a property enumerator given a hierarchical path to search through. 
        /// Each child is seperated by '.' and the first value is the parent.
        /// </summary>
        /// <param name="path">Path to parse.</param>
        /// <returns>Property enumerator that the sub values found are in.</returns>
        public static PropertyEnumerator GetPropertyEnumeratorByHierarchicalPath(this PropertyGrid cGrid, string path)
        {
            // Split on the '.'
            string[] pathTokens = path.Split('.');

            // best holds the last matched node, and iter is where the sibling search for the next
            // token starts, beginning at the top level.
            PropertyEnumerator best = cGrid.FirstProperty;
            PropertyEnumerator iter = best;
            foreach (string token in pathTokens)
            {
                // Each token is searched for only among the siblings of iter, using invariant
                // culture and ignoring case.
                PropertySiblingEnumerator sibling = iter.GetSiblingEnumerator();
                while (sibling != null && sibling != sibling.RightBound)
                {
                    if (string.Equals(token, sibling.Property.DisplayName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        best = sibling;
                        // On a match, the next token is searched for among this node's Children.
                        iter = sibling.Children;
                        break;
                    }
                    // MoveNext is called here for its effect on sibling, and its return value is
                    // not kept.
                    sibling.MoveNext();
                }
                // A token with no match among its siblings returns null. For example,
                // "Appearance.Size" fails when Appearance has no child named Size.
                if (sibling == null || sibling == sibling.RightBound)
                    return null;
            }

            // The node matched by the last token in the path.
            return best;
        }
    }
}
