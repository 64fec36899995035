using System;
using System.ComponentModel;
using System.Drawing;

namespace Dratalin.Trend
{
	/// <summary>
	/// The graph's title, drawn centred at the top of the control.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Title : ViComponent
	{
		protected bool m_visible = true;
		protected string m_text = "";
		protected Font m_font;
		protected Color m_color;

		/// <summary>
		/// Creates a title with the designated Visible, Text, Font and Color.
		/// </summary>
		public Title(bool visible, string text, Font font, Color color)
		{
			m_visible = visible;
			m_text = text;
			m_font = font;
			m_color = color;
		}

		/// <summary>
		/// Determines whether the title is visible or hidden.
		/// </summary>
		[Description("Determines whether the title is visible or hidden")]
		public bool Visible{get{return m_visible;} set{m_visible=value;NotifyControl();}}

		/// <summary>
		/// The text of the title.
		/// </summary>
		[Description("The text of the title")]
		public string Text{get{return m_text;} set{m_text=value;NotifyControl();}}

		// Draws the title at the top of the rectangle and takes the height it used off the rectangle
		internal void Draw(Graphics g, ref Rectangle rc)
		{
			if (!m_visible || m_text == null || m_text == "")
				return;

			SizeF size = g.MeasureString(m_text, m_font);
			SolidBrush brush = new SolidBrush(m_color);
			g.DrawString(m_text, m_font, brush, rc.X + (rc.Width - size.Width) / 2, rc.Y);
			brush.Dispose();
			int height = (int)Math.Ceiling(size.Height);
			rc.Y += height;
			rc.Height -= height;
		}
	}
}
