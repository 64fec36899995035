using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.Trend.Tests
{
	// A graph as a program hosts it, painted and clicked through the calls that WinForms makes
	internal class TestGraph : TrendGraph
	{
		/// <summary>
		/// A fixed 400 by 300 so pixel positions in the tests repeat.
		/// </summary>
		public TestGraph()
		{
			Width = 400;
			Height = 300;
		}

		/// <summary>
		/// exposes contextMenu1 so tests can reach the zoom menu's items
		/// </summary>
		public ContextMenu ZoomMenu{get{return contextMenu1;}}

		// Adds the points x = 0..10 of each series y = f(x)
		public void Feed(params Func<double, double>[] series)
		{
			// 11 points, x = 0..10 inclusive; each AddPoint carries one point of every series at
			// the same x.
			for (int x = 0; x <= 10; x++)
			{
				double[] xs = new double[series.Length];
				double[] ys = new double[series.Length];
				for (int i = 0; i < series.Length; i++)
				{
					xs[i] = x;
					ys[i] = series[i](x);
				}
				AddPoint(xs, ys);
			}
		}

		public Bitmap Render()
		{
			Bitmap bitmap = new Bitmap(Width, Height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				// OnPaint is called straight into a bitmap, so painting needs no window.
				OnPaint(new PaintEventArgs(g, ClientRectangle));
			}
			return bitmap;
		}

		public void Press(int x, int y){OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));}
		public void Drag(int x, int y){OnMouseMove(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));}
		public void Release(int x, int y){OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));}

		public void DragAcross(int x1, int y1, int x2, int y2)
		{
			Press(x1, y1);
			// a single move halfway, between press and release
			Drag((x1 + x2) / 2, (y1 + y2) / 2);
			Release(x2, y2);
		}

		// The plot area's x pixel of a value on the X axis
		public int XPixel(double x)
		{
			// A linear map truncated toward zero: X 0..10 over a plot 300 wide from 50 puts 7 at
			// 50 + 210 = 260.
			return PlotRectangle.X + (int)(PlotRectangle.Width * (x - XAxis.MinValue) / (XAxis.MaxValue - XAxis.MinValue));
		}

		public static int Count(Bitmap bitmap, Rectangle rc, Color color)
		{
			int n = 0;
			// clipped to the bitmap, so a rectangle reaching outside counts only what lies inside
			rc.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			for (int y = rc.Top; y < rc.Bottom; y++)
				for (int x = rc.Left; x < rc.Right; x++)
					if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
						n++;
			return n;
		}

		// The first and last rows (Y) or columns (X) of the rectangle that hold the color
		public static Point Span(Bitmap bitmap, Rectangle rc, Color color, bool rows)
		{
			// Finding nothing leaves (int.MaxValue, int.MinValue). Unlike Count, Span doesn't
			// clip, so rc must lie inside the bitmap.
			Point span = new Point(int.MaxValue, int.MinValue);
			for (int y = rc.Top; y < rc.Bottom; y++)
				for (int x = rc.Left; x < rc.Right; x++)
					if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
					{
						int at = rows ? y : x;
						span = new Point(Math.Min(span.X, at), Math.Max(span.Y, at));
					}
			return span;
		}

		public static Rectangle Inside(Rectangle rc)
		{
			// a pixel in from each side, leaving out the plot's frame
			rc.Inflate(-1, -1);
			return rc;
		}
	}
}
