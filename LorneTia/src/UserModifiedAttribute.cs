/*
 * Base attribute for tracking user edits in the property grid: each query returns false and each
 * action does nothing, so this class alone reports nothing as modified. Derived attributes
 * override only the virtuals they need. The overloads take a grid PropertyEnumerator, an object
 * with an enumerator, or an object with a property name.
 */
using System;
using VisualHint.SmartPropertyGrid;
using System.Windows.Forms;
using System.ComponentModel;
namespace LorneTia
{
    public class UserModifiedAttribute : Attribute
    {
        #region Constructors (1) 

        public UserModifiedAttribute()
        {
        }

        #endregion Constructors 

        #region Virtual Methods (11) 

        /// <summary>
        /// Each false below is a default, not a result: callers get false from any attribute that
        /// does not override the method.
        /// </summary>
        public virtual bool IsUserModified( VisualHint.SmartPropertyGrid.PropertyEnumerator modified_property_enum )
        {
            return false;
        }
        public virtual bool IsUserModified( object obj, VisualHint.SmartPropertyGrid.PropertyEnumerator property_enumerator )
        {
            return false;
        }
        public virtual bool IsUserModified( object obj, string name )
        {
			return false;
		}
        public virtual bool IsParentObjectUserModified(object obj, VisualHint.SmartPropertyGrid.PropertyEnumerator property_enumerator)
        {
			return false;
		}
		public virtual bool HasUserModifiedSubObjects( object obj, VisualHint.SmartPropertyGrid.PropertyEnumerator modified_property_enum )
		{
			return false;
		}
		public virtual bool HasUserModifiedSubObjects( object obj, string name )
		{
			return false;
		}
        /// <summary>
        /// Default no-op: setting or clearing the mark changes nothing unless a derived class keeps
        /// state.
        /// </summary>
        public virtual void SetUserModified(object obj, PropertyEnumerator modified_property_enum, string name)
        {

        }
        public virtual void ClearUserModified( object obj, PropertyEnumerator modified_property_enum, string name )
        {

        }
        public virtual void OnSetUserModified( VisualHint.SmartPropertyGrid.PropertyEnumerator modified_property_enum, PropertyChangedEventArgs e )
        {

        }
        public virtual void OnSetToDefault( VisualHint.SmartPropertyGrid.PropertyEnumerator property_enumerator)
        {

        }
        public virtual bool NoSyncToEmptyString()
        {

            return false;
        }
        #endregion Virtual Methods 
    }

}
