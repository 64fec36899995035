/*
 * Fills a rectangle with a two-color linear gradient through the Win32 GradientFill call in
 * Msimg32.dll instead of a GDI+ brush. Each wrapper turns the rectangle's top-left and
 * bottom-right corners, with the start and end colors, into two TRIVERTEX values. One
 * GRADIENT_RECT joins them, and the Graphics object's device context goes to the native call. A
 * flag picks a horizontal or vertical blend, and any managed exception comes back as false.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Dratalin.Trend
{
	// These are mostly optimization routines
	// Be sure to clean up GDI handles
	internal class GraphicsHelper
	{
		// GradienFill structs
		[StructLayout(LayoutKind.Sequential, Pack=4)]
		public struct TRIVERTEX
		{
			public TRIVERTEX(int x, int y, Color color) : this(x, y, (ushort)color.R, (ushort)color.G, (ushort)color.B, (ushort)color.A)
			{}

			public TRIVERTEX(int x, int y, ushort red, ushort green, ushort blue, ushort alpha)
			{
				this.x = x;
				this.y = y;
				// GDI takes 16-bit channels with the color in the high byte, so 255 becomes 0xFF00
				// and 128 becomes 0x8000.
				this.Red = (ushort)(red << 8);
				this.Green = (ushort)(green << 8);
				this.Blue = (ushort)(blue << 8);
				this.Alpha = (ushort)(alpha << 8);
			}
			public int x;
			public int y;
			public ushort Red;
			public ushort Green;
			public ushort Blue;
			public ushort Alpha;
		}
		[StructLayout(LayoutKind.Sequential, Pack=4)]
		public struct GRADIENT_RECT
		{
			public GRADIENT_RECT(uint ul, uint lr)
			{
				UpperLeft=ul;
				LowerRight=lr;
			}
			public uint UpperLeft;
			public uint LowerRight;
		}

		private const uint GRADIENT_FILL_RECT_H   = 0x00000000;
		private const uint GRADIENT_FILL_RECT_V   = 0x00000001;
		private const int GRADIENT_FILL_TRIANGLE  = 0x00000002;
		private const int GRADIENT_FILL_OP_FLAG   = 0x000000ff;
		private const int SRCCOPY = 0x00CC0020; /* dest = source                   */

		[DllImport("Msimg32.dll", EntryPoint="GradientFill")]
		internal static extern bool GradientFill(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);

		/// <summary>
		/// Binds the same export with the same signature as GradientFill, so GradientFillRect32
		/// behaves like GradientFillRect.
		/// </summary>
		[DllImport("Msimg32.dll", EntryPoint="GradientFill")]
		internal static extern bool GradientFill32(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);

		public static bool GradientFillRect(Graphics Graphics, Rectangle Rectangle, Color StartColor, Color EndColor, bool Vertical)
		{
			TRIVERTEX[] vert = new TRIVERTEX[2];
			vert[0] = new TRIVERTEX(Rectangle.X, Rectangle.Y, StartColor);
			vert[1] = new TRIVERTEX(Rectangle.Right, Rectangle.Bottom, EndColor);
			// Indices 0 and 1 into vert name the upper-left and lower-right corners of the single
			// rectangle.
			GRADIENT_RECT[] gRect = new GRADIENT_RECT[]{new GRADIENT_RECT(0,1)};
		
			bool ret;
			try
			{
				// GetHdc blocks GDI+ drawing on this Graphics until ReleaseHdc.
				IntPtr hdc = Graphics.GetHdc();
				// True blends top to bottom; false blends left to right.
				ret = GradientFill(hdc, vert, (uint)vert.Length, gRect, (uint)gRect.Length, Vertical?GRADIENT_FILL_RECT_V:GRADIENT_FILL_RECT_H);
				Graphics.ReleaseHdc(hdc);
			}
			catch 
			{
				// Failures such as a missing Msimg32.dll come back as false here, not as an
				// exception.
				return false;
			}
			return ret;
		}

		public static bool GradientFillRect32(Graphics Graphics, Rectangle Rectangle, Color StartColor, Color EndColor, bool Vertical)
		{
			TRIVERTEX[] vert = new TRIVERTEX[2];
			vert[0] = new TRIVERTEX(Rectangle.X, Rectangle.Y, StartColor);
			vert[1] = new TRIVERTEX(Rectangle.Right, Rectangle.Bottom, EndColor);
			GRADIENT_RECT[] gRect = new GRADIENT_RECT[]{new GRADIENT_RECT(0,1)};
		
			bool ret;
			try
			{
				IntPtr hdc = Graphics.GetHdc();
				ret = GradientFill32(hdc, vert, (uint)vert.Length, gRect, (uint)gRect.Length, Vertical?GRADIENT_FILL_RECT_V:GRADIENT_FILL_RECT_H);
				Graphics.ReleaseHdc(hdc);
			}
			catch 
			{
				return false;
			}
			return ret;
		}

	}
}
