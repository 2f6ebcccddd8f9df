/*
 * Grid editor that picks a colour with the Windows Forms ColorDialog, for Color and ExpandableColor
 * properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using LorneTia;

namespace Pelnelix.PersonalProjects.ColorPicker.Controls
{
    public class ColorPanelUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Modal puts a button on the grid row that opens EditValue's dialog.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (ColorDialog cDialog = new ColorDialog { FullOpen = true })
            {
                // Seeds the dialog with the current colour; an ExpandableColor goes through its
                // implicit conversion to Color.
                if (value is ExpandableColor)
                    cDialog.Color = (ExpandableColor)value;
                else if (value is Color)
                    cDialog.Color = (Color)value;
                // Cancelling returns the value it was given, so the property is left unchanged.
                if (cDialog.ShowDialog() != DialogResult.OK)
                    return value;
                // A Color value gets a Color back; any other value, null included, gets an
                // ExpandableColor built from the chosen colour.
                if (value is Color)
                    return cDialog.Color;
                return (ExpandableColor)cDialog.Color;
            }
        }
    }
}
