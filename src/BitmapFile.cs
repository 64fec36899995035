using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace Dratalin.Trend 
{
	/// <summary>
	/// Writes an uncompressed BMP: a 14-byte file header, a 40-byte info header, then pixel rows
	/// stored bottom-up, each padded to a multiple of 4 bytes.
	/// </summary>
	internal class BitmapFile
	{
		protected class BITMAPFILEHEADER
		{
			/// <summary>
			/// Written little-endian, this gives the bytes 'B','M' that open every BMP file.
			/// </summary>
			protected const ushort fBitmapFileDesignator = 0x4d42;
			/// <summary>
			/// The 14-byte file header plus the 40-byte info header puts pixel data at byte 54.
			/// </summary>
			protected const uint fBitmapFileOffsetToData = 54;

			/// <summary>
			/// sizeOfImageData and padding are never written by Store; they only size the buffer
			/// and pad each row.
			/// </summary>
			public uint sizeOfImageData;
			public uint padding;
			public ushort bfType = fBitmapFileDesignator;
			public uint bfSize;
			public short bfReserved1 = 0;
			public short bfReserved2 = 0;
			public uint bfOffBits = fBitmapFileOffsetToData;

			public BITMAPFILEHEADER(BITMAPINFOHEADER infoHdr)
			{
				// Bits per pixel divided by 8, so only whole-byte depths such as 16 and 24 give a
				// correct row size.
				uint numBytesPerPixel = (uint)(infoHdr.biBitCount >> 3);
				// Pads each row up to a multiple of 4 bytes. For example, width 5 at 24 bpp is 15
				// bytes, so padding is 1 and a row is 16 bytes.
				padding  = (4 - ((uint)infoHdr.biWidth * numBytesPerPixel) % 4) % 4;
				uint bytesPerScanLine = numBytesPerPixel * (uint)infoHdr.biWidth + padding;
				// For example, 10 rows of 16 bytes gives 160 bytes of image data and a bfSize of
				// 214.
				sizeOfImageData = ((uint)infoHdr.biHeight * bytesPerScanLine);
				bfSize = bfOffBits + sizeOfImageData;
			}

			// Access Function
			public void Store(BinaryWriter bw)
			{
				// Writes 14 bytes, with fields in the order and widths of the BMP file header.
				bw.Write((ushort)(bfType));
				bw.Write((uint)bfSize);
				bw.Write((short)bfReserved1);
				bw.Write((short)bfReserved2);
				bw.Write((uint)bfOffBits);
			}
		}

		protected class BITMAPINFOHEADER 
		{
			private const uint kBitmapInfoHeaderSize = 40;
			public uint biSize = kBitmapInfoHeaderSize;
			public int biWidth;
			public int biHeight;
			public short biPlanes = 1;
			public short biBitCount;
			public uint biCompression = 0;
			public uint biSizeImage = 0;
			public int biXPelsPerMeter = 0;
			public int biYPelsPerMeter = 0;
			public uint biClrUsed = 0;
			public uint biClrImportant = 0;

			public BITMAPINFOHEADER(short bpp, int w, int h)
			{
				biWidth = w;
				biHeight = h;
				biBitCount = bpp;
			}

			// Access Function
			public void Store(BinaryWriter bw, bool bFromDIB)
			{
				bw.Write((uint)biSize);
				bw.Write((int)biWidth);
				bw.Write((int)biHeight);
				bw.Write((short)biPlanes);
				bw.Write((short)biBitCount);
				// A 16-bit DIB section is described as bitfields (compression 3), with three
				// colour masks after the header.
				if (bFromDIB && biBitCount == 16)
					bw.Write((uint)3);
				else
					bw.Write((uint)biCompression);
				bw.Write((uint)biSizeImage);
				bw.Write((int)biXPelsPerMeter);
				bw.Write((int)biYPelsPerMeter);
				bw.Write((uint)biClrUsed);
				bw.Write((uint)biClrImportant);

				// Each mask selects 5 bits: red in bits 10-14, green in 5-9 and blue in 0-4. This
				// matches the 16 bpp packing in SaveToFile.
				if (bFromDIB && biBitCount == 16) 
				{
					bw.Write((uint)0x7C00); // 2^10 - 1 = red
					bw.Write((uint)0x03E0); // 2^5 - 1 = green
					bw.Write((uint)0x001F); // 2^0 - 1 = blue
				}
			}
		}

		//Copy the rendered image 
		protected static unsafe bool CopyImageSource(IntPtr hwnd, byte[] bytes, BITMAPFILEHEADER fileHdr, BITMAPINFOHEADER infoHdr)
		{
			IntPtr dcScreen = Windows.GetDC(hwnd);
			IntPtr dcMem = Windows.CreateCompatibleDC(dcScreen);

			// 52 bytes holds the 40-byte header plus the three 4-byte masks written for 16 bpp.
			byte[] infoHeaderBytes = new byte[52];
			MemoryStream ms = new MemoryStream(infoHeaderBytes);
			BinaryWriter bw = new BinaryWriter(ms);
			infoHdr.Store(bw, true);			// Write the header to the stream

			try
			{
				fixed (byte* picBufPtr = &infoHeaderBytes[0], srcBufPtr = &bytes[fileHdr.bfOffBits])
				{
					byte* dibBits; //just for the renderer to fill out before setting pDibBits
					IntPtr hDib = Windows.CreateDIBSection(dcScreen, picBufPtr, 0, &dibBits, IntPtr.Zero, 0);
					IntPtr hOldBmp = Windows.SelectObject(dcMem, hDib);
					// Copies the screen into the DIB selected in the memory DC, so dibBits then
					// holds the pixels to copy after bfOffBits.
					Windows.BitBlt(dcMem, 0,0, infoHdr.biWidth, infoHdr.biHeight, dcScreen, 0,0, Windows.SRCCOPY);
					Windows.CopyMemory(srcBufPtr, dibBits, (int)fileHdr.sizeOfImageData);
					// The old bitmap is selected back in first, so the DIB is not selected in any
					// DC when it is deleted.
					Windows.SelectObject(dcMem, hOldBmp);
					Windows.DeleteObject(hDib);
				}
			}
			finally
			{
				bw.Close();
				ms.Close();
			}
			// Clean up
			Windows.DeleteDC(dcMem);
			Windows.ReleaseDC(hwnd, dcScreen);

			return true;
		}

		// Try to save the current contents to a file.
		public static bool SaveToFile(Control cont, string fileName, short bpp, int width, int height)
		{
			//Copy the rendered image (which is on-screen)

			//Without this, a couple of the last two re-drawing parms below are not supported
			bool curState = cont.Capture;
			// Taking capture briefly lets GetCapture return this control's window handle; the
			// previous capture state is then restored.
			cont.Capture = true;
			IntPtr hwnd = Windows.GetCapture();
			cont.Capture = curState;

			Bitmap bmp = new Bitmap(width, height);
			Graphics gr = Graphics.FromImage(bmp);

			IntPtr hwndDC = Windows.GetDC(hwnd);
			IntPtr hDC = gr.GetHdc();
			Windows.BitBlt(hDC, 0,0, width, height, hwndDC, 0,0, Windows.SRCCOPY);
			gr.ReleaseHdc(hDC);
			gr.Dispose();
			Windows.ReleaseDC(hwnd, hwndDC);

			// The image overload writes the headers and the padded rows
			SaveToFile(bmp, fileName, bpp);
			bmp.Dispose();

			return true;
		}

		public static bool SaveToFile(System.Drawing.Image image, string fileName, short bpp)
		{
			BinaryWriter bw = null;
			MemoryStream ms = null;
			FileStream fOut = null;

			try
			{
				// Prepare the headers
				BITMAPINFOHEADER infoHdr = new BITMAPINFOHEADER(bpp, image.Width, image.Height);
				BITMAPFILEHEADER fileHdr = new BITMAPFILEHEADER(infoHdr);

				// If you want to access another application buffer out of process,
				// you cannot use a normal pointer. Instead, you must use a
				// temporary array of bytes and use the Read and Write methods
				// of the BinaryReader and BinaryWriter classes.
				byte[] fileBytes = new byte[fileHdr.bfSize];
				ms = new MemoryStream(fileBytes);
				bw = new BinaryWriter(ms);


				// Write the headers to the stream
				fileHdr.Store(bw);
				// Passing false writes compression 0 and no masks, even at 16 bpp.
				infoHdr.Store(bw, false);
  
				//Copy the rendered image
				//we'll have to get pixel colors one at a time
				Bitmap bmp = (Bitmap) image;
				// With a positive height, BMP rows run bottom-up, so the last image row is written
				// first.
				for (int y = (image.Height-1); y >= 0; y--)
				{
					for (int x=0; x<image.Width; x++)
					{

						int clrARGB = bmp.GetPixel(x, y).ToArgb();
						uint clrR = (byte)((clrARGB & 0xff0000) >> 0x10);
						uint clrG = (byte)((clrARGB & 0xff00) >> 8);
						uint clrB = (byte)(clrARGB & 0xff);
						if (bpp == 16)
						{
							// At 16 bpp only the top 5 bits of each channel are kept. For example,
							// (255,128,0) becomes 31<<10 | 16<<5 | 0 = 0x7E00.
							clrR >>= 3;
							clrG >>= 3;
							clrB >>= 3;
							ushort w = (ushort)((clrR << 10) | (clrG << 5) | clrB);
							bw.Write(w);
						}
						else
						{
							// 24-bit pixels are stored in blue, green, red order.
							bw.Write((byte)clrB);
							bw.Write((byte)clrG);
							bw.Write((byte)clrR);
						}
					}
					bw.Write(new byte[fileHdr.padding]);
				}

				// The file is created only after the whole buffer is built, so an exception while
				// copying pixels leaves no file behind.
				fOut = File.Create(fileName);
				fOut.Write(fileBytes, 0, (int)fileHdr.bfSize);
			}
			finally
			{
				if (fOut != null)
					fOut.Close();
				if (bw != null)
					bw.Close();
				if (ms != null)
					ms.Close();
			}

			return true;
		}

	}
}
