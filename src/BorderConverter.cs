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
	/// <summary>
	/// Lets the property grid expand a Border into its four properties, and lets the designer
	/// serialise it as a call to the four-argument constructor.
	/// </summary>
	public class BorderConverter : TypeConverter 
	{
		// Overrides the GetPropertiesSupported method of TypeConverter to indicate that
		// this converter provides properties.
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		// Overrides the GetProperties method of TypeConverter to return the properties
		// of Border.
		//  In our implementation the value parameter is an Border
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection propsAll = TypeDescriptor.GetProperties(value, attributes);

			int n = propsAll.Count;
			PropertyDescriptor[] props = new PropertyDescriptor[n];
			// Only these names are kept, in this order, which is the order the grid shows. Any
			// other properties of Border are hidden.
			string[] names = new string[] {"Style", "Color", "ShadowColor", "Size"};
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
			return true;
		}

        // Overrides the CreateInstance method of TypeConverter to return an instance
        // of Border from a IDictionary of its properties
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Keys must equal the property names. A missing key or a value of another type throws
            // when unboxed.
            object composedType = 
                new Border((System.Windows.Forms.BorderStyle)propertyValues["Style"], 
                (Color)propertyValues["Color"], 
                (Color)propertyValues["ShadowColor"], 
                (Int16)propertyValues["Size"]);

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
        // parameter from a Border to an InstanceDescriptor. In our implementation the
        // value parameter is an Border.
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo cInfo, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor)) 
            {
                // These types must match Border's (BorderStyle, Color, Color, Int16) constructor.
                // The args below follow the same order.
                Type[] types = { typeof(System.Windows.Forms.BorderStyle), typeof(Color), typeof(Color), typeof(Int16)};
                ConstructorInfo ctor = typeof(Border).GetConstructor(types);
            
                // value is expected to be a Border.
                Border part = value as Border;
                object[] args = new object[]{part.Style, part.Color, part.ShadowColor, part.Size};

                return new InstanceDescriptor(ctor, args);
            }

            return base.ConvertTo(context, cInfo, value, destinationType);
        }
    }
}
