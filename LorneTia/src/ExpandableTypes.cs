/*
 * Models an HDR color as an RGB part plus alpha and intensity floats, shows it in the property
 * grid with range-checked trackbar editors, and writes it to and reads it back from five-number
 * bracketed text. The parser strips spaces and tabs, then matches the text with a regex. The two
 * converters flatten a collection, or a dictionary's values, into newline-separated text for
 * display, recursing into nested collections.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Globalization;
using VisualHint.SmartPropertyGrid;


namespace LorneTia
{
	[Serializable]
	[TypeConverter(typeof(MyExpandableHDRColorAlphaConverter))]
	public class ExpandableHDRColorAlpha : IFormattable
	{
		private ExpandableColor colorRGB;
		private float a;
		private float i;

		public ExpandableHDRColorAlpha()
		{
			colorRGB = new ExpandableColor();
		}
		public ExpandableHDRColorAlpha(float rr, float gg, float bb, float aa, float ii)
		{
			a = aa;
			i = ii;
			colorRGB = new ExpandableColor(rr,gg,bb);
		}
		public ExpandableHDRColorAlpha(ExpandableHDRColorAlpha e)
		{
			a = e.a;
			i = e.i;
			colorRGB = e.colorRGB;
		}

		public ExpandableColor ColorTest
		{
			get{return colorRGB;}
			set{colorRGB = value;}
		}

		/// <summary>
		/// The validator keeps alpha between 0 and 1, edited with a trackbar.
		/// </summary>
		[PropertyValidator(typeof(PropertyValidatorMinMax), 0.0f, 1.0f)]
		[PropertyFeel("trackbaredit")]
		[TrackBarSettings(0.10f,0.1f,0.1f)]
		public float Alpha
		{
			get{return a;}
			set{a = value;}
		}

		/// <summary>
		/// Intensity may go above 1 for HDR, up to 32.
		/// </summary>
		[PropertyValidator(typeof(PropertyValidatorMinMax), 0.0f, 32.0f)]
		[PropertyFeel("trackbaredit")]
		[TrackBarSettings(0.10f,0.1f,0.1f)]
		public float Intensity
		{
			get{return i;}
			set{i = value;}
		}

		/// <summary>
		/// Each of the five groups takes only digits and dots, so signs and exponents never match.
		/// The pattern is unanchored, so it can match inside longer text.
		/// </summary>
		static private System.Text.RegularExpressions.Regex s_cRegex= new System.Text.RegularExpressions.Regex("\\[([0-9]*[\\.]*[0-9]*),([0-9]*[\\.]*[0-9]*),([0-9]*[\\.]*[0-9]*),([0-9]*[\\.]*[0-9]*),([0-9]*[\\.]*[0-9]*)\\]");

		public static ExpandableHDRColorAlpha Empty
		{
			get { return new ExpandableHDRColorAlpha(0,0,0,0,0); }
		}

		public string ToString(string str,IFormatProvider provider)
		{
			return (colorRGB.ToString());
		}

		public string ToStringTORMEREN()
		{
			// Produces text such as "[1,0.5,0,1,4]" in the order R, G, B, alpha, intensity, which
			// is the layout FromString expects.
			CultureInfo c = CultureInfo.InvariantCulture;
			return ("["+colorRGB.R.ToString(c)+","+colorRGB.G.ToString(c)+","+colorRGB.B.ToString(c)+","+a.ToString(c)+","+i.ToString(c)+"]");
		}

		public static ExpandableHDRColorAlpha FromString(string str)
		{
			// Removing inner whitespace lets "[1, 0.5, 0, 1, 4]" match the comma-only pattern.
			string sr=str.Trim().Replace(" ","").Replace("\t","");

			// Text that does not match gives a parameterless-constructed instance instead of an
			// exception.
			if(!s_cRegex.IsMatch(sr))
				return (new ExpandableHDRColorAlpha());

			System.Text.RegularExpressions.Match mr=s_cRegex.Match(sr);
			CultureInfo c = CultureInfo.InvariantCulture;
			return (new ExpandableHDRColorAlpha(float.Parse(mr.Groups[1].Value,c),float.Parse(mr.Groups[2].Value,c),float.Parse(mr.Groups[3].Value,c),float.Parse(mr.Groups[4].Value,c),float.Parse(mr.Groups[5].Value,c)));
		}
	}


	public class MyExpandableCollectionConverter : CollectionConverter
	{
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return (false); }

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType==typeof(string) && value!=null && value is ICollection )
			{
				ICollection col = (value as ICollection);
				string txt = "";
				if (value is IDictionary)
					col = (value as IDictionary).Values;
				// A nested collection goes back through this override, so ["a", "", ["b","c"]]
				// becomes "a\nb\nc".
				foreach (object obj in col)
				{
					string s = "";
					if (obj is ICollection)
						s = ConvertTo(obj, typeof(string)) as string;
					else
						s = obj?.ToString();
					// Skipping empty strings keeps blank lines and leading newlines out of the
					// result.
					if (!string.IsNullOrEmpty(s))
					{
						if (!string.IsNullOrEmpty(txt))
							txt += "\n";
						txt += s;
					}
				}

				return (txt);
			}
			return base.ConvertTo (context, culture, value, destinationType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			if (destType==typeof(string))
				return true;
			return base.CanConvertTo(context, destType);
		}

		public MyExpandableCollectionConverter()	{	}
	}

	// we can do convert from/to string without any additional information. So create...
	public class MyExpandableStringCollectionConverter : MyExpandableCollectionConverter
	{
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return ("");
		}
	}
}
