/*
 * Declares the native Win32 calls for copying a window's pixels into memory. GetDC yields a
 * window's device context, which must go back through ReleaseDC. CreateCompatibleDC yields a
 * memory context, which is freed with DeleteDC. An object selected into it with SelectObject can
 * receive BitBlt copies.
 */
using System;
using System.Runtime.InteropServices;

namespace Dratalin.Trend
{
	// The Win32 entry points that BitmapFile uses to copy the control's image.
	internal class Windows
	{
		internal const int SRCCOPY = 0x00CC0020; /* dest = source */

		[DllImport("user32.dll", EntryPoint="GetCapture")]
		internal static extern IntPtr GetCapture();

		[DllImport("user32.dll", EntryPoint="GetDC")]
		internal static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="ReleaseDC")]
		internal static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll", EntryPoint="CreateCompatibleDC")]
		internal static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		/// <summary>
		/// The bitmap info is passed as raw bytes, and the pixel address is written through
		/// ppvBits; release the returned handle with DeleteObject.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint="CreateDIBSection")]
		internal static extern unsafe IntPtr CreateDIBSection(IntPtr hDC, byte* pbmi, uint iUsage, byte** ppvBits, IntPtr hSection, uint dwOffset);

		[DllImport("gdi32.dll", EntryPoint="SelectObject")]
		internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll", EntryPoint="BitBlt")]
		internal static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

		[DllImport("gdi32.dll", EntryPoint="DeleteObject")]
		internal static extern IntPtr DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll", EntryPoint="DeleteDC")]
		internal static extern bool DeleteDC(IntPtr hDC);

		/// <summary>
		/// Copies count bytes and tolerates overlapping ranges.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="RtlMoveMemory")]
		internal static extern unsafe void CopyMemory(byte* dest, byte* src, int count);
	}
}
