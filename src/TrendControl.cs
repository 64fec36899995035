using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.Trend
{

	public class CursorEventArgs : EventArgs
	{
		public object[] Values;

		public CursorEventArgs(object[] values)
		{
			// The array is stored as given, so the handler and the raiser share the same array.
			this.Values = values;
		}
	}

	public class AxisScrollEventArgs : EventArgs
	{
		public AxisLimits AxisLimits;

		public AxisScrollEventArgs(double MinValue, double MaxValue, DateTime MinDateValue, DateTime MaxDateValue)
		{
			AxisLimits.MaxValue = MaxValue;
			AxisLimits.MinValue = MinValue;
			AxisLimits.MaxDateValue = MaxDateValue;
			AxisLimits.MinDateValue = MinDateValue;
		}
	}

	public class GraphEditor : System.ComponentModel.ComponentEditor
	{
		public GraphEditor()
		{
		}

		public override bool EditComponent(System.ComponentModel.ITypeDescriptorContext context, object comp)
		{
			if (comp is TrendGraph)
			{
				TrendGraphPpg dlg = new TrendGraphPpg();
				TrendGraph tg = comp as TrendGraph;
				dlg.Graph = tg;
				// The dialog is modal and edits the graph through its Graph property. It is
				// disposed once it closes.
				dlg.ShowDialog();
				dlg.Dispose();
				// Returns true for any TrendGraph, whatever way the dialog was closed. Returns
				// false for anything else.
				return true;
			}

			return false;
		}

	}

	public class PlotTypeConverter : System.ComponentModel.TypeConverter
	{
		public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Returns Plot's own properties so the plot can be expanded into its members in a
			// property grid.
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
			return pdc;
		}

		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}

			return base.CanConvertTo (context, destinationType);
		}

		public override object ConvertTo (System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo cInfo, object value, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				// These types must stay in the same order and kind as the parameters of the
				// fourteen-argument Plot constructor. GetConstructor returns null when no
				// constructor matches the list.
				System.Type[] ctorParams = new System.Type[]
					{
						typeof(Color),
						typeof(bool),
						typeof(PlotType),
						typeof(string),
						typeof(int),
						typeof(Symbol),
						typeof(Image),
						typeof(int),
						typeof(double),
						typeof(double),
						typeof(Color),
						typeof(Color),
						typeof(bool),
						typeof(bool)
					}
					;

				System.Reflection.ConstructorInfo ctor = typeof(Plot).GetConstructor(ctorParams);
				Plot plot = value as Plot;

				// Each value must line up with the type at the same position in ctorParams. Adding
				// a Plot property to designer serialization means extending both arrays and the
				// constructor together.
				object[] param = new object[]
					{
						plot.Color,
						plot.Visible,
						plot.PlotType,
						plot.Name,
						plot.YAxisIndex,
						plot.Symbol,
						plot.SymbolBitmap,
						plot.LineWidth,
						plot.LowAlarmValue,
						plot.HighAlarmValue,
						plot.LowAlarmColor,
						plot.HighAlarmColor,
						plot.LowAlarmEnable,
						plot.HighAlarmEnable
					}
					;

				// The designer serializer turns this into a call to that constructor, so every
				// listed property is written out as an argument.
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor (ctor, param);
			}

			return base.ConvertTo (context, cInfo, value, destinationType);
		}

	}

	/// <summary>
	/// Holds a number of properties that defines visual characteristics of a plot.
	/// </summary>
	[TypeConverter(typeof(PlotTypeConverter))]
	public class Plot
	{
		protected int m_yIndex;
		protected PlotType m_PlotType;
		protected Color m_color = Color.Red;
		protected bool m_visible = true;
		protected string m_name = "";
		protected Symbol m_Symbol = Symbol.Square;
		protected Image m_SymbolBitmap;
		protected bool m_init = false;
		protected Color m_backColor = Color.Empty;
		protected int m_lineWidth = 1;
		protected Color m_highAlarmColor = Color.Red;
		protected Color m_lowAlarmColor = Color.Red;
		protected double m_highAlarmValue = 10.0;
		/// <summary>
		/// The low alarm value defaults to 0 and the high alarm value to 10, with both alarms
		/// disabled.
		/// </summary>
		protected double m_lowAlarmValue;
		protected bool m_highAlarmEnable = false;
		protected bool m_lowAlarmEnable = false;

		public Plot()
		{

		}

		/// <summary>
		/// Creates a Plot object using the specified parameters.
		/// </summary>
		/// <param name="color">The color used for plotting.</param>
		/// <param name="visible">True indicates the plot will be visible, false otherwise</param>
		/// <param name="type">Line, Bar, Symbols, etc.</param>
		/// <param name="name">Name of the plot, shown in the legend.</param>
		/// <param name="yAxisIndex">The Vertical Axis index that the plot should use. The primary vertical axis uses index 0.</param>
		public Plot(Color color, bool visible, PlotType type, string name, int yAxisIndex)
		{
			m_color = color;
			m_visible = visible;
			m_PlotType = type;
			m_name = name;
			m_yIndex = yAxisIndex;
		}

		/// <summary>
		/// Creates a Plot object using the specified parameters.
		/// </summary>
		/// <param name="color">The color used for plotting.</param>
		/// <param name="visible">True indicates the plot will be visible, false otherwise</param>
		/// <param name="type">Line, Bar, Symbols, etc.</param>
		/// <param name="name">Name of the plot, shown in the legend.</param>
		/// <param name="yAxisIndex">The Vertical Axis index that the plot should use. The primary vertical axis uses index 0.</param>
		/// <param name="symbol">Symbol style used for plotting points</param>
		public Plot(Color color, bool visible, PlotType type, string name, int yAxisIndex, Symbol symbol)
		{
			m_color = color;
			m_visible = visible;
			m_PlotType = type;
			m_name = name;
			m_yIndex = yAxisIndex;
			// This overload never takes an image, so SetSymbol has to build one unless the symbol
			// is Custom.
			m_SymbolBitmap = null;
			m_Symbol = symbol;
		}

		/// <summary>
		/// Creates a Plot object using the specified parameters.
		/// </summary>
		/// <param name="color">The color used for plotting.</param>
		/// <param name="visible">True indicates the plot will be visible, false otherwise</param>
		/// <param name="type">Line, Bar, Symbols, etc.</param>
		/// <param name="name">Name of the plot, shown in the legend.</param>
		/// <param name="yAxisIndex">The Vertical Axis index that the plot should use. The primary vertical axis uses index 0.</param>
		/// <param name="symbol">The symbol used for plotting.</param>
		/// <param name="symbolBitmap">A Bitmap or image used for plotting symbols.</param>
		public Plot(Color color, bool visible, PlotType type, string name, int yAxisIndex, Symbol symbol, object symbolBitmap)
		{
			m_color = color;
			m_visible = visible;
			m_PlotType = type;
			m_name = name;
			m_yIndex = yAxisIndex;
			// A value that is not an Image is ignored and leaves SymbolBitmap null.
			if (symbolBitmap is Image)
			{
				m_SymbolBitmap = (Image)symbolBitmap;
			}

			m_Symbol = symbol;
		}

		/// <summary>
		/// This is the "full monty" Plot constructor.
		/// </summary>
		public Plot(Color color, bool visible, PlotType type, string name, int yAxisIndex, Symbol symbol, object symbolBitmap, int lineWidth, double lowAlarmValue, double highAlarmValue, Color lowAlarmColor, Color highAlarmColor, bool lowAlarmEnable, bool highAlarmEnable)
		{
			m_color = color;
			m_visible = visible;
			m_PlotType = type;
			m_name = name;
			m_yIndex = yAxisIndex;
			if (symbolBitmap is Image)
			{
				m_SymbolBitmap = (Image)symbolBitmap;
			}

			m_Symbol = symbol;
			m_lineWidth = lineWidth;
			m_highAlarmValue = highAlarmValue;
			m_lowAlarmValue = lowAlarmValue;
			m_highAlarmColor = highAlarmColor;
			m_lowAlarmColor = lowAlarmColor;
			m_highAlarmEnable = highAlarmEnable;
			m_lowAlarmEnable = lowAlarmEnable;
		}

		/// <summary>
		/// Overrides ToString
		/// </summary>
		/// <returns>string.empty</returns>
		public override string ToString()
		{
			// Every plot returns an empty string, whatever its Name.
			return string.Empty;
		}

		/// <summary>
		/// The color used for this plot
		/// </summary>
		[Description("The color used for this plot")]
		public Color Color
		{
			get
			{
				return m_color;
			}

			set
			{
				m_color = value;
			}
		}

		/// <summary>
		/// Determines if the plot is visible
		/// </summary>
		[Description("Determines if the plot is visible")]
		public bool Visible
		{
			get
			{
				return m_visible;
			}

			set
			{
				m_visible = value;
			}
		}

		/// <summary>
		/// The y axis that this plot uses
		/// </summary>
		[Description("The y axis that this plot uses")]
		public int YAxisIndex
		{
			get
			{
				return m_yIndex;
			}

			set
			{
				m_yIndex = value;
			}
		}

		/// <summary>
		/// Determines the way the data series will be drawn
		/// </summary>
		[Description("Determines the way the data series will be drawn")]
		public PlotType PlotType
		{
			get
			{
				return m_PlotType;
			}

			set
			{
				m_PlotType = value;
			}
		}

		/// <summary>
		/// Determines the symbol style if the PlotType is Symbols or LineAndSymbols
		/// </summary>
		[Description("Determines the symbol style if the PlotType is Symbols or LineAndSymbols")]
		public Symbol Symbol
		{
			get
			{
				return m_Symbol;
			}

			set
			{
				if (m_Symbol != value)
				{
					m_Symbol = value;
					// Clearing m_init only on a real change makes the next SetSymbol call rebuild
					// the symbol image.
					m_init = false;
				}
			}
		}

		/// <summary>
		/// Determines the symbol image to be drawn if the PlotType is Symbols or LineAndSymbols and Symbol is Custom.
		/// </summary>
		[Description("Determines the symbol image to be drawn if the PlotType is Symbols or LineAndSymbols and Symbol is Custom.")]
		public Image SymbolBitmap
		{
			get
			{
				return m_SymbolBitmap;
			}

			set
			{
				// A null assignment is ignored, so this property cannot be cleared once it holds
				// an image.
				if (value != null)
				{
					m_SymbolBitmap = value;
				}
			}
		}

		/// <summary>
		/// The name of the data series displayed by this plot. This name will be shown in the graph legend.
		/// </summary>
		[Description("The name of the data series displayed by this plot. This name will be shown in the graph legend.")]
		public string Name
		{
			get
			{
				return m_name;
			}

			set
			{
				m_name = value;
			}
		}

		/// <summary>
		/// The line width of this plot.
		/// </summary>
		[Description("The line width of this plot.")]
		public int LineWidth
		{
			get
			{
				return m_lineWidth;
			}

			set
			{
				m_lineWidth = value;
			}
		}

		/// <summary>
		/// The color used for this plot if the value is less than the Low Alarm Value, and Low Alarm Enabled is true.
		/// </summary>
		[Description("The color used for this plot if the value is less than the Low Alarm Value, and Low Alarm Enabled is true.")]
		public Color LowAlarmColor
		{
			get
			{
				return m_lowAlarmColor;
			}

			set
			{
				m_lowAlarmColor = value;
			}
		}

		/// <summary>
		/// Determines if Low Alarms are enabled for this plot.
		/// </summary>
		[Description("Determines if Low Alarms are enabled for this plot.")]
		public bool LowAlarmEnable
		{
			get
			{
				return m_lowAlarmEnable;
			}

			set
			{
				m_lowAlarmEnable = value;
			}
		}

		/// <summary>
		/// If the plot value is less than the Low Alarm Value, and Low Alarm Enabled is true, the plot will be drawn with the Low Alarm Color.
		/// </summary>
		[Description("If the plot value is less than the Low Alarm Value, and Low Alarm Enabled is true, the plot will be drawn with the Low Alarm Color.")]
		public double LowAlarmValue
		{
			get
			{
				return m_lowAlarmValue;
			}

			set
			{
				m_lowAlarmValue = value;
			}
		}

		/// <summary>
		/// The color used for this plot if the value is greater than the High Alarm Value, and High Alarm Enabled is true.
		/// </summary>
		[Description("The color used for this plot if the value is greater than the High Alarm Value, and High Alarm Enabled is true.")]
		public Color HighAlarmColor
		{
			get
			{
				return m_highAlarmColor;
			}

			set
			{
				m_highAlarmColor = value;
			}
		}

		/// <summary>
		/// Determines if High Alarms are enabled for this plot.
		/// </summary>
		[Description("Determines if High Alarms are enabled for this plot.")]
		public bool HighAlarmEnable
		{
			get
			{
				return m_highAlarmEnable;
			}

			set
			{
				m_highAlarmEnable = value;
			}
		}

		/// <summary>
		/// If the plot value is greater than the High Alarm Value, and High Alarm Enabled is true, the plot will be drawn with the High Alarm Color.
		/// </summary>
		[Description("If the plot value is greater than the High Alarm Value, and High Alarm Enabled is true, the plot will be drawn with the High Alarm Color.")]
		public double HighAlarmValue
		{
			get
			{
				return m_highAlarmValue;
			}

			set
			{
				m_highAlarmValue = value;
			}
		}

		/// <summary>
		/// Creates or updates the plotting symbol stored in this plot.
		/// </summary>
		/// <param name="backColor">The current background color.</param>
		public void SetSymbol(Color backColor)
		{
			// The image is rebuilt on the first call after construction or a symbol change, and
			// whenever the background color differs from the last one used.
			if (!m_init || backColor != m_backColor)
			{
				m_backColor = backColor;
				// For Custom the image supplied by the user is kept. For any other symbol the
				// generated image replaces whatever SymbolBitmap held, including an assigned one.
				if (m_Symbol != Symbol.Custom)
				{
					m_SymbolBitmap = CreateSymbolBitmap(m_Symbol, backColor);
				}
			}

			// Set even for Custom, so repeated calls with the same background do no work.
			m_init = true;
		}

		/// <summary>
		/// Used internally only.
		/// </summary>
		/// <param name="symbol">The symbol to draw.</param>
		/// <param name="backColor">The background color of the symbol image.</param>
		/// <returns>The symbol image.</returns>
		protected Image CreateSymbolBitmap(Symbol symbol, Color backColor)
		{
			// Square is 5x5, Dot is 7x7, and every other symbol is 8x8.
			int width = 8;
			int height = 8;
			if (symbol == Symbol.Square)
			{
				width = 5;
				height = 5;
			}

			if (symbol == Symbol.Dot)
			{
				width = 7;
				height = 7;
			}

			Bitmap b = new Bitmap(width, height);
			Graphics g = Graphics.FromImage(b);
			SolidBrush br = new SolidBrush(backColor);
			// The background fill goes first so the pixels outside the shape take the graph's
			// background color.
			g.FillRectangle(br, 0, 0, width, height);
			br.Color = m_color;
			// Symbols without a case here, such as Custom, produce a bitmap filled only with the
			// background color.
			switch (symbol)
			{
				case Symbol.Circle:
				case Symbol.Dot:
					g.FillEllipse(br, 0, 0, width, height);
					break;
				case Symbol.Diamond:
					// Points use width - 1 and height - 1 to stay inside the bitmap. For 8x8 the
					// diamond is (4,0), (7,4), (4,7), (0,4).
					Point[] dpts = new Point[] {new Point(width / 2, 0), new Point(width - 1, height / 2), new Point(width / 2, height - 1), new Point(0, height / 2)};
					g.FillPolygon(br, dpts);
					break;
				case Symbol.InvertedTriangle:
					Point[] ipts = new Point[] {new Point(0, 0), new Point(width - 1, 0), new Point(width / 2, height - 1)};
					g.FillPolygon(br, ipts);
					break;
				case Symbol.Square:
					g.FillRectangle(br, 0, 0, width, height);
					break;
				case Symbol.Triangle:
					Point[] pts = new Point[] {new Point(width / 2, 0), new Point(width - 1, height - 1), new Point(0, height - 1)};
					g.FillPolygon(br, pts);
					break;
				}

			br.Dispose();
			g.Dispose();
			// The graphics object and brush are disposed here, but the bitmap is returned and
			// belongs to the caller.
			return b;
		}
	}
}
