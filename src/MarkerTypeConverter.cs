/*
 * Lets the designer serialize a Marker as a constructor call. ConvertTo turns a Marker into an
 * InstanceDescriptor that names the Marker constructor taking a Color and a bool, with the
 * marker's Color and Visible values as its arguments. GetProperties passes the marker's own
 * property list through unchanged, so it can be expanded in a property grid.
 */
namespace Dratalin.Trend
{
	using System;
	using System.ComponentModel;
	using System.Drawing;

	/// <summary>
	/// Summary description for MarkerTypeConverter.
	/// </summary>
	public class MarkerTypeConverter : TypeConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, 
			Attribute[] attributes)
		{
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
			return pdc;
		}


		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}


		public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo cInfo, 
										 Object value, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				// The type list must match the parameter types of a public Marker constructor in
				// order, because GetConstructor matches exact types. Change it together with the
				// argument array below.
				System.Type[] defConstructor = new Type[] {typeof(Color), typeof(bool)};

				System.Reflection.ConstructorInfo cInfo2 = typeof(Marker).GetConstructor(defConstructor);
				Marker m = value as Marker;
				object[] arguments = new object[] {m.Color, m.Visible};

				//return a new instance descriptor
				System.ComponentModel.Design.Serialization.InstanceDescriptor id =
						new System.ComponentModel.Design.Serialization.InstanceDescriptor(cInfo2,arguments);
				return id;
			}

			return base.ConvertTo(context, cInfo, value, destinationType);
		}
	}
}
