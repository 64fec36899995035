using System;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using System.ComponentModel.Design.Serialization;

// To be clean, code should not reference System.Drawing but for such a simple thing
// I'd rather violate that to keep code size down.
using System.Drawing;
using System.Globalization;

namespace Dratalin.Trend 
{
	// This TypeConverter tells the property browser how to handle us as a
	// set of unfolding properties, not as a single wad of guck as we would
	// normally appear.

	public class XAxisTypeConverter : TypeConverter 
	{
		/// <summary>
		/// When true, GetCreateInstanceSupported returns false, so the grid edits sub-properties on
		/// the existing XAxis instead of rebuilding it through CreateInstance.
		/// </summary>
		private bool m_isCustom;

		public XAxisTypeConverter()
		{
			m_isCustom = false;
		}

		public bool IsCustomPropertyPage
		{
			get{return m_isCustom;}
			set{m_isCustom=value;}
		}

		// Overrides the GetPropertiesSupported method of TypeConverter to indicate that
		// this converter provides properties.
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		// Overrides the GetProperties method of TypeConverter to return the properties.
		//  In our implementation the value parameter is an XAxis
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection propsAll = TypeDescriptor.GetProperties(value, attributes);

			int n = propsAll.Count;
			PropertyDescriptor[] props = new PropertyDescriptor[n];
			// This sets display order only and hides all other properties. ScrollStep comes before
			// Visible here, but the constructor takes Visible first.
			string[] names = new string[]{"MinValue", "MaxValue", "MinDateValue", "MaxDateValue",
											 "MajorTickCount", "MinorTickCount", "MajorTickColor", "MinorTickColor",
											 "TickLabelColor", "LabelColor", "LabelFont", "TickLabelFont", "LabelPrecision",
											 "Label", "DateTimeFormat", "LabelFormat", "AxisType", "ScrollStep", "Visible"};
			int i=0;
			foreach(string name in names)
			{
				for (int k = 0; k < n; k++)
				{
					PropertyDescriptor pd = propsAll[k];
					if (pd.Name == name)
					{
						props[i++]= pd;
						break;
					}
				}
			}
			PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(props);
			return pdc;
		}

		// Overrides the GetCreateInstanceSupported method of TypeConverter to indicate
		// that this object supports being created via a CreateInstance method
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			if (!m_isCustom)
				return true;
			else
				return false;
		}

		// Overrides the CreateInstance method of TypeConverter to return an instance
		// of XAxis from a IDictionary of its properties
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// The argument order must match the 19-parameter XAxis constructor and the types array
			// in ConvertTo. A missing key or a wrong type throws when unboxed.
			object composedType = 
				new XAxis((double)propertyValues["MinValue"], (double)propertyValues["MaxValue"], 
					(DateTime)propertyValues["MinDateValue"], (DateTime)propertyValues["MaxDateValue"],
					(Int32)propertyValues["MajorTickCount"], (Int32)propertyValues["MinorTickCount"], 
					(Color)propertyValues["MajorTickColor"], (Color)propertyValues["MinorTickColor"], 
					(Color)propertyValues["TickLabelColor"], (Color)propertyValues["LabelColor"], 
					(Font)propertyValues["LabelFont"], (Font)propertyValues["TickLabelFont"], (Int32)propertyValues["LabelPrecision"], 
					(String)propertyValues["Label"], (String)propertyValues["DateTimeFormat"], (LabelFormat)propertyValues["LabelFormat"], 
					(AxisType)propertyValues["AxisType"], (bool)propertyValues["Visible"], 
					(double)propertyValues["ScrollStep"]);

			return composedType;
		}


		// Overrides the CanConvertTo method of TypeConverter to indicate that this
		// object can be converted to an InstanceDescriptor.
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
		{
			if (destinationType == typeof(InstanceDescriptor)) 
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		// Overrides the ConvertTo method of TypeConverter to convert the value
		// parameter from an XAxis to an InstanceDescriptor.
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo cInfo, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor)) 
			{
				// These types must match one public XAxis constructor exactly; otherwise
				// GetConstructor finds none. The args array below must keep the same order.
				Type[] types = {typeof(double), typeof(double), typeof(DateTime), typeof(DateTime),
								typeof(int), typeof(int),
								typeof(Color), typeof(Color),
								typeof(Color), typeof(Color), typeof(Font), typeof(Font),
								typeof(int), typeof(string), typeof(string), typeof(LabelFormat),
								 typeof(AxisType), typeof(bool), typeof(double)};
				ConstructorInfo ctor = typeof(XAxis).GetConstructor(types);
			
				// value is expected to be an XAxis.
				XAxis part = value as XAxis;
				object[] args = new object[]{part.MinValue, part.MaxValue, part.MinDateValue, part.MaxDateValue,
												part.MajorTickCount, part.MinorTickCount,
												part.MajorTickColor, part.MinorTickColor,
												part.TickLabelColor, part.LabelColor,
												part.LabelFont, part.TickLabelFont,
												part.LabelPrecision, part.Label, part.DateTimeFormat, part.LabelFormat, part.AxisType,
												part.Visible, part.ScrollStep};

				return new InstanceDescriptor(ctor, args);
			}

			return base.ConvertTo(context, cInfo, value, destinationType);
		}
	}
}
