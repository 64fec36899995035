/*
 * Exercises the graph's design-time support. Each part's type converter must turn the part into an
 * InstanceDescriptor, and, where it supports CreateInstance, rebuild the part from a dictionary of
 * property values; either way every property must equal the original's. The graph's
 * ComponentEditor must open a TrendGraphPpg bound to the graph. The converter checks pass a
 * Context naming the graph property being edited, and the editor check closes the opened page from
 * a timer tick.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.Trend.Tests
{
	// What the Forms designer does with the graph: serialize its parts and open the property page
	public class DesignerTests
	{
		// The context the designer hands a converter: the graph's property being edited
		class Context : ITypeDescriptorContext
		{
			/// <summary>
			/// A null name leaves PropertyDescriptor null; otherwise it is looked up by name on
			/// TrendGraph, and a name TrendGraph lacks also gives null.
			/// </summary>
			public Context(string property) { PropertyDescriptor = property == null ? null : TypeDescriptor.GetProperties(typeof(TrendGraph))[property]; }
			public PropertyDescriptor PropertyDescriptor { get; private set; }
			public IContainer Container { get { return null; } }
			public object Instance { get { return null; } }
			public void OnComponentChanged() {}
			public bool OnComponentChanging() { return true; }
			public object GetService(Type serviceType) { return null; }
		}

		[Fact]
		public void TypeConverters_RebuildEqualParts()
		{
			Font font = new Font("Arial", 11, FontStyle.Bold);
			XAxis x = new XAxis(2, 20, new DateTime(2024, 1, 1), new DateTime(2024, 1, 2), 3, 2, Color.Blue, Color.Green,
				Color.Navy, Color.Teal, font, font, 2, "Time", "HH:mm", LabelFormat.DateTime, AxisType.Inverted, false, 5);
			YAxis y = new YAxis(-5, 5, new DateTime(2024, 1, 1), new DateTime(2024, 1, 2), 2, 1, Color.Blue, Color.Green,
				Color.Navy, Color.Teal, font, font, 3, "Bar", "HH", LabelFormat.Normal, AxisType.Log, true, 20, AxisPlacement.Right);
			object[] parts =
				{
					new Border(BorderStyle.FixedSingle, Color.Red, Color.Blue, 3),
					new Legend(true, font, Color.Red, Color.Yellow, LegendPlacement.Right, LegendSymbol.Circle, Color.Green, Gradient.Vertical),
					x, y,
					new Plot(Color.Olive, false, PlotType.LineAndSymbols, "Flow", 1, Symbol.Diamond, null, 3, 1, 9, Color.Blue, Color.Orange, true, false),
					new Marker(Color.Green, true)
				};

			foreach (object part in parts)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(part);
				// Only YAxis parts get a property, YRightAxis, as context; every other part is
				// converted with none.
				Context context = new Context(part is YAxis ? "YRightAxis" : null);
				InstanceDescriptor descriptor = (InstanceDescriptor)converter.ConvertTo(context, null, part, typeof(InstanceDescriptor));
				// Invoking the descriptor runs the constructor or member it names with its stored
				// arguments, so the rebuilt part must match the original property by property.
				AssertSame(part, descriptor.Invoke());
				if (converter.GetCreateInstanceSupported(context))
				{
					// Keyed by property name and filled with the part's current values, the form
					// in which CreateInstance receives them.
					Hashtable values = new Hashtable();
					foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(part))
						values[property.Name] = property.GetValue(part);
					AssertSame(part, converter.CreateInstance(context, values));
				}
			}
		}

		static void AssertSame(object expected, object actual)
		{
			// Static object.Equals treats two nulls as equal, so properties such as the Plot's
			// null symbol bitmap pass; the one Font instance is shared by both axes.
			Assert.IsType(expected.GetType(), actual);
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(expected))
				Assert.True(Equals(property.GetValue(expected), property.GetValue(actual)), expected.GetType().Name + "." + property.Name);
		}

		[Fact]
		public void ComponentEditor_OpensThePropertyPageOnTheGraph()
		{
			TrendGraph graph = new TrendGraph();
			ComponentEditor editor = (ComponentEditor)TypeDescriptor.GetEditor(graph, typeof(ComponentEditor));
			TrendGraphPpg page = null;
			// A WinForms timer ticks only through a message loop; EditComponent is expected to
			// keep the page open in its own loop until this tick closes it, otherwise page stays
			// null and reading page.Graph throws.
			using (Timer timer = new Timer())
			{
				timer.Interval = 200;
				timer.Tick += delegate
				{
					timer.Stop();
					// Every open form is checked and the last TrendGraphPpg found is kept.
					foreach (Form form in Application.OpenForms)
						page = form as TrendGraphPpg ?? page;
					page.Close();
				};
				timer.Start();

				Assert.True(editor.EditComponent(graph));
			}

			Assert.Same(graph, page.Graph);
		}
	}
}
