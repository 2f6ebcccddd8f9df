/*
 * Records an alert with a type, an assignee, a status and notes. A new alert is a Writer alert,
 * open and unassigned, and Clone makes a shallow copy.
 */
using System;
using System.ComponentModel;

namespace EvriNor.FlowCharts
{
    public class Alert : ICloneable        
    {
        public Alert()
        {
            AlertType = AlertType.Writer;
            AssignedTo = "* Unassigned *";
            Status = AlertStatusType.Open;
            Notes = string.Empty;
        }

        #region ICloneable Members
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
        
        #region Public methods
        public override string ToString()
        {
 	         // Joins the four fields with spaces, giving "Writer * Unassigned * Open " for a new
 	         // alert.
 	         return AlertType.ToString() + " " + AssignedTo + " " + Status.ToString() + " " + Notes;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the display string. The tooltip and the dialog tree on the right in the flow chart editor.
        /// </summary>
        [Browsable(false)]
        public string DisplayString
        {
            get
            {
                // Upper-cases the assignee, so a new alert shows "* UNASSIGNED * (Open) - " before
                // any notes.
                return AssignedTo.ToUpper() + " (" + Status.ToString() + ") - " + Notes;
            }
        }

        public AlertType AlertType
        {
            get;
            set; 
        }

        public string AssignedTo
        {
            get; 
            set;
        }

        public AlertStatusType Status
        {
            get;
            set;
        }

        public string Notes
        {
            get;
            set;
        }

        #endregion        
    }
}
