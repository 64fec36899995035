using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Dratalin.Trend
{
	// This TypeConverter tells the property browser how to handle us as a
	// set of unfolding properties, not as a single wad of guck as we would
	// normally appear.

	[TypeConverter(typeof(BorderConverter))] 
	public class Border : ViComponent
	{
		/// <summary>
		/// Every setter calls NotifyControl, so the holding control repaints after any change.
		/// </summary>
		protected BorderStyle m_BorderStyle = BorderStyle.Fixed3D;
		protected Color m_BorderColor = Color.Black;
		protected Color m_BorderShadowColor = Color.LightGray;
		protected Int16 m_BorderSize = 1;
		
		public Border(){}
		public Border(BorderStyle style, Color color, Color shadowColor, Int16 size)
		{	
			m_BorderStyle=style;
			m_BorderColor=color;
			m_BorderShadowColor=shadowColor;
			m_BorderSize=size;
		}	
	
		[Description("The control's border style"),DefaultValue(BorderStyle.Fixed3D)]
		public BorderStyle Style{get{return m_BorderStyle;} set{m_BorderStyle=value;NotifyControl();}}
		[Description("The color of the control's border, if any")]
		public Color Color{get{return m_BorderColor;} set{m_BorderColor=value;NotifyControl();}}
		[Description("The color of the control's border shadow, if border style is 3D")]
		public Color ShadowColor{get{return m_BorderShadowColor;} set{m_BorderShadowColor=value;NotifyControl();}}
		[Description("The control's border width"), DefaultValue((Int16)1)]
		public Int16 Size{get{return m_BorderSize;} set{m_BorderSize=value;NotifyControl();}}
		
		//A simple utility for drawing the selected rectangle and cutting it down by the border width too
		internal virtual void Draw(Graphics g, ref Rectangle rc)
		{
			if (m_BorderStyle != BorderStyle.None)
			{
				Rectangle r = rc;
				SolidBrush br = new SolidBrush(m_BorderColor);
				// Top and left edges use the main colour. Bottom and right edges use the shadow
				// colour only for Fixed3D.
				g.FillRectangle(br, r.Left, r.Top, r.Width, m_BorderSize); //top
				g.FillRectangle(br, r.Left, r.Top, m_BorderSize, r.Height); //left
				if (m_BorderStyle == BorderStyle.Fixed3D)
					br.Color = m_BorderShadowColor;
				g.FillRectangle(br, r.Left, r.Bottom-m_BorderSize, r.Width, m_BorderSize); //bottom
				// The right edge starts below the top strip, so the two strips do not overlap.
				g.FillRectangle(br, r.Right-m_BorderSize, r.Top+m_BorderSize, m_BorderSize, r.Height-m_BorderSize); //right
				// rc shrinks by Size on every side, so the caller draws inside the border. With
				// style None, rc is left unchanged.
				rc.Inflate(-m_BorderSize, -m_BorderSize);
				br.Dispose();
			}
		}

	}
	
}
