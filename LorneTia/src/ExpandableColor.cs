/*
 * An RGB colour held as three float channels from 0 to 1, shown in the grid with its channels as
 * children and converted to and from System.Drawing.Color.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace LorneTia
{
    /// <summary>
    /// ExpandableObjectConverter lets the grid expand the object into R, G and B rows.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ExpandableColor
    {
        /// <summary>
        /// Leaves all three channels at 0, which converts to black.
        /// </summary>
        public ExpandableColor()
        {
        }

        public ExpandableColor(float r, float g, float b)
        {
            R = r;
            G = g;
            B = b;
        }

        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }

        /// <summary>
        /// Each channel is clamped and scaled by ToByte, so 1.5 gives 255 and not an invalid byte;
        /// FromArgb with three arguments makes the colour fully opaque.
        /// </summary>
        public static implicit operator Color(ExpandableColor color)
        {
            return Color.FromArgb(ToByte(color.R), ToByte(color.G), ToByte(color.B));
        }

        /// <summary>
        /// Divides each byte by 255, so 255 gives 1 and 128 gives about 0.502; the alpha of the
        /// Color is dropped.
        /// </summary>
        public static implicit operator ExpandableColor(Color color)
        {
            return new ExpandableColor(color.R / 255f, color.G / 255f, color.B / 255f);
        }

        /// <summary>
        /// Clamps to 0..1, scales to 0..255 and rounds. For example, 0.5 gives 127.5, which
        /// Math.Round's default round-to-even turns into 128.
        /// </summary>
        private static int ToByte(float channel)
        {
            return (int)Math.Round(Math.Max(0f, Math.Min(1f, channel)) * 255f);
        }

        /// <summary>
        /// Floats are formatted in the current culture, so where the comma is the decimal separator
        /// 0.5 appears as 0,5.
        /// </summary>
        public override string ToString()
        {
            return R + ", " + G + ", " + B;
        }
    }

    /// <summary>Shows an ExpandableHDRColorAlpha as "[r,g,b,a,i]" and reads it back from that text.</summary>
    public class MyExpandableHDRColorAlphaConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Accepting string as a source lets text typed into the grid row be parsed back.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Text is parsed by ExpandableHDRColorAlpha.FromString; any other source goes to the base
        /// converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
                return ExpandableHDRColorAlpha.FromString((string)value);
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Only string output for an ExpandableHDRColorAlpha uses its own text; everything else
        /// falls back to the base conversion.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ExpandableHDRColorAlpha)
                return ((ExpandableHDRColorAlpha)value).ToStringTORMEREN();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
