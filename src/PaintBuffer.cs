using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.Trend
{
	// The off-screen bitmap that the graph paints on before it is copied to the screen in one go.
	internal class PaintBuffer
	{
		private Graphics m_target;
		private Rectangle m_rect;
		private Bitmap m_bitmap;
		private Graphics m_graphics;

		public PaintBuffer(PaintEventArgs e, Rectangle rc)
		{
			Init(e.Graphics, rc);
		}

		// Starts a new bitmap of the rectangle's size for the target
		public void Init(Graphics target, Rectangle rc)
		{
			Init(target, rc, new Bitmap(Math.Max(rc.Width, 1), Math.Max(rc.Height, 1)));
		}

		// Paints on the kept bitmap again
		public void Init(PaintEventArgs e, Rectangle rc, Bitmap bitmap)
		{
			Init(e.Graphics, rc, bitmap);
		}

		private void Init(Graphics target, Rectangle rc, Bitmap bitmap)
		{
			if (m_graphics != null)
				m_graphics.Dispose();
			m_target = target;
			m_rect = rc;
			m_bitmap = bitmap;
			m_graphics = Graphics.FromImage(m_bitmap);
		}

		public Bitmap Bitmap{get{return m_bitmap;}}

		public Graphics Graphics{get{return m_graphics;}}

		// Copies the bitmap onto the target; the bitmap is kept unless dispose is true
		public void Flush(bool dispose)
		{
			m_target.DrawImage(m_bitmap, m_rect.X, m_rect.Y, m_bitmap.Width, m_bitmap.Height);
			m_graphics.Dispose();
			m_graphics = null;
			if (dispose)
			{
				m_bitmap.Dispose();
				m_bitmap = null;
			}
		}
	}
}
