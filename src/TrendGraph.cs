/*
 * Implements a Windows Forms trend chart that keeps its data series in circular buffers. It draws
 * them as lines, symbols or alarm-coloured segments against an X axis and a left and a right Y
 * axis. Callers add samples with AddPoint, or replace whole arrays through XValues, XDateValues
 * and YValues, and then call Operate. Operate autoscales or scrolls the axes and invalidates the
 * plot area. OnPaint lays out border, title, legend and axes and draws everything, or redraws only
 * the plots when just the plot rectangle is invalid. Mouse handlers draw a rubber-band zoom
 * rectangle and draggable markers straight onto the window DC, and each zoom saves the previous
 * axis ranges on a stack that the context menu pops.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Dratalin.Trend
{
	/// <summary>
	/// Summary description for TrendGraph.
	/// </summary>
	[ToolboxItem(true),
	System.Drawing.ToolboxBitmap(typeof(Dratalin.Trend.TrendGraph)),
	Editor(typeof(Dratalin.Trend.GraphEditor), typeof(System.ComponentModel.ComponentEditor))]
	public class TrendGraph : System.Windows.Forms.Control
	{
		#region Win32 APi functions
		/// <summary>
		/// GetCapture returns the window holding mouse capture; code here sets Capture = true
		/// first, so it yields this control's own window handle for GetDC.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetCapture")]
		internal extern static IntPtr GetCapture();

		[DllImport("user32.dll", EntryPoint="GetDC")]
		internal static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="ReleaseDC")]
		internal static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// CreatePen and the other GDI imports draw outside OnPaint, straight onto the window DC,
		/// so rubber bands and dragged markers appear without a full repaint.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint="CreatePen")]
		internal static extern IntPtr CreatePen(PenStyle fnPenStyle, int nWidth, int crColor);

		[DllImport("gdi32.dll", EntryPoint="CreateSolidBrush")]
		internal static extern 
			IntPtr CreateSolidBrush(int crColor);

		[DllImport("gdi32.dll", EntryPoint="SetROP2")]
		internal static extern IntPtr SetROP2(IntPtr hDC, ROP rop);

		[DllImport("gdi32.dll", EntryPoint="Polyline")]
		internal static extern bool Polyline(IntPtr hdc, 
			int[] Points, 
			int cPoints);

		[DllImport("gdi32.dll", EntryPoint="MoveToEx")]
		internal static extern bool MoveToEx(IntPtr hdc, int X, int Y, IntPtr lpPoint); 

		[DllImport("gdi32.dll", EntryPoint="LineTo")]
		internal static extern bool LineTo(IntPtr hdc, int X, int Y);


		[DllImport("gdi32.dll", EntryPoint="Ellipse")]
		internal static extern bool Ellipse(IntPtr hdc, 
			int nLeftRect,   // x-coord of upper-left corner of rectangle
			int nTopRect,    // y-coord of upper-left corner of rectangle
			int nRightRect,  // x-coord of lower-right corner of rectangle
			int nBottomRect  // y-coord of lower-right corner of rectangle
			); 

		[DllImport("gdi32.dll", EntryPoint="SelectObject")]
		internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll", EntryPoint="DeleteObject")]
		internal static extern IntPtr DeleteObject(IntPtr hObject);

		/// <summary>
		/// Values match the GDI pen style constants passed to CreatePen: solid for markers, dashed
		/// for the zoom rectangle.
		/// </summary>
		internal enum PenStyle
		{
			PS_SOLID = 0,
			PS_DASH = 1,
			PS_NULL = 5
		};

		/// <summary>
		/// Raster operation codes for SetROP2. The mouse code uses only R2_NOTXORPEN: the pixel
		/// becomes NOT(dest XOR pen), so drawing the same shape twice with the same pen restores
		/// the original pixels. That is how the zoom rectangle and dragged markers are erased.
		/// </summary>
		internal enum ROP
		{
			R2_BLACK = 1,   /*  0       */
			R2_NOTMERGEPEN = 2, /* DPon     */
			R2_MASKNOTPEN = 3,  /* DPna     */
			R2_NOTCOPYPEN = 4,  /* PN       */
			R2_MASKPENNOT = 5,  /* PDna     */
			R2_NOT = 6,         /* Dn       */
			R2_XORPEN = 7,      /* DPx      */
			R2_NOTMASKPEN = 8,  /* DPan     */
			R2_MASKPEN = 9,     /* DPa      */
			R2_NOTXORPEN = 10,  /* DPxn     */
			R2_NOP = 11,        /* D        */
			R2_MERGENOTPEN = 12,/* DPno     */
			R2_COPYPEN = 13,    /* P        */
			R2_MERGEPENNOT = 14,/* PDno     */
			R2_MERGEPEN = 15,   /* DPo      */
			R2_WHITE = 16,      /*  1       */
			R2_LAST = 16
		};
		#endregion

		#region fields
		/// <summary>
		/// Number of plot slots created by the constructor, row count of the default data arrays,
		/// and the size of the default colour table.
		/// </summary>
		internal const int MaxPlots = 12;
		/// <summary>
		/// Last finite pixels-per-unit factor for the left [0] and right [1] Y axis, reused by
		/// DrawPlots when an axis has zero range and the new factor would be infinite.
		/// </summary>
		private double[] m_yScaleFactor = new double[2];
		/// <summary>
		/// Last finite pixels-per-unit factor for the X axis, kept for the same zero-range
		/// fallback.
		/// </summary>
		private double m_xScaleFactor;
		protected XAxis m_xAxis = new Dratalin.Trend.XAxis();
		protected YAxis m_yLeftAxis = new Dratalin.Trend.YAxis(Dratalin.Trend.AxisPlacement.Left);
		protected YAxis m_yRightAxis = new Dratalin.Trend.YAxis(Dratalin.Trend.AxisPlacement.Right);
		/// <summary>
		/// Area inside the axes where series are drawn. OnPaint recomputes it on each full paint,
		/// and mouse, marker and cursor code read it, so they depend on a paint having happened
		/// first.
		/// </summary>
		protected Rectangle m_plotRectangle = Rectangle.Empty;
		protected Rectangle m_xAxisRectangle = Rectangle.Empty;
		protected Rectangle m_yLeftAxisRectangle = Rectangle.Empty;
		protected Rectangle m_yRightAxisRectangle = Rectangle.Empty;
		protected Rectangle m_titleRectangle = Rectangle.Empty;
		protected Rectangle m_legendRectangle = Rectangle.Empty;
		
		/// <summary>
		/// Gradient.None fills with BackColor; any other value blends BackColor into
		/// m_BackgroundGradientColor.
		/// </summary>
		protected Gradient m_BackgroundGradient;
		protected Color m_BackgroundGradientColor = Color.White;

		protected Gradient m_plotBackgroundGradient;
		protected Color m_plotBackground = Color.Linen;
		protected Color m_plotBackgroundGradientColor = Color.White;

		/// <summary>
		/// Auto-scale flags are read each paint and on each Operate; zooming turns all three off
		/// and restores them when the zoom stack empties.
		/// </summary>
		protected bool m_xAutoScale = false;
		protected bool m_yLeftAutoScale = true;
		protected bool m_yRightAutoScale = true;
		/// <summary>
		/// When true and not zoomed, Operate moves the X axis so its maximum tracks the newest
		/// sample while keeping its width.
		/// </summary>
		protected bool m_xAxisAutoScroll = true;

		protected bool m_scrollVisible = true;

		protected int m_plotCount;
		protected Grid m_majorGrid = new Grid();
		protected Grid m_minorGrid = new Grid();
		protected Border m_Border = new Border(BorderStyle.Fixed3D, Color.Black, Color.LightGray, 1);
		protected Title m_Title = new Title(true, "", new Font("Arial", 8), Color.Black);
		protected Legend m_Legend = new Dratalin.Trend.Legend(false, 
			new Font("Arial", 8), Color.Black, Color.Empty, LegendPlacement.Bottom);
		/// <summary>
		/// Set while autoscaling changes axis limits, so SubComponentChanged skips the Refresh that
		/// axis changes would otherwise trigger.
		/// </summary>
		protected bool m_bScaling;
		protected string[] m_SeriesLabels;
		protected bool[] m_SeriesLabelsVisible;
		protected Color[] m_SeriesColors;
		/// <summary>
		/// Default colour for each of the MaxPlots plot slots, by slot index.
		/// </summary>
		protected Color[] c_DefaultColors = new Color[MaxPlots]{
															 Color.Red,
															 Color.RoyalBlue,
															 Color.Purple,
															 Color.Turquoise,
															 Color.Magenta,
															 Color.Aqua,
															 Color.CadetBlue,
															 Color.LightSlateGray,
															 Color.Orange,
															 Color.Black,
															 Color.DarkKhaki,
															 Color.Green};
															 
		/// <summary>
		/// While true OnPaint returns immediately. The zoom code sets it to batch several axis
		/// changes into one repaint through ResumeLayout.
		/// </summary>
		protected bool m_bLayoutSuspended;

		/// <summary>
		/// Count of valid samples in the ring, capped at m_bufferSize.
		/// </summary>
		protected int m_numberOfPoints = 0;
		protected int m_bufferSize = 1000;
		/// <summary>
		/// Next column AddPoint will write. When the ring is full it is also the column of the
		/// oldest sample.
		/// </summary>
		protected int m_endOfBuffer = 0;
		/// <summary>
		/// Series row by sample column. Each plot has its own X row, but drawing reuses the last
		/// row when there are fewer X rows than plots.
		/// </summary>
		protected double[,] m_xVals = new double[MaxPlots, 1000];
		protected double[,] m_yValues = new double[MaxPlots, 1000];
		/// <summary>
		/// Original DateTime values when data came from XDateValues; m_xVals then holds their Ticks
		/// as doubles.
		/// </summary>
		protected DateTime[,] m_xDateVals = null;
		protected Plot[] m_Plots;

		/// <summary>
		/// Guards OnPaint against re-entry and lets Operate suppress paints while it rescales the
		/// axes.
		/// </summary>
		protected bool m_bRefreshing = false;

		protected Bitmap m_bitmap = null;
		protected Image m_backgroundImage = null;
		protected Image m_plotBackgroundImage = null;

		protected bool m_bInZoom = false;
		protected bool m_bAllowZoom = true;
		/// <summary>
		/// GDI pen, previously selected pen, DC and window handle held from mouse down to mouse up
		/// during a zoom drag or marker drag. OnMouseUp restores the old pen, deletes the created
		/// one and releases the DC.
		/// </summary>
		protected IntPtr m_hPen = IntPtr.Zero;
		protected IntPtr m_hOldPen = IntPtr.Zero;
		protected IntPtr m_hDC = IntPtr.Zero;
		protected IntPtr m_hWnd = IntPtr.Zero;
		/// <summary>
		/// Rubber-band rectangle in client pixels. Width and height may be negative while dragging
		/// and are normalised on mouse up.
		/// </summary>
		protected Rectangle m_rcDraw = Rectangle.Empty;
		/// <summary>
		/// True until the first mouse move of a zoom drag, so there is no earlier rectangle to
		/// erase.
		/// </summary>
		protected bool m_bFirstZoom = true;
		/// <summary>
		/// Stack of six-value arrays holding X min/max, left Y min/max and right Y min/max before
		/// each zoom-in. It is null whenever the graph is not zoomed, which also enables
		/// auto-scroll and the context menu.
		/// </summary>
		protected Stack m_ZoomStack = null;
		/// <summary>
		/// Auto-scale settings captured at the first zoom-in and restored when zooming fully back
		/// out.
		/// </summary>
		protected bool m_xAutoScaled = false;
		protected bool m_yLeftAutoScaled = false;
		protected bool m_yRightAutoScaled = false;
		protected System.Windows.Forms.ContextMenu contextMenu1;
		protected System.Windows.Forms.MenuItem miZoomOut;
		protected System.Windows.Forms.MenuItem miZoomNormal;

		/// <summary>
		/// Two vertical markers whose handles sit under the plot area; their positions drive cursor
		/// value events.
		/// </summary>
		protected Marker[] m_Markers = new Marker[2];
		
		/// <summary>
		/// Slot 0 holds the X value under the cursor (double or DateTime); slot i + 1 holds the Y
		/// value of plot i.
		/// </summary>
		protected object[] m_CursorValues = new object[MaxPlots + 1];

		/// <summary>
		/// Number of plot slots actually in use. The Plots setter changes it, and legend and data
		/// code clamp to it.
		/// </summary>
		protected int m_maxPlots = MaxPlots;

		/// <summary>
		/// False during a paint that redraws only the plot area onto the existing bitmap.
		/// </summary>
		protected bool m_repaint = true;

		internal PaintBuffer m_paintBuffer = null;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion
		
		/// <summary>
		/// Creates twelve visible line plots with default colours and labels, hides the right Y
		/// axis, and gives each sub-object a reference back to this control.
		/// </summary>
		public TrendGraph()
		{
			// Runs first because the zoom menu items it creates are read by the ZoomNormalMenu and
			// ZoomOutMenu properties.
			InitializeComponent();
			m_yRightAxis.Visible = false;
			m_Plots = new Plot[MaxPlots];
			for (int i = 0; i < MaxPlots; i++)
			{
				m_Plots[i] = new Plot(c_DefaultColors[i], true, PlotType.Line, "Label " + (i + 1).ToString(), 0);
			}
			Height = 200;
			Width = 230;

			m_Border.ControlRef = this;
			m_Title.ControlRef = this;
			m_Legend.ControlRef = this;
			m_majorGrid.ControlRef = this;
			m_minorGrid.ControlRef = this;
			m_xAxis.ControlRef = this;
			m_yLeftAxis.ControlRef = this;
			m_yRightAxis.ControlRef = this;

			m_SeriesLabels = new string[MaxPlots];
			m_SeriesLabelsVisible = new bool[MaxPlots];
			for (int i = 0; i < MaxPlots; i++)
			{
				m_SeriesLabels[i] = "Label " + (i + 1).ToString();
				m_SeriesLabelsVisible[i] = true;
			}

			for(int i = 0; i < m_Markers.Length; i++)
			{
				// Markers start hidden and black; they are drawn only after being made visible.
				m_Markers[i] = new Marker(Color.Black, false);
				m_Markers[i].ControlRef = this;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(m_bitmap != null)
				{
					// The cached paint bitmap is owned here and is also disposed in OnPaint before
					// a full repaint.
					m_bitmap.Dispose();
				}
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.miZoomOut = new System.Windows.Forms.MenuItem();
			this.miZoomNormal = new System.Windows.Forms.MenuItem();
			// 
			// miZoomOut
			// 
			this.miZoomOut.Text = "Zoom Out";
			this.miZoomOut.Click += new System.EventHandler(this.miZoomOut_Click);
			// 
			// miZoomNormal
			// 
			this.miZoomNormal.Text = "Zoom Normal";
			this.miZoomNormal.Click += new System.EventHandler(this.miZoomNormal_Click);
			//
			// context menu
			//
			this.contextMenu1.MenuItems.Add(this.miZoomNormal);
			this.contextMenu1.MenuItems.Add(this.miZoomOut);
		}
		#endregion
		
		#region Overrides
		/// <summary>
		/// Left empty so the background is not erased separately; OnPaint fills the whole client
		/// area itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Paints into m_paintBuffer and flushes it at the end. If the only invalid area is exactly
		/// the plot rectangle, as after Operate without axis changes, just the plot area is redrawn
		/// onto the cached bitmap. Otherwise the bitmap is discarded and the whole layout is
		/// recomputed and drawn.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Suspended layout skips the paint entirely; re-entrant paints from code running
			// inside OnPaint or Operate are ignored.
			if(m_bLayoutSuspended || m_bRefreshing)
			{
				return;
			}
			m_bRefreshing = true;
			// Any clip other than the plot rectangle means the layout may have changed, so the old
			// bitmap cannot be reused.
			m_repaint = e.ClipRectangle != m_plotRectangle;
			if(m_repaint)
			{
				if(m_bitmap != null)
				{
					m_bitmap.Dispose();
				}
				m_bitmap = null;
			}
			// The paint buffer is created on the first paint; later paints reinitialise it, either
			// with a fresh bitmap or with the cached one.
			if(m_paintBuffer == null)
			{
				m_paintBuffer = new PaintBuffer(e, ClientRectangle);
				m_bitmap = m_paintBuffer.Bitmap;
			}
			if(m_bitmap == null)
			{
				m_paintBuffer.Init(e.Graphics, ClientRectangle);
				m_bitmap = m_paintBuffer.Bitmap;
			}
			else
			{
				m_paintBuffer.Init(e, ClientRectangle, m_bitmap);
			}
			Graphics g = m_paintBuffer.Graphics;
			Rectangle r;

			r = ClientRectangle;
			// Fast path: the surrounding layout from the last full paint is still on the bitmap
			// and m_plotRectangle still holds its area.
			if(e.ClipRectangle == m_plotRectangle)
			{
				DrawPlots(g);
			}
			else
			{
				SolidBrush brush = new SolidBrush(BackColor);
				try
				{
					if(m_BackgroundGradient == Gradient.None)
					{
						g.FillRectangle(brush, r);
					}
					else if(this.Site !=null && this.Site.DesignMode)
					{
						if(!GraphicsHelper.GradientFillRect32(g, r, BackColor, m_BackgroundGradientColor, m_BackgroundGradient == Gradient.Vertical))
						{
							g.FillRectangle(brush, r);
						}
					}
					else
					{
						if(!GraphicsHelper.GradientFillRect(g, r, BackColor, m_BackgroundGradientColor, m_BackgroundGradient == Gradient.Vertical))
						{
							g.FillRectangle(brush, r);
						}
					}
					// Axis limits must be final before the axes are measured and drawn below.
					ApplyAutoScaling();

					Rectangle area = r;
					if(m_backgroundImage != null)
					{
						g.DrawImage(m_backgroundImage, area, new Rectangle(0,0, m_backgroundImage.Width, m_backgroundImage.Height), GraphicsUnit.Pixel);
					}
					// Each layout step shrinks the area by reference: border, an 8-pixel margin,
					// title, legend, then axes. The order decides which element takes space from
					// the outside in.
					m_Border.Draw(g, ref area);
					m_plotRectangle = area;
					m_plotRectangle.Inflate(-8, -8);

					int top = m_plotRectangle.Y;
					int height = m_plotRectangle.Height;

					m_Title.Draw(g, ref m_plotRectangle);
					if(m_Title.Visible && m_Title.Text != string.Empty)
					{
						// The title area is the strip Title.Draw removed from the top. For
						// example, a top of 20 with height 300 shrinking to 280 gives a
						// 20-pixel-high title rectangle at Y 20.
						m_titleRectangle = new Rectangle(m_plotRectangle.X, top, m_plotRectangle.Width, height - m_plotRectangle.Height);
					}
					else
					{
						m_titleRectangle = Rectangle.Empty;
					}


					SetLegendLabels();
					m_Legend.Draw(g, ref m_plotRectangle);
					m_legendRectangle = m_Legend.LegendRectangle;
					DrawYAxis(g);
					// Must follow DrawYAxis, which reserves the X axis height and sets
					// m_yLeftAxisRectangle that DrawXAxis positions against.
					DrawXAxis(g);
					DrawPlots(g);

					g.ResetClip();
					// Base OnPaint runs on the buffer's Graphics so Paint event handlers draw into
					// the same image before it is flushed.
					base.OnPaint(new PaintEventArgs(g, e.ClipRectangle));


					if(m_Markers != null)
					{
						for(int i = 0; i < m_Markers.Length; i++)
						{
							if(m_Markers[i] != null && m_Markers[i].Visible)
							{
								// DrawMarker replaces a position of -1 with a default, so
								// XPosition is passed by reference. The 7x7 handle rectangle
								// stored below is what OnMouseDown hit-tests.
								DrawMarker(g, m_plotRectangle, ref m_Markers[i].XPosition, i + 1, m_Markers[i].Color);
								m_Markers[i].Rect = new Rectangle(m_Markers[i].XPosition - 3, m_plotRectangle.Bottom, 7, 7);
							}
						}
					}
				}
				catch
				{
					// Any exception during layout or drawing leaves a plain background instead of
					// a half-drawn graph.
					brush = new SolidBrush(BackColor);
					g.FillRectangle(brush, ClientRectangle);
				}
				brush.Dispose();
			}
			// Copies the finished buffer to the screen; m_repaint is reset so the next paint
			// defaults to a full redraw.
			m_paintBuffer.Flush(false);
			m_repaint = true;
			m_bRefreshing = false;
		}

		/// <summary>
		/// A press inside the plot reports cursor values and may start a zoom drag. Outside, it may
		/// grab a marker handle or show the zoom menu. Presses that reach the end are then tested
		/// against the scroll arrow rectangles of each axis in turn, and the first hit starts
		/// scrolling.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(m_plotRectangle.Contains(e.X, e.Y))
			{
				CalculateCursorValues(e.X);
				RaiseEvent(CursorChanged, m_CursorValues);
				if(m_bAllowZoom)
				{
					// Capture makes GetCapture return this window, and the DC obtained from it
					// stays selected with a dashed pen in NOT-XOR mode until OnMouseUp.
					Capture = true;
					m_hWnd = GetCapture();
					m_hPen = CreatePen(PenStyle.PS_DASH, 1, ColorToWin32(Color.Black));
					m_hDC = GetDC(m_hWnd);
					m_hOldPen = SelectObject(m_hDC, m_hPen);
					SetROP2(m_hDC, ROP.R2_NOTXORPEN);
					// The zoom rectangle starts as 1x1 at the press point; GetZoomRect grows it as
					// the mouse moves.
					m_rcDraw = new Rectangle(e.X, e.Y, 1, 1);
					m_bInZoom = true;
					m_bFirstZoom = true;
				}
			}
			else
			{
				bool draggingMarker = false;
				// test markers for hit
				if(m_Markers != null)
				{
					for(int i = 0; i < m_Markers.Length; i++)
					{
						if(m_Markers[i] != null && m_Markers[i].Visible)
						{
							Rectangle r = m_Markers[i].Rect;
							if(r.Contains(e.X, e.Y))
							{
								draggingMarker = true;
								m_Markers[i].Drag = true;
								CalculateCursorValues(e.X);
								m_Markers[i].FirstMove = true;
								// The painted marker is hidden and repainted away; while dragging,
								// the marker is drawn only by XOR on the window DC.
								m_Markers[i].Visible = false;
								Invalidate();
								m_Markers[i].RaiseMarkerChanged(m_CursorValues);							
								break;
							}
						}
					}
				}
				if(draggingMarker)
				{
					Capture = true;
					m_hWnd = GetCapture();
					m_hPen = CreatePen(PenStyle.PS_SOLID, 1, ColorToWin32(Color.Black));
					m_hDC = GetDC(m_hWnd);
					m_hOldPen = SelectObject(m_hDC, m_hPen);
					SetROP2(m_hDC, ROP.R2_NOTXORPEN);
				}
				else if(m_bAllowZoom && m_ZoomStack != null)
				{
					contextMenu1.Show(this, new Point(e.X, e.Y));
					return;
				}
			}
			Rectangle r2 = m_xAxis.ScrollDownRect;
			if(r2.Contains(e.X, e.Y))
			{
				m_xAxis.StartScrollDown();
			}
			else
			{
				Rectangle r3 = m_xAxis.ScrollUpRect;
				if(r3.Contains(e.X, e.Y))
				{
					m_xAxis.StartScrollUp();
				}
				else
				{
					Rectangle r4 = m_yLeftAxis.ScrollDownRect;
					if(r4.Contains(e.X, e.Y))
					{
						m_yLeftAxis.StartScrollDown();
					}
					else
					{
						Rectangle r5 = m_yLeftAxis.ScrollUpRect;
						if(r5.Contains(e.X, e.Y))
						{
							m_yLeftAxis.StartScrollUp();
						}
						else
						{
							Rectangle r6 = m_yRightAxis.ScrollDownRect;
							if(r6.Contains(e.X, e.Y))
							{
								m_yRightAxis.StartScrollDown();
							}
							else
							{
								Rectangle r7 = m_yRightAxis.ScrollUpRect;
								if(r7.Contains(e.X, e.Y))
								{
									m_yRightAxis.StartScrollUp();
								}
							}
						}
					}
				}
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Rubber band and marker drags use the same erase-then-draw pattern: redrawing the
		/// previous shape with the NOT-XOR pen restores the pixels, then the new shape is drawn.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(m_bInZoom && m_bAllowZoom)
			{
			
				// On the first move nothing has been drawn yet, so there is nothing to erase.
				if(!m_bFirstZoom)
				{
					DrawRectangle(m_hDC, m_rcDraw);
				}
				m_bFirstZoom = false;
				GetZoomRect(e.X, e.Y, false);
				DrawRectangle(m_hDC, m_rcDraw);
			}
			else if(m_Markers != null)
			{
				for(int i = 0; i < m_Markers.Length; i++)
				{
					if(m_Markers[i] != null && m_Markers[i].Drag)
					{
						// FirstMove skips the erase after the press, because the marker was hidden
						// and repainted rather than drawn on the DC.
						if(!m_Markers[i].FirstMove)
						{
							// DrawMarkerDrag clamps the position to the plot, and the clamped
							// value is the one redrawn here to erase it.
							DrawMarkerDrag(m_hDC, ref m_Markers[i].XPosition);
						}
						else
						{
							m_Markers[i].FirstMove = false;
						}
						m_Markers[i].XPosition = e.X;
						DrawMarkerDrag(m_hDC, ref m_Markers[i].XPosition);
						m_Markers[i].Rect = new Rectangle(m_Markers[i].XPosition - 3, m_plotRectangle.Bottom, 7, 7);

						// Uses the raw mouse X, so while dragging past the plot edge the reported
						// values come from a position outside the plot.
						CalculateCursorValues(e.X);
						m_Markers[i].RaiseMarkerChanged(m_CursorValues);							
					}
				}
			}
			base.OnMouseMove (e);
		}

		/// <summary>
		/// Ends a zoom drag by erasing the band and releasing GDI resources, then applies the zoom
		/// if the band is large enough. It also ends marker drags and axis scrolling, raising the
		/// matching events.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(m_bInZoom && m_bAllowZoom)
			{
				DrawRectangle(m_hDC, m_rcDraw);
				Capture = false;
				m_bInZoom = false;
				// SelectObject puts back the original pen and returns the dashed one, which
				// DeleteObject then frees.
				DeleteObject(SelectObject(m_hDC, m_hOldPen));
				ReleaseDC(m_hWnd, m_hDC);

				// Normalises the rectangle so X/Y is its top-left corner and width/height are
				// non-negative.
				GetZoomRect(e.X, e.Y, true);

				// Bands 12 pixels or less in either direction count as clicks and do not zoom.
				if(m_rcDraw.Height > MaxPlots && m_rcDraw.Width > MaxPlots)
				{
					SuspendLayout();
					// The first zoom-in creates the stack and records the user's auto-scale
					// settings for restoring later.
					if(m_ZoomStack == null)
					{
						m_ZoomStack = new Stack();
						m_xAutoScaled = XAxisAutoScale;
						m_yLeftAutoScaled = YLeftAxisAutoScale;
						m_yRightAutoScaled = YRightAxisAutoScale;
					}
					
					double[] axis = new double[6]
						{
							m_xAxis.MinValue,
							m_xAxis.MaxValue,
							m_yLeftAxis.MinValue,
							m_yLeftAxis.MaxValue,
							m_yRightAxis.MinValue,
							m_yRightAxis.MaxValue
						};

					m_ZoomStack.Push(axis);
					// Auto-scaling is turned off so the next Operate or paint does not undo the
					// zoomed limits.
					XAxisAutoScale = false;
					YLeftAxisAutoScale = false;
					YRightAxisAutoScale = false;
					//===========================
					//Zooming the left Y- Axis
					//===========================
					{
						// Converts band pixel offsets from the plot top into axis units. For axis
						// 0..100, plot top 10, height 200 and band Y 60 height 50: 0.5 units per
						// pixel, top = 25 and bottom = 50, so the new range is 50..75.
						double range = m_yLeftAxis.MaxValue - m_yLeftAxis.MinValue;
						double size = m_plotRectangle.Height;
						double unitsPerPixel = range / size;
						double top, bottom;
						bottom = (m_rcDraw.Y - (m_plotRectangle.Y) + m_rcDraw.Height) * unitsPerPixel;
						top = (m_rcDraw.Y - (m_plotRectangle.Y)) * unitsPerPixel;

						double min = m_yLeftAxis.MaxValue - top;
						double max = m_yLeftAxis.MaxValue - bottom;
						// A zero-height span gives an infinite scale, and the axis is then left
						// unchanged.
						double scale = m_plotRectangle.Height / (max - min);
						if(!double.IsInfinity(scale))
						{
							if(m_yLeftAxis.AxisType != AxisType.Inverted)
							{
								// Both new limits come from MaxValue, so SetMin goes first and
								// MaxValue is still the old value for the second call. The
								// inverted branch sets Max first for the same reason with
								// MinValue.
								m_yLeftAxis.SetMin(m_yLeftAxis.MaxValue - bottom);
								m_yLeftAxis.SetMax(m_yLeftAxis.MaxValue - top);
							}
							else
							{
								m_yLeftAxis.SetMax(m_yLeftAxis.MinValue + bottom);
								m_yLeftAxis.SetMin(m_yLeftAxis.MinValue + top);
							}
						}
					}
					//===========================
					//Zooming the right Y- Axis
					//===========================
					{
						// Same mapping for the right axis, using the same band pixels and the
						// right axis' own range.
						double range = m_yRightAxis.MaxValue - m_yRightAxis.MinValue;
						double size = m_plotRectangle.Height;
						double unitsPerPixel = range / size;
						double top, bottom;
						bottom = (m_rcDraw.Y - (m_plotRectangle.Y) + m_rcDraw.Height) * unitsPerPixel;
						top = (m_rcDraw.Y - (m_plotRectangle.Y)) * unitsPerPixel;

						double min = m_yRightAxis.MaxValue - top;
						double max = m_yRightAxis.MaxValue - bottom;
						double scale = m_plotRectangle.Height / (max - min);
						if(!double.IsInfinity(scale))
						{
							if(m_yRightAxis.AxisType != AxisType.Inverted)
							{
								m_yRightAxis.SetMin(m_yRightAxis.MaxValue - bottom);
								m_yRightAxis.SetMax(m_yRightAxis.MaxValue - top);
							}
							else
							{
								m_yRightAxis.SetMax(m_yRightAxis.MinValue + bottom);
								m_yRightAxis.SetMin(m_yRightAxis.MinValue + top);
							}
						}
					}

					//===========================
					//Zooming the X- Axis
					//===========================
					{
						// For axis 0..1000, plot X 50, width 500 and band X 150 width 100: 2 units
						// per pixel, left = 200 and right = 400, so the new range is 200..400.
						double range = m_xAxis.MaxValue - m_xAxis.MinValue;
						double size = m_plotRectangle.Width;
						double unitsPerPixel = range / size;
						double left, right;
						right = (m_rcDraw.X - m_plotRectangle.X + m_rcDraw.Width) * unitsPerPixel;
						left = (m_rcDraw.X - m_plotRectangle.X) * unitsPerPixel;

						double min = m_xAxis.MinValue + left;
						double max = m_xAxis.MinValue + right;
						double scale = m_plotRectangle.Width / (max - min);
						if(!double.IsInfinity(scale))
						{
							if(m_xAxis.AxisType != AxisType.Inverted)
							{
								// Both limits come from MinValue, so SetMax goes first. The
								// inverted branch measures from MaxValue and sets Min first.
								m_xAxis.SetMax(m_xAxis.MinValue + right);
								m_xAxis.SetMin(m_xAxis.MinValue + left);
							}
							else
							{
								m_xAxis.SetMin(m_xAxis.MaxValue - right);
								m_xAxis.SetMax(m_xAxis.MaxValue - left);
							}
						}
					}
					// Clears the suspend flag and repaints once with all three axes changed.
					ResumeLayout();
					RaiseZoomEvent(ZoomedIn);
					// Markers keep their pixel positions, so their values are recomputed against
					// the new axis ranges.
					if(m_Markers != null)
					{
						for(int i = 0; i < m_Markers.Length; i++)
						{
							if(m_Markers[i] != null && m_Markers[i].Visible)
							{
								CalculateCursorValues(m_Markers[i].XPosition);
								m_Markers[i].RaiseMarkerChanged(m_CursorValues);							
							}
						}
					}
				}
			}
			else if(m_Markers != null)
			{
				bool fixCursor = false;
				for(int i = 0; i < m_Markers.Length; i++)
				{
					if(m_Markers[i] != null && m_Markers[i].Drag)
					{
						// Makes the dropped marker visible again so the following Refresh paints
						// it normally over the XOR trail.
						Capture = false;
						m_Markers[i].Visible = true;
						m_Markers[i].Drag = false;
						fixCursor = true;
					}
				}
				if(fixCursor)
				{
					DeleteObject(SelectObject(m_hDC, m_hOldPen));
					ReleaseDC(m_hWnd, m_hDC);
					Refresh();
				}
			}
				
			// Each scrolling axis is stopped, and its new range is reported once on release.
			if(m_xAxis.Scrolling)
			{
				m_xAxis.StopScroll();
				RaiseScrollEvent(XAxisScrollChanged, m_xAxis);
			}
			if(m_yLeftAxis.Scrolling)
			{
				m_yLeftAxis.StopScroll();
				RaiseScrollEvent(YLeftAxisScrollChanged, m_yLeftAxis);
			}
			if(m_yRightAxis.Scrolling)
			{
				m_yRightAxis.StopScroll();
				RaiseScrollEvent(YRightAxisScrollChanged, m_yRightAxis);
			}
			base.OnMouseUp(e);
		}

		#region utility functions for drawing cursors and zoom rubber band
		/// <summary>
		/// Packs the colour into a Win32 COLORREF with red in the low byte, then green, then blue.
		/// For example R=255, G=128, B=0 gives 0x0080FF.
		/// </summary>
		private int ColorToWin32(Color clr)
		{
			return (((int) clr.R) | ((int ) clr.G) << 8 | ((int) clr.B) << 16);
		}

		/// <summary>
		/// Clamps the end point to the plot rectangle and sizes m_rcDraw from its fixed start
		/// corner. When orient is false, width and height may go negative, which the drawing still
		/// handles. When orient is true, the rectangle is flipped so X/Y become the top-left
		/// corner.
		/// </summary>
		protected void GetZoomRect(int xEnd, int yEnd, bool orient)
		{
			if(!m_plotRectangle.Contains(xEnd, yEnd))
			{
				if(xEnd < m_plotRectangle.X)
				{
					xEnd = m_plotRectangle.X;
				}
				if(xEnd > m_plotRectangle.X + m_plotRectangle.Width)
				{
					xEnd = m_plotRectangle.X + m_plotRectangle.Width;
				}
				if(yEnd < m_plotRectangle.Y)
				{
					yEnd = m_plotRectangle.Y;
				}
				if(yEnd > m_plotRectangle.Y + m_plotRectangle.Height)
				{
					yEnd = m_plotRectangle.Y + m_plotRectangle.Height;
				}
			}
			if(orient)
			{
				if(xEnd < m_rcDraw.X)
				{
					// Dragging left of the start: for start X 300 and end 200, this gives width
					// 100 with X moved to 200.
					m_rcDraw.Width = m_rcDraw.X - xEnd;
					m_rcDraw.X = xEnd;
				}
				else
				{
					m_rcDraw.Width = xEnd - m_rcDraw.X;
				}
				if(yEnd < m_rcDraw.Y)
				{
					m_rcDraw.Height = m_rcDraw.Y - yEnd;
					m_rcDraw.Y = yEnd;
				}
				else
				{
					m_rcDraw.Height = yEnd - m_rcDraw.Y;
				}
			}
			else
			{
				m_rcDraw.Width = xEnd - m_rcDraw.X;
				m_rcDraw.Height = yEnd - m_rcDraw.Y;
			}
		}

		/// <summary>
		/// Draws the four sides and then a diagonal from top-left back to bottom-right, as one
		/// polyline of six points. Drawing it again with the NOT-XOR pen erases exactly the same
		/// pixels.
		/// </summary>
		private void DrawRectangle(IntPtr hDC, Rectangle r)
		{
			int[] points = new int[12];
			points[0] = r.Left;
			points[1] = r.Top;
			points[2] = r.Right;
			points[3] = r.Top;
			points[4] = r.Right;
			points[5] = r.Bottom;
			points[6] = r.Left;
			points[7] = r.Bottom;
			points[8] = r.Left;
			points[9] = r.Top;
			points[10] = r.Right;
			points[11] = r.Bottom;
			Polyline(hDC, points, points.Length / 2);
		}

		/// <summary>
		/// Restores the axis ranges saved before the most recent zoom-in. When that was the last
		/// level, it restores the auto-scale flags and drops the stack, so auto-scroll and normal
		/// clicks resume. Errors during the restore are swallowed, but layout is still resumed and
		/// the event raised.
		/// </summary>
		private void miZoomOut_Click(object sender, System.EventArgs e)
		{
			if(m_ZoomStack != null)
			{
				SuspendLayout();
				try
				{
					double[] axis = (double[])m_ZoomStack.Pop();
					m_xAxis.SetMin(axis[0]);
					m_xAxis.SetMax(axis[1]);
					m_yLeftAxis.SetMin(axis[2]);
					m_yLeftAxis.SetMax(axis[3]);
					m_yRightAxis.SetMin(axis[4]);
					m_yRightAxis.SetMax(axis[5]);
					if(m_ZoomStack.Count == 0)
					{
						XAxisAutoScale = m_xAutoScaled;
						YLeftAxisAutoScale = m_yLeftAutoScaled;
						YRightAxisAutoScale = m_yRightAutoScaled;
						m_ZoomStack = null;
					}
				}
				catch{}
				ResumeLayout();
				RaiseZoomEvent(ZoomedOut);
				if(m_Markers != null)
				{
					for(int i = 0; i < m_Markers.Length; i++)
					{
						if(m_Markers[i] != null && m_Markers[i].Visible)
						{
							CalculateCursorValues(m_Markers[i].XPosition);
							m_Markers[i].RaiseMarkerChanged(m_CursorValues);							
						}
					}
				}
			}
		}

		/// <summary>
		/// Pops every saved level and keeps the last one popped, which is the range from before the
		/// first zoom-in. It then restores auto-scale and drops the stack.
		/// </summary>
		private void miZoomNormal_Click(object sender, System.EventArgs e)
		{
			if(m_ZoomStack != null)
			{
				SuspendLayout();
				try
				{
					double[] axis = null;
					while(m_ZoomStack.Count > 0)
					{
						axis = (double[])m_ZoomStack.Pop();
					}
					m_xAxis.SetMin(axis[0]);
					m_xAxis.SetMax(axis[1]);
					m_yLeftAxis.SetMin(axis[2]);
					m_yLeftAxis.SetMax(axis[3]);
					m_yRightAxis.SetMin(axis[4]);
					m_yRightAxis.SetMax(axis[5]);
					XAxisAutoScale = m_xAutoScaled;
					YLeftAxisAutoScale = m_yLeftAutoScaled;
					YRightAxisAutoScale = m_yRightAutoScaled;
					m_ZoomStack = null;
				}
				catch{}
				ResumeLayout();
				RaiseZoomEvent(ZoomedNormal);
				if(m_Markers != null)
				{
					for(int i = 0; i < m_Markers.Length; i++)
					{
						if(m_Markers[i] != null && m_Markers[i].Visible)
						{
							CalculateCursorValues(m_Markers[i].XPosition);
							m_Markers[i].RaiseMarkerChanged(m_CursorValues);							
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Any size change needs a full layout, since all rectangles depend on the client size.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			Refresh();
		}
		#endregion

		#region Events

		public event EventHandler CursorChanged;
		/// <summary>
		/// Wraps the cursor values array in CursorEventArgs. Handlers receive the shared
		/// m_CursorValues array, not a copy.
		/// </summary>
		protected void RaiseEvent(EventHandler outputEvent, object[] values)
		{
			if(outputEvent != null)
			{
				CursorEventArgs e = new CursorEventArgs(values);
				outputEvent(this, e);
			}
		}

		public event EventHandler ZoomedIn;
		public event EventHandler ZoomedOut;
		public event EventHandler ZoomedNormal;
		/// <summary>
		/// Zoom events pass null event arguments.
		/// </summary>
		protected void RaiseZoomEvent(EventHandler outputEvent)
		{
			if(outputEvent != null)
			{
				outputEvent(this, null);
			}
		}

		public event EventHandler XAxisScrollChanged;
		public event EventHandler YLeftAxisScrollChanged;
		public event EventHandler YRightAxisScrollChanged;
		/// <summary>
		/// Reports the axis' numeric and date limits after a scroll ends.
		/// </summary>
		protected void RaiseScrollEvent(EventHandler outputEvent, ScrollAxis Axis)
		{
			if(outputEvent != null)
			{
				AxisScrollEventArgs e = new AxisScrollEventArgs(Axis.MinValue, Axis.MaxValue, Axis.MinDateValue, Axis.MaxDateValue);
				outputEvent(this, e);
			}
		}

		public event System.Windows.Forms.PaintEventHandler BeforePlotPaint;
		/// <summary>
		/// Raised from DrawPlots after the background and grids and before the series lines, with
		/// the whole client rectangle.
		/// </summary>
		protected void RaiseEvent(System.Windows.Forms.PaintEventHandler outputEvent, Graphics g, Rectangle rc)
		{
			if(outputEvent != null)
			{
				System.Windows.Forms.PaintEventArgs e = new PaintEventArgs(g, rc);
				outputEvent(this, e);
			}
		}

		#endregion

		#region Properties

		[Description("The control's border"), Category("Appearance")]
		public Border Border
		{
			get{return m_Border;}
			// Sub-object setters re-point ControlRef at this control and repaint fully.
			set
			{
				m_Border = value;
				m_Border.ControlRef = this;
				Refresh();
			}
		}

		[Description("The control's title"), Category("Appearance")]
		public Title Title
		{
			get{return m_Title;}
			set
			{
				m_Title = value;
				m_Title.ControlRef = this;
				Refresh();
			}
		}

		[Description("The gradient background color of the control"),
		Category("Appearance")]
		public Color BackgroundGradientColor
		{
			get {return m_BackgroundGradientColor;}
			set {m_BackgroundGradientColor = value; this.Refresh();}
		}

		[Description("Determines the type, if any, of gradient to be used in painting the background"), Category("Appearance")]
		public Gradient BackgroundGradient
		{
			get{return m_BackgroundGradient;}
			set
			{
				m_BackgroundGradient = value;
				Refresh();
			}
		}

		[Description("The background color of the plot area"), Category("Appearance")]
		public Color PlotBackgroundColor
		{
			get {return m_plotBackground;}
			set {m_plotBackground = value; this.Refresh();}
		}

		[Description("The gradient background color of the plot area"), Category("Appearance")]
		public Color PlotBackgroundGradientColor
		{
			get {return m_plotBackgroundGradientColor;}
			set
			{
				m_plotBackgroundGradientColor = value;
				this.Refresh();
			}
		}

		[Description("Determines the type, if any, of gradient to be used in painting the plot background")]
		[Category("Appearance")]
		public Gradient PlotBackgroundGradient
		{
			get{return m_plotBackgroundGradient;}
			set
			{
				m_plotBackgroundGradient = value;
				Refresh();
			}
		}

		[Description("X Axis auto scaling options"),
		DefaultValue(false),
		Category("Behavior")]
		public bool XAxisAutoScale
		{
			get{return m_xAutoScale;}
			// Auto-scale setters do not repaint; the flag takes effect on the next paint or
			// Operate.
			set
			{
				m_xAutoScale = value;
			}
		}

		[Description("Left Y Axis auto scaling options"),
		DefaultValue(true),
		Category("Behavior")]
		public bool YLeftAxisAutoScale
		{
			get{return m_yLeftAutoScale;}
			set
			{
				m_yLeftAutoScale = value;
			}
		}

		[Description("Right Y Axis auto scaling options"),
		DefaultValue(true),
		Category("Behavior")]
		public bool YRightAxisAutoScale
		{
			get{return m_yRightAutoScale;}
			set
			{
				m_yRightAutoScale = value;
			}
		}

		[Description("Major grid object"), Category("Appearance")]
		public Grid MajorGrid
		{
			get{return m_majorGrid;}
			set
			{
				m_majorGrid = value;
				m_majorGrid.ControlRef = this;
				Refresh();
			}
		}

		[Description("Minor grid object"), Category("Appearance")]
		public Grid MinorGrid
		{
			get{return m_minorGrid;}
			set
			{
				m_minorGrid = value;
				m_minorGrid.ControlRef = this;
				Refresh();
			}
		}

		[Description("Legend object"), Category("Appearance")]
		public Legend Legend
		{
			get{return m_Legend;}
			set
			{
				m_Legend = value;
				m_Legend.ControlRef = this;
				Refresh();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double[,] XValues
		{
			get{return m_xVals;}
			// Treats the assigned array as a full ring starting at column 0. Buffer size and point
			// count become the column count, and plot count is the row count clamped to
			// m_maxPlots. It also drops any DateTime source.
			set
			{
				m_xVals = value;
				m_xDateVals = null;
				if(m_xVals != null)
				{
					m_bufferSize = m_xVals.GetLength(1);
					m_plotCount = Math.Min(m_xVals.GetLength(0), m_maxPlots);
					m_endOfBuffer = 0;
					m_numberOfPoints = m_bufferSize;
				}
				else
				{
					m_endOfBuffer = 0;
					m_numberOfPoints = 0;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime[,] XDateValues
		{
			get{return m_xDateVals;}
			// Converts each DateTime to its Ticks so all scaling and drawing work on doubles;
			// setting null also clears m_xVals.
			set
			{
				m_xDateVals = value;
				if(m_xDateVals != null)
				{
					m_xVals = new double[m_xDateVals.GetLength(0),m_xDateVals.GetLength(1)];
					for(int i = 0 ;i < m_xDateVals.GetLength(1); i++)
					{
						for(int j = 0; j < m_xDateVals.GetLength(0); j++)
						{
							m_xVals[j,i] = m_xDateVals[j,i].Ticks;
						}
					}
					m_bufferSize = m_xVals.GetLength(1);
					m_plotCount = Math.Min(m_xVals.GetLength(0), m_maxPlots);
					m_endOfBuffer = 0;
					m_numberOfPoints = m_bufferSize;
				}
				else
				{
					m_endOfBuffer = 0;
					m_xVals = null;
					m_numberOfPoints = 0;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double[,] YValues
		{
			get{return m_yValues;}
			// Takes the point count and buffer size from the column count and resets the write
			// position, so the whole array counts as filled.
			set
			{
				m_yValues = value;
				if(m_yValues != null)
				{
					m_plotCount = Math.Min(m_yValues.GetLength(0), m_maxPlots);
					m_numberOfPoints = m_yValues.GetLength(1);
					m_bufferSize = m_yValues.GetLength(1);
					m_endOfBuffer = 0;
					m_numberOfPoints = m_bufferSize;
				}
				else
				{
					m_endOfBuffer = 0;
					m_numberOfPoints = 0;
				}
			}
		}

		[Category("Data"),
		Description("The size, in number of points per data series, of the circular buffer that holds the data values."),
		DefaultValue(1000)]
		public int BufferSize
		{
			get
			{
				return m_bufferSize;
			}
			// Reallocates both arrays with MaxPlots rows and empties the ring, so existing data is
			// discarded.
			set
			{
				m_bufferSize = value;
				m_xVals = new double[MaxPlots, m_bufferSize];
				m_yValues = new double[MaxPlots, m_bufferSize];
				Clear();
			}
		}

		[DefaultValue(true),
		Category("Behavior"),
		Description("If true, the X Axis will scroll as points are added")]
		public bool XAxisAutoScroll
		{
			get
			{
				return m_xAxisAutoScroll;
			}
			set
			{
				m_xAxisAutoScroll = value;
			}
		}

		[Category("Graph Axes"),
		Description("X-axis object of TrendGraph")]
		public XAxis XAxis 
		{
			get{return m_xAxis;}
			set
			{
				m_xAxis = value;
				m_xAxis.ControlRef = this;
				Refresh();
			}
		}

		[Category("Graph Axes"),
		Description("Left Y-axis object of TrendGraph")]
		public YAxis YLeftAxis 
		{
			get{return m_yLeftAxis;}
			set 
			{
				m_yLeftAxis = value;
				m_yLeftAxis.ControlRef = this;
				Refresh();
			}
		}

		[Category("Graph Axes"),
		Description("Right Y-axis object of TrendGraph")]
		public YAxis YRightAxis 
		{
			get{return m_yRightAxis;}
			set 
			{
				m_yRightAxis = value; 
				m_yRightAxis.ControlRef = this;
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("If true, scroll arrows will be shown at the end of each axis")]
		public bool ScrollArrowsVisible
		{
			get{return m_scrollVisible;}
			set
			{
				// Only an actual change is pushed to the three axes and repainted.
				if(m_scrollVisible != value)
				{
					m_scrollVisible = value;
					m_xAxis.ScrollVisible = m_scrollVisible;
					m_yLeftAxis.ScrollVisible = m_scrollVisible;
					m_yRightAxis.ScrollVisible = m_scrollVisible;
					Refresh();
				}
			}
		}

		[TypeConverter(typeof(System.ComponentModel.CollectionConverter)),
		Category("Plots")]
		public Plot[] Plots
		{
			get{return m_Plots;}
			// The plot array length becomes the number of plot slots used by the legend, drawing
			// and plot count.
			set
			{
				m_Plots = value;
				if(m_Plots != null)
				{
					m_maxPlots = m_Plots.Length;
				}
				else
				{
					m_maxPlots = 0;
				}
				if(m_yValues != null)
				{
					m_plotCount = Math.Min(m_yValues.GetLength(0), m_maxPlots);
				}
					
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("If true, the ability to zoom the graph's data is enabled")]
		public bool AllowZoom
		{
			get{return m_bAllowZoom;}
			set{m_bAllowZoom = value;}
		}

		[Category("Appearance"),
		Description("The string to be displayed on the zoom menu for the zoom normal menu item.")]
		public string ZoomNormalMenu
		{
			get{return miZoomNormal.Text;} 
			set{miZoomNormal.Text = value;}
		}

		[Category("Appearance"),
		Description("The string to be displayed on the zoom menu for the zoom out menu item.")]
		public string ZoomOutMenu
		{
			get{return miZoomOut.Text;} 
			set{miZoomOut.Text = value;}
		}

		/// <summary>
		/// Shadows the base property; the image is stretched over the whole client area during a
		/// full paint.
		/// </summary>
		[Category("Appearance"),
		Description("The background image displayed in the control."),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public System.Drawing.Image BackgroundImage
		{
			get{return m_backgroundImage;}
			set
			{
				m_backgroundImage = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Description("The background image displayed in the plot area.")]
		public System.Drawing.Image PlotBackgroundImage
		{
			get{return m_plotBackgroundImage;}
			set
			{
				m_plotBackgroundImage = value;
				Refresh();
			}
		}

		#region Marker Properties
		[TypeConverter(typeof(System.ComponentModel.CollectionConverter)),
		Category("Markers")]
		public Marker[] Markers
		{
			get{return m_Markers;}
			set
			{
				m_Markers = value;
				Refresh();
			}
		}
		#endregion

		#region Calculated Rectangles
		[Browsable(false),
		Description("Rectangle defining plot area of graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle PlotRectangle
		{
			get{return m_plotRectangle;}
		}

		[Browsable(false),
		Description("Rectangle defining title area of graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle TitleRectangle
		{
			get{return m_titleRectangle;}
		}

		[Browsable(false),
		Description("Rectangle defining legend area of graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle LegendRectangle
		{
			get{return m_legendRectangle;}
		}

		[Browsable(false),
		Description("Rectangle defining X-Axis area of graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle XAxisRectangle
		{
			get{return m_xAxisRectangle;}
		}

		[Browsable(false),
		Description("Rectangle defining left Y-Axis area of graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle LeftYAxisRectangle
		{
			get{return m_yLeftAxisRectangle;}
		}

		[Browsable(false),
		Description("Rectangle defining right Y-Axis area of graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle RightYAxisRectangle
		{
			get{return m_yRightAxisRectangle;}
		}
		#endregion

		#endregion



		#region Public Methods

		/// <summary>
		/// Call after adding points. It applies auto-scaling and, when not zoomed, scrolls the X
		/// axis to the newest data. Then it invalidates only the plot area, which lets OnPaint take
		/// its fast path, widened to include any axis that flagged a redraw.
		/// </summary>
		public void Operate()
		{
			Rectangle r = m_plotRectangle;
			// Paints triggered while the axes change return early in OnPaint; the single
			// Invalidate below repaints afterwards.
			m_bRefreshing = true;
			ApplyAutoScaling();
			if(m_xAxisAutoScroll && m_ZoomStack == null)
			{
				ScrollXAxis();
			}
			m_bRefreshing = false;
			// A redraw of any axis includes the X axis strip, widened to the full control width.
			// Only the X axis flag is cleared here.
			if(m_xAxis.m_bRedraw || m_yLeftAxis.m_bRedraw || m_yRightAxis.m_bRedraw)
			{
				m_xAxis.m_bRedraw = false;
				Rectangle r2 = m_xAxisRectangle;
				r2.X = 0;
				r2.Width = this.Width;
				r = Rectangle.Union(r, r2);
			}
			if(m_yLeftAxis.m_bRedraw)
			{
				m_yLeftAxis.m_bRedraw = false;
				Rectangle r2 = m_yLeftAxisRectangle;
				// Grows the strip 10 pixels at both ends, then shifts it up 10. For Y 30 height
				// 100, the result covers 10..130, which takes in labels just above the axis.
				r2.Inflate(0, 10);
				r2.Y -= 10;
				r =Rectangle.Union(r, r2);
			}
			if(m_yRightAxis.m_bRedraw)
			{
				m_yRightAxis.m_bRedraw = false;
				Rectangle r2 = this.m_yRightAxisRectangle;
				r2.Inflate(0, 10);
				r2.Y -= 10;
				r =Rectangle.Union(r, r2);
			}
			// Without axis redraws this rectangle equals m_plotRectangle, so OnPaint redraws only
			// the plot area.
			Invalidate(r);
		}

		/// <summary>
		/// Writes one sample per series into the current ring column and advances the column,
		/// wrapping to 0 at m_bufferSize. The number of series written is the smallest of the Y
		/// rows, the X rows and xValues.Length. The point count grows until it reaches the buffer
		/// size, after which the oldest column is overwritten.
		/// </summary>
		public void AddPoint(double[] xValues, double[] yValues)
		{
			if(m_xVals == null)
			{
				m_xVals = new double[MaxPlots,m_bufferSize];
			}
			if(m_yValues == null)
			{
				m_yValues = new double[MaxPlots, m_bufferSize];
			}
			// yValues is indexed up to the same count, so it needs at least as many entries as
			// xValues supplies.
			int nPlots = Math.Min(m_yValues.GetLength(0), Math.Min(xValues.Length, m_xVals.GetLength(0)));
			for(int i = 0; i < nPlots; i++)
			{
				m_xVals[i, m_endOfBuffer] = xValues[i];
				m_yValues[i, m_endOfBuffer] = yValues[i];
			}
			m_endOfBuffer++;
			// For a buffer of 1000, the write after column 999 goes to column 0.
			if(m_endOfBuffer >= m_bufferSize)
			{
				m_endOfBuffer = 0;
			}
			m_plotCount = Math.Min(nPlots, m_maxPlots);
			m_numberOfPoints = Math.Min(m_numberOfPoints + 1, m_bufferSize);
		}

		/// <summary>
		/// Converts each DateTime to Ticks and stores it like a numeric X value.
		/// </summary>
		public void AddPoint(DateTime[] xValue, double[] yValues)
		{
			double[] xVals = new double[xValue.Length];
			for(int i = 0; i < xVals.Length; i++)
			{
				xVals[i] = xValue[i].Ticks;
			}
			AddPoint(xVals, yValues);
		}

		/// <summary>
		/// Hides the base Control method. Only this control's paint flag is set, and painting stays
		/// off until ResumeLayout.
		/// </summary>
		public void SuspendLayout()
		{
			m_bLayoutSuspended = true;
		}

		/// <summary>
		/// Always repaints fully after resuming.
		/// </summary>
		public void ResumeLayout()
		{
			m_bLayoutSuspended = false;
			Refresh();
		}

		/// <summary>
		/// Writes the buffered samples oldest first, one line per sample. With matching X and Y row
		/// counts, each line holds an X,Y pair per plot. Otherwise it holds the first X row
		/// followed by every Y row. X is written as a date when the axis label format is DateTime.
		/// </summary>
		public void SaveToTextFile(string file, bool append, int precision, string dateFormat, string delimiter)
		{
			if(m_xVals !=null && m_yValues !=null)
			{
				System.IO.StreamWriter sw = new System.IO.StreamWriter(file, append);
				try
				{
					DateTime dt = DateTime.Now;
					// Builds a composite format item. For precision 3 this is "{0:f3}", giving
					// values such as 2.500.
					string formatString = "{" + string.Format("0:f{0}",precision) + "}";
					string line = "";
					// Start of the ring: for a full 1000-column buffer with m_endOfBuffer 250,
					// reading starts at column 250 and wraps after 999.
					int index = m_endOfBuffer - m_numberOfPoints;
					if(index < 0)
					{
						index = m_endOfBuffer;
					}

					int idx = index;
					if(m_xVals.GetLength(0) == m_yValues.GetLength(0))
					{
						for(int i = 0; i < m_numberOfPoints; i++)
						{
							line = "";
							for(int j = 0; j < m_plotCount; j++)
							{
								if(m_xAxis.LabelFormat == LabelFormat.DateTime)
								{
									try
									{
										dt = new DateTime((long)m_xVals[j, idx]);
										line = line + dt.ToString(dateFormat) + delimiter + " ";
									}
									catch
									{}
								}
								else
								{
									line = line + string.Format(formatString, m_xVals[j, idx]) + delimiter + " ";
								}
								line = line + string.Format(formatString, m_yValues[j, idx]) + delimiter + " ";
							}
							// Drops the trailing delimiter and space. With delimiter "," a line
							// reads "1.000, 2.500" rather than ending in ", ".
							line = line.Remove(line.Length - (delimiter.Length + 1), (delimiter.Length + 1));
							sw.WriteLine(line);
							idx++;
							if(idx >= m_bufferSize)
							{
								idx = 0;
							}
						}
					}
					else
					{
						// This layout walks every buffer column rather than only the filled ones.
						for(int i = 0; i < m_yValues.GetLength(1); i++)
						{
							if(m_xAxis.LabelFormat == LabelFormat.DateTime)
							{
								try
								{
									dt = new DateTime((long)m_xVals[0, idx]);
									line = dt.ToString(dateFormat) + delimiter + " ";
								}
								catch
								{}
							}
							else
							{
								line = string.Format(formatString, m_xVals[0, idx]) + delimiter + " ";
							}
							for(int j = 0; j < m_yValues.GetLength(0); j++)
							{
								line = line + string.Format(formatString, m_yValues[j, idx]) + delimiter + " ";
							}
							line = line.Remove(line.Length - (delimiter.Length + 1), (delimiter.Length + 1));
							sw.WriteLine(line);
							idx++;
							if(idx >= m_bufferSize)
							{
								idx = 0;
							}
						}
					}
				}
				finally
				{
					sw.Close();
				}
			}
		}

		public void SaveToImageFile(string file, short bits)
		{
			// Delegates to BitmapFile using the control's current size and the requested bits per
			// pixel.
			BitmapFile.SaveToFile(this, file, bits, Width, Height);
		}
			
		public void ZoomOut()
		{
			this.miZoomOut_Click(this, null);
		}

		public void ZoomNormal()
		{
			this.miZoomNormal_Click(this, null);
		}

		/// <summary>
		/// Only resets the ring counters; stored values stay in the arrays and are overwritten by
		/// later AddPoint calls.
		/// </summary>
		public void Clear()
		{
			m_numberOfPoints = 0;
			m_endOfBuffer = 0;
			Refresh();
		}

		/// <summary>
		/// Moves a visible marker to an X value given in axis units, clamped to the axis range. The
		/// old line is erased and the new one drawn by XOR on the window DC, and the new cursor
		/// values are reported. For plot X 50, width 500, axis 0..1000 and value 250: 0.5 pixels
		/// per unit puts the marker at pixel 175.
		/// </summary>
		public void SetMarkerPosition(int MarkerIndex, double XValue)
		{
			if(m_Markers != null && MarkerIndex < m_Markers.Length && m_Markers[MarkerIndex].Visible)
			{
				XValue = Math.Min(Math.Max(XValue, this.XAxis.MinValue), this.XAxis.MaxValue);
				double pixelScaleFactor = (m_plotRectangle.Right - m_plotRectangle.Left) / (m_xAxis.MaxValue - m_xAxis.MinValue);
				int xPos = m_plotRectangle.X + (int)(pixelScaleFactor * (XValue - m_xAxis.MinValue));
				// The first call erases the marker at its current position, because NOT-XOR
				// drawing over it restores the pixels.
				DrawMarker(m_plotRectangle, ref m_Markers[MarkerIndex].XPosition, MarkerIndex + 1, m_Markers[MarkerIndex].Color);
				m_Markers[MarkerIndex].XPosition = xPos;
				DrawMarker(m_plotRectangle, ref m_Markers[MarkerIndex].XPosition, MarkerIndex + 1, m_Markers[MarkerIndex].Color);
				m_Markers[MarkerIndex].Rect = new Rectangle(m_Markers[MarkerIndex].XPosition - 3, m_plotRectangle.Bottom, 7, 7);
				CalculateCursorValues(m_Markers[MarkerIndex].XPosition);
				m_Markers[MarkerIndex].RaiseMarkerChanged(m_CursorValues);							
			}
		}

		/// <summary>
		/// Same as the numeric overload, with the DateTime converted to Ticks to match how date X
		/// values are stored.
		/// </summary>
		public void SetMarkerPosition(int MarkerIndex, DateTime XValue)
		{
			if(m_Markers != null && MarkerIndex < m_Markers.Length && m_Markers[MarkerIndex].Visible)
			{
				long dt = XValue.Ticks;
				double d = Math.Min(Math.Max((double)dt, this.XAxis.MinValue), this.XAxis.MaxValue);
				double pixelScaleFactor = (m_plotRectangle.Right - m_plotRectangle.Left) / (m_xAxis.MaxValue - m_xAxis.MinValue);
				int xPos = m_plotRectangle.X + (int)(pixelScaleFactor * (d - m_xAxis.MinValue));
				DrawMarker(m_plotRectangle, ref m_Markers[MarkerIndex].XPosition, MarkerIndex + 1, m_Markers[MarkerIndex].Color);
				m_Markers[MarkerIndex].XPosition = xPos;
				DrawMarker(m_plotRectangle, ref m_Markers[MarkerIndex].XPosition, MarkerIndex + 1, m_Markers[MarkerIndex].Color);
				m_Markers[MarkerIndex].Rect = new Rectangle(m_Markers[MarkerIndex].XPosition - 3, m_plotRectangle.Bottom, 7, 7);
				CalculateCursorValues(m_Markers[MarkerIndex].XPosition);
				m_Markers[MarkerIndex].RaiseMarkerChanged(m_CursorValues);							
			}
		}
		#endregion

		#region internal functions
		/// <summary>
		/// Repaint hook for sub-objects. Legend, grid, border and title changes repaint. Marker
		/// changes also re-report each visible marker's values. Axis changes repaint only when not
		/// caused by autoscaling.
		/// </summary>
		public void SubComponentChanged(Type type)
		{
			if(type == typeof(Legend) || type == typeof(Grid) || type == typeof(Border) || type == typeof(Title))
			{
				Refresh();
				return;
			}
			else if(type == typeof(Marker))
			{
				Refresh();
				if(m_Markers != null)
				{
					for(int i = 0; i < m_Markers.Length; i++)
					{
						if(m_Markers[i] != null && m_Markers[i].Visible)
						{
							CalculateCursorValues(m_Markers[i].XPosition);
							m_Markers[i].RaiseMarkerChanged(m_CursorValues);							
						}
					}
				}
			}
			else if(type == typeof(XAxis) || type == typeof(YAxis))
			{
				if(!m_bScaling)
				{
					Refresh();
				}
			}
		}
		#endregion

		#region private functions
		/// <summary>
		/// Rescales the X axis when X auto-scaling is on, then each Y axis whose flag is set. Plots
		/// with YAxisIndex 0 count toward the left axis and 1 toward the right.
		/// </summary>
		protected void ApplyAutoScaling()
		{
			ApplyXAxisAutoScaling();
			if(m_yLeftAutoScale || m_yRightAutoScale)
			{
				double min, max;
				if(m_yLeftAutoScale)
				{
					GetYMinMax(0, out min, out max);
					ApplyYAxisAutoScaling(this.YLeftAxis, min, max);
				}
				if(m_yRightAutoScale)
				{
					GetYMinMax(1, out min, out max);
					ApplyYAxisAutoScaling(this.YRightAxis, min, max);
				}
			}
		}

		/// <summary>
		/// gets the minumim and maxumum values of all plots assigned to the particular Y-Axis
		/// </summary>
		protected void GetYMinMax(int axis, out double min, out double max)
		{
			// Starts inverted, so if no visible plot on this axis has a non-NaN value, min stays
			// above max. ApplyYAxisAutoScaling then makes no change.
			min = double.MaxValue;
			max = double.MinValue;
			if(m_plotCount > 0 && m_yValues != null)
			{
				if(m_numberOfPoints > 0)
				{
					// find index to start of circular buffer
					int idx = m_endOfBuffer - m_numberOfPoints;
					if(idx < 0)
					{
						idx = m_endOfBuffer;
					}

					int i2 = 0;

					for(int i = 0; i < m_plotCount; i++)
					{
						// Only visible plots assigned to this axis take part; NaN gaps are
						// ignored.
						if(m_Plots[i].Visible && m_Plots[i].YAxisIndex == axis)
						{
							// set index to beginning of current data series
							i2 = idx;   
							for(int j = 0; j < m_numberOfPoints; j++)
							{
								if(i2 >= m_bufferSize)
								{
									i2 = 0;
								}
								if(!double.IsNaN(m_yValues[i, i2]))
								{
									min = Math.Min(m_yValues[i, i2], min);
									max = Math.Max(m_yValues[i, i2], max);
								}
								i2++;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// applys autoscaling to a given Y-axis
		/// </summary>
		protected void ApplyYAxisAutoScaling(ScrollAxis axis, double min, double max)
		{
			// Pins the lower limit to 0 for non-negative data, or to a rounded negative value,
			// then rounds the span up with CalcRange. For data 5..37: min 0, span 37, max 40. For
			// -12..20: min -15, span 35, max 20.
			if(m_plotCount > 0 && m_yValues != null && min <= max)
			{
				m_bScaling = true;
				// force a range from zero
				if(min >= 0)
				{
					min = 0;
				}
				else
				{
					min = -CalcRange(-min);
				}

				double range = max - min;
				// A flat series at zero gives min -1 and span 2, which CalcRange turns into 2.5,
				// so the axis spans -1..1.5.
				if(range == 0)
				{
					min--;
					range = 2;
				}
				max = this.CalcRange(range) + min;

				axis.SetMax(max);
				// Max is set before min.
				axis.SetMin(min);
				m_bScaling = false;
			}
		}

		/// <summary>
		/// calculates a reasonable range of numbers to display on graph
		/// </summary>
		protected double CalcRange(double range)
		{
			if(range <= 0)
			{
				return 0;
			}
			// For 37 the power is 1 and the unit is 10, so the leading value 3.7 has a fraction of
			// 0.7.
			double tenPower = Math.Floor(Math.Log10(range));
			double tenPowerNum = Math.Pow(10, tenPower);
			double numberOfOnes = Math.Floor(range / tenPowerNum);
			if(((range / tenPowerNum) - numberOfOnes) > 0.5)
			{
				numberOfOnes = numberOfOnes + 1;
			}
			else
			{
				numberOfOnes = numberOfOnes + 0.5;
			}
			return numberOfOnes * tenPowerNum;
		}

		/// <summary>
		/// scrolls xAxis to to newest data point
		/// </summary>
		protected void ScrollXAxis()
		{
			if(!m_xAutoScale && m_xVals != null)
			{
				if(m_numberOfPoints > 0)
				{
					if(m_xAxis.LabelFormat == LabelFormat.Normal)
					{
						double range = m_xAxis.MaxValue - m_xAxis.MinValue;
						// Only the maximum is auto-scaled; the minimum is then set from the saved
						// span.
						ApplyXAxisAutoScaling(true, false);

						m_xAxis.MinValue = m_xAxis.MaxValue - range;
					}
					else
					{
						TimeSpan span = m_xAxis.MaxDateValue - m_xAxis.MinDateValue;
						ApplyXAxisAutoScaling(true, false);
						m_xAxis.MinDateValue = m_xAxis.MaxDateValue.Subtract(span);
					}
				}
			}
		}
	
		/// <summary>
		/// applies autoscaling to X_Axis
		/// </summary>
		protected void ApplyXAxisAutoScaling()
		{
			if(m_xAutoScale && m_xVals != null)
			{
				if(m_numberOfPoints > 0)
				{
					ApplyXAxisAutoScaling(true, true);
				}
			}
		}

		/// <summary>
		/// applies autoscaling to X_Axis
		/// </summary>
		/// <param name="scaleMax">if true the axis's maximum value will be changed</param>
		/// <param name="scaleMin">if true the axis's minimum value will be changed</param>
		protected void ApplyXAxisAutoScaling(bool scaleMax, bool scaleMin)
		{
			m_bScaling = true;

			double min = double.MaxValue;
			double max = double.MinValue;
			// find index to start of circular buffer
			int idx = m_endOfBuffer - m_numberOfPoints;
			if(idx < 0)
			{
				idx = m_endOfBuffer;
			}
			// set index to beginning of current data series
			int i2 = 0;
			for(int i = 0; i < m_plotCount; i++)
			{
				i2 = idx;   
				for(int j = 0; j < m_numberOfPoints; j++)
				{
					if(i2 >= m_bufferSize)
					{
						i2 = 0;
					}
					min = Math.Min(m_xVals[i, i2], min);
					max = Math.Max(m_xVals[i, i2], max);
					i2++;
				}
			}
			if(min != max)
			{
				// If the old range is valid, the call order keeps the axis minimum below its
				// maximum between the two calls: raise max first when it exceeds the current min,
				// otherwise lower min first.
				if(max > m_xAxis.MinValue)
				{
					if(scaleMax)
					{
						m_xAxis.SetMax(max);
					}
					if(scaleMin)
					{
						m_xAxis.SetMin(min);
					}
				}
				else
				{
					if(scaleMin)
					{
						m_xAxis.SetMin(min);
					}
					if(scaleMax)
					{
						m_xAxis.SetMax(max);
					}
				}
			}
			else
			{
				// if scaling is zero we need to change something
				if(max == 0)
				{
					if(1 > m_xAxis.MinValue)
					{
						if(scaleMax)
						{
							m_xAxis.MaxValue = 1;
						}
						if(scaleMin)
						{
							m_xAxis.MinValue = -1;
						}
					}
					else
					{
						if(scaleMin)
						{
							m_xAxis.MinValue = -1;
						}
						if(scaleMax)
						{
							m_xAxis.MaxValue = 1;
						}
					}
				}
				else
				{
					// A single repeated X widens by 10% on each side, so X 50 gives 45..55.
					if(max + (0.1 * max) > m_xAxis.MinValue)
					{
						if(scaleMax)
						{
							m_xAxis.SetMax(max + (0.1 * max));
						}
						if(scaleMin)
						{
							m_xAxis.SetMin(min - (0.1 * min));
						}
					}
					else
					{
						if(scaleMin)
						{
							m_xAxis.SetMin(min - (0.1 * min));
						}
						if(scaleMax)
						{
							m_xAxis.SetMax(max + (0.1 * max));
						}
					}
				}
			}
			m_bScaling = false;
		}

		/// <summary>
		/// determines what the size of a given string will be when drawn
		/// </summary>
		protected SizeF GetLabelSize(Graphics g, string label, Font font)
		{
			return g.MeasureString(label, font);
		}

		/// <summary>
		/// draws Y-Axisses
		/// </summary>
		protected virtual void DrawYAxis(Graphics g)
		{
			// Uses the first left-axis label as a sample of the label height.
			int fontHeight = (int)GetLabelSize(g, m_yLeftAxis.Labels[0].ToString(), m_yLeftAxis.LabelFont).Height;
			int xAxisHeight = m_xAxis.GetAxisSize(g);
			m_plotRectangle.Y += fontHeight/2;
			m_plotRectangle.Height -= (fontHeight/2 + xAxisHeight);
			int yAxisWidth = m_yLeftAxis.GetAxisSize(g);
			int plotHeight = m_plotRectangle.Height;
			Rectangle yAxisRectangle = new Rectangle(m_plotRectangle.X, m_plotRectangle.Y, yAxisWidth, plotHeight);
			m_yLeftAxis.Draw(g, yAxisRectangle);
			m_plotRectangle.X = m_plotRectangle.X + yAxisRectangle.Width;
			m_plotRectangle.Width = m_plotRectangle.Width - yAxisRectangle.Width;
			m_yLeftAxisRectangle = yAxisRectangle;
			yAxisWidth = m_yRightAxis.GetAxisSize(g);
			yAxisRectangle = new Rectangle(m_plotRectangle.Right - yAxisWidth, m_plotRectangle.Y, yAxisWidth, plotHeight);
			m_yRightAxis.Draw(g, yAxisRectangle);
			m_yRightAxisRectangle = yAxisRectangle;
			m_plotRectangle.Width = m_plotRectangle.Width - yAxisRectangle.Width;
		}

		/// <summary>
		/// draws X-Axis
		/// </summary>
		protected virtual void DrawXAxis(Graphics g)
		{
			int xAxisHeight = m_xAxis.GetAxisSize(g);
			// Placed 2 pixels below the bottom of the left axis area and as wide as the plot, so
			// it must run after DrawYAxis.
			Rectangle xAxisRectangle = new Rectangle(m_plotRectangle.X, m_yLeftAxisRectangle.Bottom + 2, m_plotRectangle.Width, xAxisHeight);
			m_xAxis.Draw(g, xAxisRectangle);
			m_xAxisRectangle = xAxisRectangle;
		}

		/// <summary>
		/// draws grids for plot area
		/// </summary>
		protected virtual void DrawGrids(Graphics g)
		{
			// Minor lines are drawn before major ones so major lines lie on top. Tick positions
			// are pixel coordinates supplied by the axes from their last draw.
			Pen minorPen = new Pen(m_minorGrid.Color, m_minorGrid.LineThickness);
			Pen majorPen = new Pen(m_majorGrid.Color, m_majorGrid.LineThickness);

			if(m_minorGrid.HorizontalVisible)
			{
				// draw left Y-Axis minor grids
				if(m_yLeftAxis.Visible && m_yLeftAxis.MinorTickYValues != null)
				{
					foreach(float t in m_yLeftAxis.MinorTickYValues)
					{
						g.DrawLine(minorPen, m_plotRectangle.Left, (int)t, m_plotRectangle.Right, (int)t);
					}
				}
				// draw right Y-Axis minor grids
				if(m_yRightAxis.Visible && m_yRightAxis.MinorTickYValues != null)
				{
					foreach(float t in m_yRightAxis.MinorTickYValues)
					{
						g.DrawLine(minorPen, m_plotRectangle.Left, (int)t, m_plotRectangle.Right, (int)t);
					}
				}
			}
			// draw X-Axis minor vertical grids
			if(m_minorGrid.VerticalVisible && m_xAxis.MinorTickXValues != null)
			{
				foreach(float t in m_xAxis.MinorTickXValues)
				{
					g.DrawLine(minorPen, (int)t, m_plotRectangle.Top, (int)t, m_plotRectangle.Bottom);
				}
			}

			// draw left Y-Axis major grids
			if(m_majorGrid.HorizontalVisible)
			{
				if(m_yLeftAxis.Visible && m_yLeftAxis.MajorTickYValues != null)
				{
					foreach(float t in m_yLeftAxis.MajorTickYValues)
					{
						g.DrawLine(majorPen, m_plotRectangle.Left, (int)t, m_plotRectangle.Right, (int)t);
					}
				}
				// draw right Y-Axis major grids
				if(m_yRightAxis.Visible && m_yRightAxis.MajorTickYValues != null)
				{
					foreach(float t in m_yRightAxis.MajorTickYValues)
					{
						g.DrawLine(majorPen, m_plotRectangle.Left, (int)t, m_plotRectangle.Right, (int)t);
					}
				}
			}
			// draw X-Axis major vertical grids
			if(m_majorGrid.VerticalVisible && m_xAxis.MajorTickXValues != null)
			{
				foreach(float t in m_xAxis.MajorTickXValues)
				{
					g.DrawLine(majorPen, (int)t, m_plotRectangle.Top, (int)t, m_plotRectangle.Bottom);
				}
			}
			minorPen.Dispose();
			majorPen.Dispose();

		}
		
		/// <summary>
		/// loads colors and labels into legend
		/// </summary>
		protected virtual void SetLegendLabels()
		{
			m_Legend.SeriesColors = GetSeriesColors();
			if(m_Plots != null)
			{
				if(m_SeriesLabels.Length != m_maxPlots)
				{
					m_SeriesLabels = new string[m_maxPlots];
					m_SeriesLabelsVisible = new bool[m_maxPlots];
				}
				for(int i = 0; i < m_maxPlots; i++)
				{
					m_SeriesLabelsVisible[i] = m_Plots[i].Visible;
					m_SeriesLabels[i] = m_Plots[i].Name;
				}
			}
			m_Legend.LabelsVisible = m_SeriesLabelsVisible;
			m_Legend.Labels = m_SeriesLabels;

		}

		/// <summary>
		/// Result has one entry per plot slot; with no plots it stays at default colours.
		/// </summary>
		protected Color[] GetSeriesColors()
		{
			Color[] t = new Color[m_maxPlots];
			if(m_Plots != null)
			{
				for(int i = 0; i < m_maxPlots; i++)
				{
					t[i] = m_Plots[i].Color;
				}
			}
			return t;
		}
		
		/// <summary>
		/// draws the plot area and the data series of the graph
		/// </summary>
		protected void DrawPlots(Graphics g)
		{
			Rectangle r = m_plotRectangle;
			// save clip region to restore later
			Region oldClip = g.Clip;
			Rectangle r3 = r;
			// The extra pixel keeps the frame's right and bottom edges, which DrawRectangle places
			// one pixel past the fill, inside the clip.
			r3.Height += 1;
			r3.Width += 1;
			g.Clip = new Region(r3);
			Rectangle r2 = m_plotRectangle;				
			if(m_plotBackgroundGradient == Gradient.None)
			{
				// draw plot background
				SolidBrush brush = new SolidBrush(m_plotBackground);
				g.FillRectangle(brush, r2);
				brush.Dispose();
			}
			else if(this.Site !=null && this.Site.DesignMode)
			{
				if(!GraphicsHelper.GradientFillRect32(g, r2, m_plotBackground, 
					m_plotBackgroundGradientColor , m_plotBackgroundGradient == Gradient.Vertical))
				{
					SolidBrush brush = new SolidBrush(m_plotBackground);
					g.FillRectangle(brush, r2);
					brush.Dispose();
				}
			}				
			else
			{
				if(!GraphicsHelper.GradientFillRect(g, r2, m_plotBackground, 
					m_plotBackgroundGradientColor , m_plotBackgroundGradient == Gradient.Vertical))
				{
					SolidBrush brush = new SolidBrush(m_plotBackground);
					g.FillRectangle(brush, r2);
					brush.Dispose();
				}
			}
			if(m_plotBackgroundImage != null)
			{
				g.DrawImage(m_plotBackgroundImage, m_plotRectangle, new Rectangle(0,0, m_plotBackgroundImage.Width, m_plotBackgroundImage.Height), GraphicsUnit.Pixel);
			}
			Pen pen = new Pen(m_xAxis.TickLabelColor);
			g.DrawRectangle(pen, r2);
			pen.Dispose();
			DrawGrids(g);

			RaiseEvent(BeforePlotPaint, g, ClientRectangle);

			// draw the lines
			if(m_xVals != null && m_yValues != null)
			{
				// calculate "pixels per unit" for x and y values for xScale factor
				double x = (r.Right - r.Left) / (m_xAxis.MaxValue - m_xAxis.MinValue);
				if(double.IsInfinity(x))
				{
					x = m_xScaleFactor;
				}
				else
				{
					m_xScaleFactor = x;
				}
				double[] y = new double[2]{(r.Bottom - r.Top) / (m_yLeftAxis.MaxValue - m_yLeftAxis.MinValue),
					(r.Bottom - r.Top) / (m_yRightAxis.MaxValue - m_yRightAxis.MinValue)};
				if(double.IsInfinity(y[0]))
				{
					y[0] = m_yScaleFactor[0];
				}
				else
				{
					m_yScaleFactor[0] = y[0];
				}
				if(double.IsInfinity(y[1]))
				{
					y[1] = m_yScaleFactor[1];
				}
				else
				{
					m_yScaleFactor[1] = y[1];
				}

				if(m_xAxis.AxisType == AxisType.Normal && m_yLeftAxis.AxisType == AxisType.Normal && m_yRightAxis.AxisType == AxisType.Normal)
				{
					DrawLinePlots(g, r, x, y);
				}
				else
				{
					if(m_xAxis.AxisType == AxisType.Log)
					{
						// Log axes scale per decade instead: 500 pixels over 1..1000 spans three
						// decades, about 166.7 pixels each.
						x = (r.Right - r.Left) / (Math.Log10(m_xAxis.MaxValue) - Math.Log10(m_xAxis.MinValue));
					}
					if(m_yLeftAxis.AxisType == AxisType.Log)
					{
						y[0] = (r.Bottom - r.Top)  / (Math.Log10(m_yLeftAxis.MaxValue) - Math.Log10(m_yLeftAxis.MinValue));
					}
					if(m_yRightAxis.AxisType == AxisType.Log)
					{
						y[1] = (r.Bottom - r.Top)  / (Math.Log10(m_yRightAxis.MaxValue) - Math.Log10(m_yRightAxis.MinValue));
					}

					DrawCustomLinePlots(g, r, x, y);
				}
			}
			g.Clip = oldClip;
			m_plotRectangle = r;
		}

		/// <summary>
		/// draws the data series when all axes are of the normal type
		/// </summary>
		protected void DrawLinePlots(Graphics g, Rectangle plotRectangle, double xScaleFactor, double[] yScaleFactor)
		{
			if(m_numberOfPoints > 0)
			{
				double x1, y1, y2, m;
				// used for symbol drawing
				int xOffset = 0;
				int yOffset = 0;
				// used for symbol drawing
				Image symbolBitmap = null;
				double[] yMin = new double[2]{m_yLeftAxis.MinValue, m_yRightAxis.MinValue};
				//whether or not to connect current point to previous with a line
				bool drawLine = true;
				// index to first series
				int pointSeriesOffset = 0;
				// find index to start of circular buffer
				int pointOffset1 = m_endOfBuffer - m_numberOfPoints;
				if(pointOffset1 < 0)
				{
					pointOffset1 = m_endOfBuffer;
				}
				
				// will save the number of points to skip in case the points of the plots are different
				int pointOffset2 = 0;
				// Finds the last sample before the X axis minimum so the first line enters from
				// the left edge. For X values 80, 90, 95, 99, 100 and an axis minimum of 100, the
				// scan stops at 100, steps back to 99, and skips 3 samples.
				int startingIndex = 0;
				// find the first point of each plot that lies at or after the
				// start of the X-axis, so that plots with a different number
				// of points are not drawn off the window
				for(int j = 0; j < m_plotCount; j++)
				{
					if(m_Plots[j].Visible)
					{
						pointOffset2 = pointOffset1;
						for(int i = 1; i < m_numberOfPoints; i++)
						{
							pointOffset2++;
							if(pointOffset2 >= m_bufferSize)
							{
								pointOffset2 = 0;
							}
							if(m_xVals[pointSeriesOffset, pointOffset2] >= m_xAxis.MinValue)
							{
								pointOffset2--;
								if(pointOffset2 < 0)
								{
									pointOffset2 = m_bufferSize - 1;
								}
								startingIndex = Math.Max(startingIndex, i - 1);
								break;
							}
						}	
						// X rows advance with each plot but stop at the last row, so a single X
						// row is shared by all plots.
						pointSeriesOffset = Math.Min(pointSeriesOffset + 1, (m_xVals.GetLength(0) - 1));
					}
				}
				// Drawing for every plot starts at this buffer column, and the point count drops
				// by the largest skip found.
				pointOffset1 = pointOffset2;
				int numPoints = m_numberOfPoints - startingIndex;
				
				pointSeriesOffset = 0;

				for(int j = 0; j < m_plotCount; j++)
				{
					drawLine = true;
					if(m_Plots[j].Visible)
					{
						if(m_Plots[j].PlotType !=  PlotType.Line)
						{
							m_Plots[j].SetSymbol(m_plotBackground);
							symbolBitmap = m_Plots[j].SymbolBitmap;
							if(symbolBitmap != null)
							{
								xOffset = symbolBitmap.Width / 2;
								yOffset = symbolBitmap.Height / 2;
							}
						}

						x1 = (plotRectangle.X + (xScaleFactor * (m_xVals[pointSeriesOffset, pointOffset1] - m_xAxis.MinValue)));
						// Y pixels count up from the plot bottom using the scale and minimum of
						// the plot's own axis. Axis index 0 is left and 1 is right.
						m = yScaleFactor[m_Plots[j].YAxisIndex];
						y1 = plotRectangle.Bottom - (m * (m_yValues[j, pointOffset1] - yMin[m_Plots[j].YAxisIndex]));

						double newX = x1;
						double newY = y1;
						Point newPoint = new Point((int)newX, (int)newY);
						// draw symbols if selected
						if(newX >= plotRectangle.Left && newX <= plotRectangle.Right && newY >= plotRectangle.Top && newY <= plotRectangle.Bottom)
						{
							if(m_Plots[j].PlotType !=  PlotType.Line)
							{
								Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
								try
								{
									g.DrawImage(m_Plots[j].SymbolBitmap, symbolPoint.X, symbolPoint.Y);
								}
								catch(Exception){}
							}
						}
						if(!m_Plots[j].LowAlarmEnable && !m_Plots[j].HighAlarmEnable)
						{
							Color plotColor = m_Plots[j].Color;
							Pen plotPen = new Pen(plotColor, m_Plots[j].LineWidth);
							try
							{
								pointOffset2 = pointOffset1;
								for(int i = 1; i < numPoints; i++)
								{
									pointOffset2++;
									if(pointOffset2 >= m_bufferSize)
									{
										pointOffset2 = 0;
									}
									Point oldPoint = new Point((int)newX, (int)newY);
									newX = (plotRectangle.X + (xScaleFactor * (m_xVals[pointSeriesOffset, pointOffset2] - m_xAxis.MinValue)));
									// Samples are taken to increase in X, so the first one past
									// the right edge ends this series.
									if(newX > plotRectangle.Right)
									{
										break;
									}

									if(double.IsNaN(m_yValues[j, pointOffset2]))
									{
										// A NaN sample is skipped. The next valid point gets its
										// symbol but no line back to the previous point, which
										// leaves a gap.
										drawLine = false; 
									}
									else
									{
										m = yScaleFactor[m_Plots[j].YAxisIndex];
										y2 = plotRectangle.Bottom - (m * (m_yValues[j, pointOffset2] - yMin[m_Plots[j].YAxisIndex]));
										newY = y2;
										newPoint = new Point((int)newX, (int)newY);
										if(drawLine)
										{

											if(m_Plots[j].PlotType !=  PlotType.Line && symbolBitmap != null)
											{
												// draw symbols if selected
												Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
												try
												{
													g.DrawImage(symbolBitmap, symbolPoint.X, symbolPoint.Y);
												}
												catch(Exception){}
											}
											if(m_Plots[j].PlotType != PlotType.Symbols)
											{
												g.DrawLine(plotPen, oldPoint.X, oldPoint.Y, newPoint.X, newPoint.Y); 
											}
										} 
										else if(m_Plots[j].PlotType !=  PlotType.Line && symbolBitmap != null)
										{
											// draw symbols if selected
											Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
											try
											{
												g.DrawImage(symbolBitmap, symbolPoint.X, symbolPoint.Y);
											}
											catch(Exception){}
										}
										drawLine = true;
									}
								}
							}
							finally
							{
								plotPen.Dispose();
							}
						}
						else
						{
							// Alarm limits are converted to pixel rows with the scale factor m of
							// this plot's axis. A disabled limit is placed one pixel outside the
							// plot so no segment crosses it.
							int lowAlarmPosition;
							if(m_Plots[j].LowAlarmEnable)
							{
								lowAlarmPosition = plotRectangle.Bottom - (int)(m * (m_Plots[j].LowAlarmValue - yMin[m_Plots[j].YAxisIndex]));
							}
							else
							{
								lowAlarmPosition = plotRectangle.Bottom + 1;
							}
							int highAlarmPosition;
							if(m_Plots[j].HighAlarmEnable)
							{
								highAlarmPosition = plotRectangle.Bottom - (int)(m * (m_Plots[j].HighAlarmValue - yMin[m_Plots[j].YAxisIndex]));
							}
							else
							{
								highAlarmPosition = plotRectangle.Top - 1;
							}
							Color plotColor = m_Plots[j].Color;
							Pen plotPen = new Pen(plotColor, m_Plots[j].LineWidth);
							Pen lowAlarmPen = new Pen(m_Plots[j].LowAlarmColor, m_Plots[j].LineWidth);
							Pen highAlarmPen = new Pen(m_Plots[j].HighAlarmColor, m_Plots[j].LineWidth);
							try
							{
								pointOffset2 = pointOffset1;
								for(int i = 1; i < numPoints; i++)
								{
									pointOffset2++;
									if(pointOffset2 >= m_bufferSize)
									{
										pointOffset2 = 0;
									}
									Point oldPoint = new Point((int)newX, (int)newY);
									newX = (plotRectangle.X + (xScaleFactor * (m_xVals[pointSeriesOffset, pointOffset2] - m_xAxis.MinValue)));
									if(newX > plotRectangle.Right)
									{
										break;
									}

									if(double.IsNaN(m_yValues[j, pointOffset2]))
									{
										drawLine = false; 
									}
									else
									{
										m = yScaleFactor[m_Plots[j].YAxisIndex];
										y2 = plotRectangle.Bottom - (m * (m_yValues[j, pointOffset2] - yMin[m_Plots[j].YAxisIndex]));
										newY = y2;
										newPoint = new Point((int)newX, (int)newY);
										if(drawLine)
										{

											if(m_Plots[j].PlotType !=  PlotType.Line && symbolBitmap != null)
											{
												// draw symbols if selected
												Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
												try
												{
													g.DrawImage(symbolBitmap, symbolPoint.X, symbolPoint.Y);
												}
												catch(Exception){}
											}
											if(m_Plots[j].PlotType != PlotType.Symbols)
											{
												try
												{
													DrawAlarmLine(g, plotPen, lowAlarmPen, highAlarmPen, oldPoint, 
														newPoint, lowAlarmPosition, highAlarmPosition, AxisType.Normal);
												}
												catch(Exception){}
											}
										} 
										else if(m_Plots[j].PlotType !=  PlotType.Line && symbolBitmap != null)
										{
											// draw symbols if selected
											Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
											try
											{
												g.DrawImage(symbolBitmap, symbolPoint.X, symbolPoint.Y);
											}
											catch(Exception){}

										}
										drawLine = true;
									}
								}
							}
							finally
							{
								plotPen.Dispose();
								lowAlarmPen.Dispose();
								highAlarmPen.Dispose();
							}
						}
					}
					pointSeriesOffset = Math.Min(pointSeriesOffset + 1, (m_xVals.GetLength(0) - 1));
				}
			}
		}

		/// <summary>
		/// draws the data series when an axis is inverted or logarithmic
		/// </summary>
		protected void DrawCustomLinePlots(Graphics g, Rectangle plotRectangle, double xScaleFactor, double[] yScaleFactor)
		{
			// Starting coordinates are used if the first sample cannot be mapped on a log axis.
			double x1 = plotRectangle.X;
			double y1 = plotRectangle.Bottom;
			if(m_numberOfPoints > 0)
			{
				double m;
				// used for symbol drawing
				int xOffset = 0;
				int yOffset = 0;
				Image symbolBitmap = null;
				//whether or not to connect current point to previous with a line
				bool drawLine = true;
				double[] yMin = new double[2]{m_yLeftAxis.MinValue, m_yRightAxis.MinValue};
				AxisType[] yAxisTypes = new AxisType[2]{m_yLeftAxis.AxisType, m_yRightAxis.AxisType};
				// index to first series
				int pointSeriesOffset = 0;
				// find index to start of circular buffer
				int pointOffset1 = m_endOfBuffer - m_numberOfPoints;
				if(pointOffset1 < 0)
				{
					pointOffset1 = m_endOfBuffer;
				}

				int pointOffset2 = 0;
				int startingIndex = 0;
				for(int j = 0; j < m_plotCount; j++)
				{
					if(m_Plots[j].Visible)
					{
						pointOffset2 = pointOffset1;
						for(int i = 1; i < m_numberOfPoints; i++)
						{
							pointOffset2++;
							if(pointOffset2 >= m_bufferSize)
							{
								pointOffset2 = 0;
							}
							if(m_xVals[pointSeriesOffset, pointOffset2] >= m_xAxis.MinValue)
							{
								pointOffset2--;
								if(pointOffset2 < 0)
								{
									pointOffset2 = m_bufferSize - 1;
								}
								startingIndex = Math.Max(startingIndex, i - 1);
								break;
							}
						}
						pointSeriesOffset = Math.Min(pointSeriesOffset + 1, (m_xVals.GetLength(0) - 1));
					}
				}
				pointOffset1 = pointOffset2;
				int numPoints = m_numberOfPoints - startingIndex;

				pointSeriesOffset = 0;

				for(int j = 0; j < m_plotCount; j++)
				{
					drawLine = true;
					if(m_Plots[j].Visible)
					{
						if(m_Plots[j].PlotType != PlotType.Line)
						{
							m_Plots[j].SetSymbol(m_plotBackground);
							symbolBitmap = m_Plots[j].SymbolBitmap;
							if(symbolBitmap != null)
							{
								xOffset = symbolBitmap.Width / 2;
								yOffset = symbolBitmap.Height / 2;
							}
						}

						switch(m_xAxis.AxisType)
						{
							case AxisType.Normal:
								x1 = plotRectangle.X + xScaleFactor * (m_xVals[pointSeriesOffset, pointOffset1] - m_xAxis.MinValue);
								break;
							case AxisType.Inverted:
								x1 = plotRectangle.Right - xScaleFactor * (m_xVals[pointSeriesOffset, pointOffset1] - m_xAxis.MinValue);
								break;
							case AxisType.Log:
								if(m_xVals[pointSeriesOffset, pointOffset1] > 0)
								{
									x1 = plotRectangle.X + (float)(xScaleFactor * (Math.Log10(m_xVals[pointSeriesOffset, pointOffset1]) - Math.Log10(m_xAxis.MinValue)));
								}
								break;
						}
						m = yScaleFactor[m_Plots[j].YAxisIndex];
						switch(yAxisTypes[m_Plots[j].YAxisIndex])
						{
							case AxisType.Normal:
								y1 = plotRectangle.Bottom - m * (m_yValues[j, pointOffset1] - yMin[m_Plots[j].YAxisIndex]);
								break;
							case AxisType.Inverted:
								y1 = plotRectangle.Top + m * (m_yValues[j, pointOffset1] - yMin[m_Plots[j].YAxisIndex]);
								break;
							case AxisType.Log:
								if(m_yValues[j, pointOffset1] > 0)
								{
									y1 = plotRectangle.Bottom - m * (Math.Log10(m_yValues[j, pointOffset1]) - Math.Log10(yMin[m_Plots[j].YAxisIndex]));
								}
								break;
						}

						double newX = x1;
						double newY = y1;
						Point newPoint = new Point((int)newX, (int)newY);
						// draw symbols if selected
						if(m_Plots[j].PlotType != PlotType.Line)
						{
							Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
							g.DrawImage(m_Plots[j].SymbolBitmap, symbolPoint.X, symbolPoint.Y);
						}
						if(!m_Plots[j].LowAlarmEnable && !m_Plots[j].HighAlarmEnable)
						{
							Color plotColor = m_Plots[j].Color;
							Pen plotPen = new Pen(plotColor, m_Plots[j].LineWidth);
							try
							{
								pointOffset2 = pointOffset1;
								for(int i = 1; i < numPoints; i++)
								{
									pointOffset2++;
									if(pointOffset2 >= m_bufferSize)
									{
										pointOffset2 = 0;
									}
									Point oldPoint = new Point((int)newX, (int)newY);
									// Here the cut-off is tested on the X value itself rather than
									// on its pixel, since an inverted axis moves pixels leftward.
									if(m_xVals[pointSeriesOffset, pointOffset2] > m_xAxis.MaxValue)
									{
										break;
									}
									switch(m_xAxis.AxisType)
									{
										case AxisType.Normal:
											newX = plotRectangle.X + xScaleFactor * (m_xVals[pointSeriesOffset, pointOffset2] - m_xAxis.MinValue);
											break;
										case AxisType.Inverted:
											newX = plotRectangle.Right - xScaleFactor * (m_xVals[pointSeriesOffset, pointOffset2] - m_xAxis.MinValue);
											break;
										case AxisType.Log:
											if(m_xVals[pointSeriesOffset, pointOffset2] > 0)
											{
												newX = plotRectangle.X + xScaleFactor * (Math.Log10(m_xVals[pointSeriesOffset, pointOffset2]) - Math.Log10(m_xAxis.MinValue));
											}
											else
											{
												newX = plotRectangle.X;
											}
											break;
									}

									if(double.IsNaN(m_yValues[j, pointOffset2]))
									{
										drawLine = false;
									}
									else
									{
										switch(yAxisTypes[m_Plots[j].YAxisIndex])
										{
											case AxisType.Normal:
												newY = plotRectangle.Bottom - m * (m_yValues[j, pointOffset2] - yMin[m_Plots[j].YAxisIndex]);
												break;
											case AxisType.Inverted:
												newY = plotRectangle.Top + m * (m_yValues[j, pointOffset2] - yMin[m_Plots[j].YAxisIndex]);
												break;
											case AxisType.Log:
												if(m_yValues[j, pointOffset2] > 0)
												{
													newY = plotRectangle.Bottom - m * (Math.Log10(m_yValues[j, pointOffset2]) - Math.Log10(yMin[m_Plots[j].YAxisIndex]));
												}
												else
												{
													newY = plotRectangle.Bottom;
												}
												break;
										}
										newPoint = new Point((int)newX, (int)newY);
										if(drawLine)
										{
											if(m_Plots[j].PlotType != PlotType.Line && symbolBitmap != null)
											{
												// draw symbols if selected
												Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
												g.DrawImage(symbolBitmap, symbolPoint.X, symbolPoint.Y);
											}
											if(m_Plots[j].PlotType != PlotType.Symbols)
											{
												g.DrawLine(plotPen, oldPoint.X, oldPoint.Y, newPoint.X, newPoint.Y);
											}
										}
										else if(m_Plots[j].PlotType != PlotType.Line && symbolBitmap != null)
										{
											// draw symbols if selected
											Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
											g.DrawImage(symbolBitmap, symbolPoint.X, symbolPoint.Y);
										}
										drawLine = true;
									}
								}
							}
							finally
							{
								plotPen.Dispose();
							}
						}
						else
						{
							// Disabled limits sit just outside the plot. On an inverted axis low
							// values are drawn at the top, so the low limit goes above the top and
							// the high limit below the bottom.
							int lowAlarmPosition = yAxisTypes[m_Plots[j].YAxisIndex] == AxisType.Inverted ? plotRectangle.Top - 1 : plotRectangle.Bottom + 1;
							if(m_Plots[j].LowAlarmEnable)
							{
								switch(yAxisTypes[m_Plots[j].YAxisIndex])
								{
									case AxisType.Normal:
										lowAlarmPosition = plotRectangle.Bottom - (int)(m * (m_Plots[j].LowAlarmValue - yMin[m_Plots[j].YAxisIndex]));
										break;
									case AxisType.Inverted:
										lowAlarmPosition = plotRectangle.Top + (int)(m * (m_Plots[j].LowAlarmValue - yMin[m_Plots[j].YAxisIndex]));
										break;
									case AxisType.Log:
										if(m_Plots[j].LowAlarmValue > 0)
										{
											lowAlarmPosition = plotRectangle.Bottom - (int)(m * (Math.Log10(m_Plots[j].LowAlarmValue) - Math.Log10(yMin[m_Plots[j].YAxisIndex])));
										}
										break;
								}
							}
							int highAlarmPosition = yAxisTypes[m_Plots[j].YAxisIndex] == AxisType.Inverted ? plotRectangle.Bottom + 1 : plotRectangle.Top - 1;
							if(m_Plots[j].HighAlarmEnable)
							{
								switch(yAxisTypes[m_Plots[j].YAxisIndex])
								{
									case AxisType.Normal:
										highAlarmPosition = plotRectangle.Bottom - (int)(m * (m_Plots[j].HighAlarmValue - yMin[m_Plots[j].YAxisIndex]));
										break;
									case AxisType.Inverted:
										highAlarmPosition = plotRectangle.Top + (int)(m * (m_Plots[j].HighAlarmValue - yMin[m_Plots[j].YAxisIndex]));
										break;
									case AxisType.Log:
										if(m_Plots[j].HighAlarmValue > 0)
										{
											highAlarmPosition = plotRectangle.Bottom - (int)(m * (Math.Log10(m_Plots[j].HighAlarmValue) - Math.Log10(yMin[m_Plots[j].YAxisIndex])));
										}
										break;
								}
							}
							Color plotColor = m_Plots[j].Color;
							Pen plotPen = new Pen(plotColor, m_Plots[j].LineWidth);
							Pen lowAlarmPen = new Pen(m_Plots[j].LowAlarmColor, m_Plots[j].LineWidth);
							Pen highAlarmPen = new Pen(m_Plots[j].HighAlarmColor, m_Plots[j].LineWidth);
							try
							{
								pointOffset2 = pointOffset1;
								for(int i = 1; i < numPoints; i++)
								{
									pointOffset2++;
									if(pointOffset2 >= m_bufferSize)
									{
										pointOffset2 = 0;
									}
									Point oldPoint = new Point((int)newX, (int)newY);
									if(m_xVals[pointSeriesOffset, pointOffset2] > m_xAxis.MaxValue)
									{
										break;
									}
									switch(m_xAxis.AxisType)
									{
										case AxisType.Normal:
											newX = plotRectangle.X + xScaleFactor * (m_xVals[pointSeriesOffset, pointOffset2] - m_xAxis.MinValue);
											break;
										case AxisType.Inverted:
											newX = plotRectangle.Right - xScaleFactor * (m_xVals[pointSeriesOffset, pointOffset2] - m_xAxis.MinValue);
											break;
										case AxisType.Log:
											if(m_xVals[pointSeriesOffset, pointOffset2] > 0)
											{
												newX = plotRectangle.X + xScaleFactor * (Math.Log10(m_xVals[pointSeriesOffset, pointOffset2]) - Math.Log10(m_xAxis.MinValue));
											}
											else
											{
												newX = plotRectangle.X;
											}
											break;
									}

									if(double.IsNaN(m_yValues[j, pointOffset2]))
									{
										drawLine = false;
									}
									else
									{
										switch(yAxisTypes[m_Plots[j].YAxisIndex])
										{
											case AxisType.Normal:
												newY = plotRectangle.Bottom - m * (m_yValues[j, pointOffset2] - yMin[m_Plots[j].YAxisIndex]);
												break;
											case AxisType.Inverted:
												newY = plotRectangle.Top + m * (m_yValues[j, pointOffset2] - yMin[m_Plots[j].YAxisIndex]);
												break;
											case AxisType.Log:
												if(m_yValues[j, pointOffset2] > 0)
												{
													newY = plotRectangle.Bottom - m * (Math.Log10(m_yValues[j, pointOffset2]) - Math.Log10(yMin[m_Plots[j].YAxisIndex]));
												}
												else
												{
													newY = plotRectangle.Bottom;
												}
												break;
										}
										newPoint = new Point((int)newX, (int)newY);
										if(drawLine)
										{
											if(m_Plots[j].PlotType != PlotType.Line && symbolBitmap != null)
											{
												// draw symbols if selected
												Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
												g.DrawImage(symbolBitmap, symbolPoint.X, symbolPoint.Y);
											}
											if(m_Plots[j].PlotType != PlotType.Symbols)
											{
												DrawAlarmLine(g, plotPen, lowAlarmPen, highAlarmPen, oldPoint,
													newPoint, lowAlarmPosition, highAlarmPosition, yAxisTypes[m_Plots[j].YAxisIndex]);
											}
										}
										else if(m_Plots[j].PlotType != PlotType.Line && symbolBitmap != null)
										{
											// draw symbols if selected
											Point symbolPoint = new Point(newPoint.X - xOffset, newPoint.Y - yOffset);
											g.DrawImage(symbolBitmap, symbolPoint.X, symbolPoint.Y);
										}
										drawLine = true;
									}
								}
							}
							finally
							{
								plotPen.Dispose();
								lowAlarmPen.Dispose();
								highAlarmPen.Dispose();
							}
						}
					}
					pointSeriesOffset = Math.Min(pointSeriesOffset + 1, (m_xVals.GetLength(0) - 1));
				}
			}
		}

		/// <summary>
		/// Draws one segment coloured by zone. Beyond the low limit uses lowPen, between the limits
		/// uses plotPen, and beyond the high limit uses highPen. The segment is split where it
		/// crosses a limit. For non-inverted axes a larger Y is a lower value. For example, with
		/// low limit at y 150 and high at y 50, the segment (0,200)-(100,100) is drawn with lowPen
		/// to (50,150) and with plotPen from there.
		/// </summary>
		protected void DrawAlarmLine(Graphics g, Pen plotPen, Pen lowPen, Pen highPen, Point point1, 
			Point point2, int lowAlarm, int highAlarm, AxisType axisType)
		{
			int a;
			int b;
			if(axisType != AxisType.Inverted)
			{
				if(point1.Y > lowAlarm)
				{
					if(point2.Y > lowAlarm)
					{
						g.DrawLine(lowPen, point1.X, point1.Y, point2.X, point2.Y);
					}
					else if(point2.Y <= lowAlarm && point2.Y >= highAlarm)
					{
						a = Interpolate(point1, point2, lowAlarm);
						g.DrawLine(lowPen, point1.X, point1.Y, a, lowAlarm);
						g.DrawLine(plotPen, a, lowAlarm, point2.X, point2.Y);
					}
					else if(point2.Y < highAlarm)
					{
						a = Interpolate(point1, point2, lowAlarm);
						b = Interpolate(point1, point2, highAlarm);
						g.DrawLine(lowPen, point1.X, point1.Y, a, lowAlarm);
						g.DrawLine(plotPen, a, lowAlarm, b, highAlarm);
						g.DrawLine(highPen, b, highAlarm, point2.X, point2.Y);

					}
				}
				else if (point1.Y <= lowAlarm && point1.Y >= highAlarm)
				{
					if(point2.Y > lowAlarm)
					{
						a = Interpolate(point1, point2, lowAlarm);
						g.DrawLine(plotPen, point1.X, point1.Y, a, lowAlarm);
						g.DrawLine(lowPen, a, lowAlarm, point2.X, point2.Y);
					}
					else if(point2.Y <= lowAlarm && point2.Y >= highAlarm)
					{
						g.DrawLine(plotPen, point1.X, point1.Y, point2.X, point2.Y);
					}
					else if(point2.Y < highAlarm)
					{
						a = Interpolate(point1, point2, highAlarm);
						g.DrawLine(plotPen, point1.X, point1.Y, a, highAlarm);
						g.DrawLine(highPen, a, highAlarm, point2.X, point2.Y);
					}
				}
				else
				{
					if(point2.Y > lowAlarm)
					{
						a = Interpolate(point1, point2, lowAlarm);
						b = Interpolate(point1, point2, highAlarm);
						g.DrawLine(highPen, point1.X, point1.Y, b, highAlarm);
						g.DrawLine(plotPen, b, highAlarm, a, lowAlarm);
						g.DrawLine(lowPen, a, lowAlarm, point2.X, point2.Y);
					}
					else if(point2.Y <= lowAlarm && point2.Y >= highAlarm)
					{
						a = Interpolate(point1, point2, highAlarm);
						g.DrawLine(highPen, point1.X, point1.Y, a, highAlarm);
						g.DrawLine(plotPen, a, highAlarm, point2.X, point2.Y);
					}
					else if(point2.Y < highAlarm)
					{
						g.DrawLine(highPen, point1.X, point1.Y, point2.X, point2.Y);
					}
				}
			}
			else
			{
				if(point1.Y < lowAlarm)
				{
					if(point2.Y < lowAlarm)
					{
						g.DrawLine(lowPen, point1.X, point1.Y, point2.X, point2.Y);
					}
					else if(point2.Y >= lowAlarm && point2.Y <= highAlarm)
					{
						a = Interpolate(point1, point2, lowAlarm);
						g.DrawLine(lowPen, point1.X, point1.Y, a, lowAlarm);
						g.DrawLine(plotPen, a, lowAlarm, point2.X, point2.Y);
					}
					else if(point2.Y > highAlarm)
					{
						a = Interpolate(point1, point2, lowAlarm);
						b = Interpolate(point1, point2, highAlarm);
						g.DrawLine(lowPen, point1.X, point1.Y, a, lowAlarm);
						g.DrawLine(plotPen, a, lowAlarm, b, highAlarm);
						g.DrawLine(highPen, b, highAlarm, point2.X, point2.Y);
					}
				}
				else if(point1.Y >= lowAlarm && point1.Y <= highAlarm)
				{
					if(point2.Y < lowAlarm)
					{
						a = Interpolate(point1, point2, lowAlarm);
						g.DrawLine(plotPen, point1.X, point1.Y, a, lowAlarm);
						g.DrawLine(lowPen, a, lowAlarm, point2.X, point2.Y);
					}
					else if(point2.Y >= lowAlarm && point2.Y <= highAlarm)
					{
						g.DrawLine(plotPen, point1.X, point1.Y, point2.X, point2.Y);
					}
					else if(point2.Y > highAlarm)
					{
						a = Interpolate(point1, point2, highAlarm);
						g.DrawLine(plotPen, point1.X, point1.Y, a, highAlarm);
						g.DrawLine(highPen, a, highAlarm, point2.X, point2.Y);
					}
				}
				else
				{
					if(point2.Y < lowAlarm)
					{
						a = Interpolate(point1, point2, lowAlarm);
						b = Interpolate(point1, point2, highAlarm);
						g.DrawLine(highPen, point1.X, point1.Y, b, highAlarm);
						g.DrawLine(plotPen, b, highAlarm, a, lowAlarm);
						g.DrawLine(lowPen, a, lowAlarm, point2.X, point2.Y);
					}
					else if(point2.Y >= lowAlarm && point2.Y <= highAlarm)
					{
						a = Interpolate(point1, point2, highAlarm);
						g.DrawLine(highPen, point1.X, point1.Y, a, highAlarm);
						g.DrawLine(plotPen, a, highAlarm, point2.X, point2.Y);
					}
					else if(point2.Y > highAlarm)
					{
						g.DrawLine(highPen, point1.X, point1.Y, point2.X, point2.Y);
					}
				}
			}
		}
		
		/// <summary>
		/// determines where a line crossses a given y value
		/// </summary>
		protected int Interpolate(Point point1, Point point2, int y)
		{
			int x = point1.X + ((int)(((y - (double)point1.Y) * (point2.X - (double)point1.X)) / (point2.Y - (double)point1.Y)));
			return x;
		}
		
		/// <summary>
		/// Draws a marker line across the plot with a 7x7 circle handle below the plot bottom,
		/// matching the handle rectangle used for hit tests. Position -1 means unplaced: marker 1
		/// is put a third and marker 2 two thirds of the way across.
		/// </summary>
		protected void DrawMarker(Graphics g, Rectangle plotRectangle, ref int position, int marker, Color color)
		{
			if(position == -1)
			{
				position = plotRectangle.Left + ((marker * plotRectangle.Width) / 3);
			}
			Pen pen = new Pen(color);
			g.DrawLine(pen, position, plotRectangle.Top, position, plotRectangle.Bottom);
			g.DrawEllipse(pen, position-3, plotRectangle.Bottom, 7, 7);
			pen.Dispose();
		}

		/// <summary>
		/// Draws or erases a marker outside of painting by NOT-XOR on the window DC, so two calls
		/// at the same position cancel out. If no window handle is cached yet, capture is taken
		/// briefly so GetCapture returns this window.
		/// </summary>
		protected void DrawMarker(Rectangle plotRectangle, ref int position, int marker, Color color)
		{
			if(position == -1)
			{
				position = plotRectangle.Left + ((marker * plotRectangle.Width) / 3);
			}
			if(m_hWnd == IntPtr.Zero)
			{
				Capture = true;
				m_hWnd = GetCapture();
			}
			m_hPen = CreatePen(PenStyle.PS_SOLID, 1, ColorToWin32(color));
			m_hDC = GetDC(m_hWnd);
			m_hOldPen = SelectObject(m_hDC, m_hPen);
			SetROP2(m_hDC, ROP.R2_NOTXORPEN);

			DrawMarkerDrag(m_hDC, ref position);
			Capture = false;
			// Restores the previous pen, frees the created one and releases the DC, since each
			// call creates its own pen and DC.
			DeleteObject(SelectObject(m_hDC, m_hOldPen));
			ReleaseDC(m_hWnd, m_hDC);
		}

		/// <summary>
		/// Clamps the position to the plot's horizontal range and writes it back. It then draws the
		/// vertical line and an 8x8 circle just under the plot bottom with whatever pen and raster
		/// mode the DC has selected.
		/// </summary>
		private void DrawMarkerDrag(IntPtr hDC, ref int position)
		{
			if(position < m_plotRectangle.X)
			{
				position = m_plotRectangle.X;
			}
			if(position > m_plotRectangle.X + m_plotRectangle.Width)
			{
				position = m_plotRectangle.X + m_plotRectangle.Width;
			}
			IntPtr lpPoint = IntPtr.Zero;
			MoveToEx(hDC, position, m_plotRectangle.Top, lpPoint);
			LineTo(hDC, position, m_plotRectangle.Bottom);
			Ellipse(hDC, position - 4,  m_plotRectangle.Bottom, position + 4, m_plotRectangle.Bottom + 8);
		}

		/// <summary>
		/// Converts a pixel X into an axis value and fills m_CursorValues with that value and each
		/// plot's Y, using the nearest stored sample. Any exception leaves the array as filled so
		/// far.
		/// </summary>
		protected virtual void CalculateCursorValues(int pos)
		{
			if(m_xVals == null || m_yValues == null)
			{
				return;
			}
			try
			{
				m_CursorValues  = new object[m_plotCount + 1];
				double x = 1;
				if(m_xAxis.AxisType == AxisType.Inverted)
				{
					x = (m_xAxis.MaxValue - m_xAxis.MinValue) / m_plotRectangle.Width;
					m_CursorValues[0] = m_xAxis.MinValue + (m_plotRectangle.Right - pos) * x;
				}
				else if(m_xAxis.AxisType == AxisType.Normal)
				{
					// On a normal axis 0..1000 with plot X 50 and width 500, pixel 175 maps to
					// 250.
					x = (m_xAxis.MaxValue - m_xAxis.MinValue) / m_plotRectangle.Width;
					m_CursorValues[0] = m_xAxis.MinValue + (pos - m_plotRectangle.X) * x;
				}
				else if(m_xAxis.AxisType == AxisType.Log)
				{
					// On a log axis the fraction of the width selects a fraction of the decades:
					// halfway across 1..1000 gives 10^1.5, about 31.6.
					double x2 = (double)(pos - m_plotRectangle.X) / (double)m_plotRectangle.Width;
					x2 *= (Math.Log10(m_xAxis.MaxValue) - Math.Log10(m_xAxis.MinValue));
					x2 = Math.Pow(10, x2) * m_xAxis.MinValue;
					m_CursorValues[0] = x2;
				}
				GetYValues(ref m_CursorValues);
				if(m_xAxis.LabelFormat == LabelFormat.DateTime)
				{
					try
					{
						// Date axes store Ticks, so the snapped value is turned back into a
						// DateTime for event handlers.
						m_CursorValues[0] = new DateTime((long)(double)m_CursorValues[0]);
					}
					catch
					{}
				}
			}
			catch
			{}

		}
			/// <summary>
			/// takes a values for x and finds the closest x values and the associated y values in the 
			/// event that xVals and yVals are of different sizes
			/// </summary>
			protected void GetYValues(ref object[] values)
			{
				// Finds the column whose X is closest to the requested value, searching every
				// column of the buffer. Slot 0 is replaced by the X row 0 value at that column,
				// and the Y values at that column are placed after it. If there is one X row per
				// plot, each plot is searched on its own row. Otherwise a single search on row 0
				// is used for all plots.
				double x = (double)values[0];
				int index = -1;
				double temp = double.MaxValue;
				double temp2 = double.MaxValue;
				if(m_xVals.GetLength(0) == m_plotCount)
				{
					for(int j = 0; j < m_plotCount; j++)
					{
						index = -1;
						temp = double.MaxValue;
						temp2 = double.MaxValue;
						for(int i = 0; i < m_xVals.GetLength(1); i++)
						{
							temp = Math.Abs(x - m_xVals[j,i]);
							if(temp < temp2)
							{
								index = i;
								temp2 = temp;
							}
						}
						if(index != -1)
						{
							values[0] = m_xVals[0,index];
							try
							{
								// A plot row missing from m_yValues leaves its slot unset instead
								// of failing the whole lookup.
								values[j + 1] = m_yValues[j, index];
							}
							catch{}
						}
					}
				}
				else
				{
					for(int i = 0; i < m_xVals.GetLength(1); i++)
					{
						temp = Math.Abs(x - m_xVals[0,i]);
						if(temp < temp2)
						{
							index = i;
							temp2 = temp;
						}
					}
					if(index != -1)
					{
						values[0] = m_xVals[0,index];
						for(int j = 0; j < m_yValues.GetLength(0); j++)
						{
							try
							{
								values[j + 1] = m_yValues[j, index];
							}
							catch{}
						}
					}
				}
			}
		#endregion
	}
}
