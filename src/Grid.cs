using System;
using System.ComponentModel;
using System.Drawing;

namespace Dratalin.Trend
{
	/// <summary>
	/// The lines drawn across the plot area at the axes' ticks.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Grid : ViComponent
	{
		protected Color m_color = Color.Gray;
		protected int m_lineThickness = 1;
		protected bool m_horizontalVisible = false;
		protected bool m_verticalVisible = false;

		public Grid(){}

		/// <summary>
		/// The color of the grid lines.
		/// </summary>
		[Description("The color of the grid lines")]
		public Color Color{get{return m_color;} set{m_color=value;NotifyControl();}}

		/// <summary>
		/// The width of the grid lines, in pixels.
		/// </summary>
		[Description("The width of the grid lines, in pixels"), DefaultValue(1)]
		public int LineThickness{get{return m_lineThickness;} set{m_lineThickness=value;NotifyControl();}}

		/// <summary>
		/// Determines whether the lines at the Y axes' ticks are drawn.
		/// </summary>
		[Description("Determines whether the lines at the Y axes' ticks are drawn"), DefaultValue(false)]
		public bool HorizontalVisible{get{return m_horizontalVisible;} set{m_horizontalVisible=value;NotifyControl();}}

		/// <summary>
		/// Determines whether the lines at the X axis' ticks are drawn.
		/// </summary>
		[Description("Determines whether the lines at the X axis' ticks are drawn"), DefaultValue(false)]
		public bool VerticalVisible{get{return m_verticalVisible;} set{m_verticalVisible=value;NotifyControl();}}
	}
}
