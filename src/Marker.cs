using System;
using System.ComponentModel;
using System.Drawing;

namespace Dratalin.Trend
{
	/// <summary>
	/// A vertical line across the plot area that the user drags by its handle under the plot.
	/// </summary>
	[TypeConverter(typeof(MarkerTypeConverter))]
	public class Marker : ViComponent
	{
		protected Color m_color = Color.Black;
		protected bool m_visible;

		// The marker's X position in pixels; -1 until the graph places it
		internal int XPosition = -1;
		// The handle under the plot area that the user drags
		internal Rectangle Rect = Rectangle.Empty;
		internal bool Drag;
		internal bool FirstMove;

		/// <summary>
		/// Raised when the marker moves, with the x value and each plot's y value at its position.
		/// </summary>
		public event EventHandler MarkerChanged;

		/// <summary>
		/// Creates a marker with the designated Color and Visible.
		/// </summary>
		public Marker(Color color, bool visible)
		{
			m_color = color;
			m_visible = visible;
		}

		/// <summary>
		/// The color of the marker.
		/// </summary>
		[Description("The color of the marker")]
		public Color Color{get{return m_color;} set{m_color=value;NotifyControl();}}

		/// <summary>
		/// Determines whether the marker is visible or hidden.
		/// </summary>
		[Description("Determines whether the marker is visible or hidden")]
		public bool Visible{get{return m_visible;} set{m_visible=value;NotifyControl();}}

		internal void RaiseMarkerChanged(object[] values)
		{
			if (MarkerChanged != null)
			{
				MarkerChanged(this, new CursorEventArgs(values));
			}
		}
	}
}
