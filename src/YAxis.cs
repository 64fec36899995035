/*
 * Draws a vertical axis to the left or right of a plot rectangle and records where its ticks and
 * scroll arrows fell. Draw checks visibility and placement, then DrawLeft or DrawRight paints in a
 * fixed order: the stacked title, minor ticks, major ticks, the axis line, optional scroll
 * triangles and the tick labels. Each visible paint rewrites m_minorTickYValues,
 * m_majorTickYValues, m_scrollUpRect and m_scrollDownRect. m_labels must already hold at least
 * major tick count plus two TickLabel entries, ordered bottom to top.
 */
namespace Dratalin.Trend
{
	using System;
	using System.Drawing;
	using System.ComponentModel;

	/// <summary>
	/// Summary description for YAxis.
	/// </summary>
	[TypeConverter(typeof(YAxisTypeConverter))]
	public class YAxis : ScrollAxis
	{
		/// <summary>
		/// Side the axis is drawn on. Draw paints nothing for a value other than Left or Right.
		/// </summary>
		protected AxisPlacement m_placement;

		public YAxis()
		{

		}


		public YAxis(AxisPlacement placement)
		{
			m_placement = placement;
		}


		public YAxis(double minValue, double maxValue, System.DateTime minDateValue, System.DateTime maxDateValue, int majTickCount,
			int minTickCount, System.Drawing.Color majTickColor, System.Drawing.Color minTickColor,
			System.Drawing.Color tickLabelColor, System.Drawing.Color labelColor, System.Drawing.Font labelFont,
			System.Drawing.Font tickLabelFont, int labelPrecision, string label, string dateFormat, LabelFormat labelFormat,
			AxisType axisType, bool visible, double scrollStep)
			: base(minValue, maxValue, minDateValue, maxDateValue, majTickCount, minTickCount, majTickColor, minTickColor,
			tickLabelColor, labelColor, labelFont, tickLabelFont, labelPrecision, label, dateFormat, labelFormat, axisType,
			visible, scrollStep)
		{
		}


		public YAxis(double minValue, double maxValue, System.DateTime minDateValue, System.DateTime maxDateValue, int majTickCount,
			int minTickCount, System.Drawing.Color majTickColor, System.Drawing.Color minTickColor,
			System.Drawing.Color tickLabelColor, System.Drawing.Color labelColor, System.Drawing.Font labelFont,
			System.Drawing.Font tickLabelFont, int labelPrecision, string label, string dateFormat, LabelFormat labelFormat,
			AxisType axisType, bool visible, double scrollStep, AxisPlacement placement)
			: base(minValue, maxValue, minDateValue, maxDateValue, majTickCount, minTickCount, majTickColor, minTickColor,
			tickLabelColor, labelColor, labelFont, tickLabelFont, labelPrecision, label, dateFormat, labelFormat, axisType,
			visible, scrollStep)
		{
			m_placement = placement;
		}


		/// <summary>
		/// Hidden from the property grid and code completion. The setter only stores the value, so
		/// the new side takes effect on the next Draw.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public AxisPlacement Placement
		{
			get
			{
				return m_placement;
			}
			set
			{
				m_placement = value;
			}
		}


		/// <summary>
		/// A hidden axis returns before any field is written, so the tick positions and scroll
		/// rectangles keep what the last visible paint left.
		/// </summary>
		internal override void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle rc)
		{
			if (!m_bVisible)
			{
				return;
			}
					
			if (m_placement == AxisPlacement.Left)
			{
				DrawLeft(g, rc);
			}
			if (m_placement == AxisPlacement.Right)
			{
				DrawRight(g, rc);
			}
		}


		protected virtual void DrawLeft(System.Drawing.Graphics g, System.Drawing.Rectangle rc)
		{
			// Runs first because DrawLabelLeft takes rc by ref and moves its left edge past the
			// vertical title, so the ticks and labels below are laid out in the narrowed
			// rectangle.
			DrawLabelLeft(g, ref rc);

			// With m_majorTickCount 4 and m_minorTickCount 1, this gives 5 major intervals, 2
			// minor steps per interval and 10 minor steps in all.
			int nTickCount = m_majorTickCount + 1;
			int nMinorTicksBetweenMajor = m_minorTickCount + 1;
			int nTickTotal = nMinorTicksBetweenMajor * nTickCount;

			int i;
			int nCharHeight = (int)GetLabelSize(g, Labels[0].ToString(), m_tickLabelFont).Height; 
			float nMaxLabelWidth = GetMaxLabelSize(g);
			float nCurrentY = rc.Top;
			// A 200 pixel tall rc with 10 steps gives 20 pixels between minor positions, starting
			// at rc.Top.
			float deltaY = (float)(rc.Bottom - rc.Top)/(float)(nTickTotal);
		
			// The axis line sits just right of the widest tick label. Minor ticks run rightward
			// from it for half a character height.
			float nLeft = rc.X + nMaxLabelWidth + 2;
			float nRight = (float)nLeft + nCharHeight/2;
			Pen minorPen = new Pen(m_minorTickColor);
			// Sized one past the steps drawn, so the last slot is never written here and stays 0,
			// as do the log slots skipped below.
			m_minorTickYValues = new float[nTickTotal + 1];

			if (m_axisType != AxisType.Log)
			{
				for (i=0; i < nTickTotal; i++)
				{
					m_minorTickYValues[i] = nCurrentY;
					// A position on a major tick is recorded but not drawn, because the major loop
					// draws a longer line there.
					if (i % nMinorTicksBetweenMajor != 0) //it's not major
					{
						g.DrawLine(minorPen, (int)nLeft, (int)(nCurrentY), (int)nRight, (int)nCurrentY);
					}
					nCurrentY += deltaY;
				}
			}
			else
			{
				float deltaValue;
				double logYValue;
				float bottom;
				// In log mode each major interval is one decade, deltaValue pixels tall, counted
				// upward from rc.Bottom. Decades are taken as nine indices each, whatever
				// m_minorTickCount is.
				deltaValue = (float)(rc.Bottom - rc.Top)/(float)(nTickCount);
				bottom = rc.Bottom;
				float tmpBottom = bottom;
				for (i=0; i < nTickTotal; i++)
				{
					// Every ninth index starts a new decade: it moves the base up by that many
					// decade heights and draws no tick.
					if (i % 9 == 0)
					{
						bottom = tmpBottom - deltaValue*(i/9);
						continue;
					}

					// Index k within a decade sits log10(k+1) of the way up. With deltaValue 40, k
					// = 1 gives about 0.301, which truncates to 12 pixels above the decade base.
					logYValue = System.Math.Log10(i%9 + 1);
					nCurrentY = bottom  - (int)(deltaValue*logYValue);
					m_minorTickYValues[i] = nCurrentY;
					g.DrawLine(minorPen, (int)nLeft, (int)(nCurrentY), (int)nRight, (int)nCurrentY);
				}

			}

			// The loop runs to nTickCount inclusive, so both rc.Top and rc.Bottom get a tick. For
			// example, 200 pixels and 5 intervals give six ticks 40 pixels apart.
			deltaY = (float)(rc.Bottom - rc.Top)/(float)(nTickCount);
			nCurrentY = rc.Top;
			nRight = (float)(nLeft + nCharHeight - 1);
			Pen majorPen = new Pen(m_majorTickColor);
			m_majorTickYValues = new float[nTickCount + 1];

			for (i=0; i <= nTickCount; i++)
			{
				m_majorTickYValues[i] = nCurrentY;
				g.DrawLine(majorPen, (int)nLeft, (int)(nCurrentY), (int)nRight, (int)nCurrentY);
				nCurrentY += deltaY;
			}

			g.DrawLine(minorPen, (int)nLeft, rc.Top, (int)nLeft, rc.Bottom);

			//draw up and down triangles
			if (m_scrollVisible)
			{
				SolidBrush pBrush = new SolidBrush(m_majorTickColor);

				// Arrow size from the character height. A height of 13 gives 6, so each arrow is 6
				// pixels tall and its base spans the 12 pixel major tick.
				int dxyValue = (int)(nCharHeight - 1)/2;
				int left = (int)nLeft;
				int right = (int)nRight;


				Point[] ptDown = new Point[3];
				ptDown[0] = new Point(left, rc.Bottom);
				ptDown[1] = new Point(right, rc.Bottom);
				ptDown[2] = new Point(left + dxyValue, rc.Bottom + dxyValue);

				g.FillPolygon(pBrush, ptDown);
				// Hit area for the down arrow, just below rc.Bottom. The up arrow's area sits just
				// above rc.Y.
				m_scrollDownRect = new Rectangle(left, rc.Bottom, nCharHeight, dxyValue);

				Point[] ptUp = new Point[3];
				ptUp[0] = new Point(left, rc.Y);
				ptUp[1] = new Point(right, rc.Y);
				ptUp[2] = new Point(left + dxyValue, rc.Y - dxyValue);
				g.FillPolygon(pBrush, ptUp);
				m_scrollUpRect = new Rectangle(left, rc.Y - dxyValue, nCharHeight, dxyValue);

				pBrush.Dispose();
			}
			else
			{
				// Cleared when scrolling is hidden, so no area from an earlier paint remains.
				m_scrollDownRect = Rectangle.Empty;
				m_scrollUpRect = Rectangle.Empty;
			}
			//position of first label center 

			nCurrentY = rc.Bottom - (float)(nCharHeight/2);
			// Each label rectangle starts half a character above its tick, which centres the text
			// on the tick, and each later label moves up by the major spacing.
			nLeft = rc.X + 2;
			SolidBrush pBrushTickLabelColor = new SolidBrush(m_tickLabelColor);
			string strPrevLabelGridLine = "";
			// Inverted axes walk m_labels from the last entry down, so m_labels[nTickCount] lands
			// at the bottom. Otherwise m_labels[0] is at the bottom.
			if (m_axisType == AxisType.Inverted)
			{
				for (i = nTickCount; i >= 0; i--)
				{
					TickLabel tickLabel = (TickLabel) m_labels[i];
					// Only a label that differs from the one just drawn is painted, so a run of
					// equal neighbours shows once, at its lowest position.
					if (strPrevLabelGridLine != tickLabel.Label)
					{
						strPrevLabelGridLine = tickLabel.Label;
						// The label is right-aligned in a column as wide as the widest label and
						// nudged one pixel left, so the text ends just before the axis line.
						Rectangle labelRect = new Rectangle((int)nLeft, (int)nCurrentY, (int)nMaxLabelWidth, nCharHeight);
						labelRect.Offset(-1, 0);
						DrawStringRight(g, pBrushTickLabelColor, labelRect, strPrevLabelGridLine, m_tickLabelFont);
					}
					nCurrentY -= deltaY; 
				}
			}
			else
			{
				for (i=0; i <= nTickCount; i++)
				{
					TickLabel tickLabel =(TickLabel) m_labels[i];
					if (strPrevLabelGridLine != tickLabel.Label)
					{
						strPrevLabelGridLine = tickLabel.Label;
						Rectangle labelRect = new Rectangle((int)nLeft, (int)nCurrentY, (int)nMaxLabelWidth, nCharHeight);
						labelRect.Offset(-1, 0);
						DrawStringRight(g, pBrushTickLabelColor, labelRect, strPrevLabelGridLine, m_tickLabelFont);
					}
					nCurrentY -= deltaY; 
				}
			}

			minorPen.Dispose();
			majorPen.Dispose();
			pBrushTickLabelColor.Dispose();

		}



		/// <summary>
		/// Stacks m_label one character per line in a column at the left edge and, by ref, removes
		/// that column's width from rc. An empty label leaves rc untouched.
		/// </summary>
		protected virtual  void DrawLabelLeft(System.Drawing.Graphics g, ref System.Drawing.Rectangle rc)
		{
			if (m_label != String.Empty)
			{
				//create a list of chars from label
				string[] labels = new string[m_label.Length];

				for (int i=0; i < m_label.Length; i++)
				{
					labels[i] = new string(m_label[i], 1);
				}


				int	nCharHeight = (int)GetLabelSize(g, labels[0], m_labelFont).Height;
				int nTotalLabelHeight = nCharHeight * m_label.Length;
				// Centres the stack using the first character's height for every line. For
				// example, rc.Height 200 and five characters of height 14 give a start 65 pixels
				// below rc.Y.
				int nStartY = (rc.Height - nTotalLabelHeight)/2;
				int	nCharWidth = (int)GetMaxCharSize(g, m_label, m_labelFont);
				// The column is 1.4 times the widest character wide, and its text box starts a
				// tenth of a character in from rc.X.
				int nLabelXPos =  rc.X + (int)(0.1 * nCharWidth);
				Rectangle labelRect = new Rectangle(nLabelXPos, rc.Y + nStartY, (int)(1.4 * nCharWidth), nCharHeight);
				SolidBrush labelBrush = new SolidBrush(m_labelColor);
				for (int i=0; i < m_label.Length; i++)
				{
					DrawStringCenter(g, labelBrush, labelRect, labels[i], m_labelFont);
					labelRect.Offset(0, nCharHeight);
				}
				labelBrush.Dispose();
				rc.X += (int)(1.4 * nCharWidth);
				rc.Width -= (int)(1.4 * nCharWidth);
			}
		}


		/// <summary>
		/// Mirror of DrawLeft for the right side: the ticks end at an axis line near rc.X, and the
		/// labels follow to its right.
		/// </summary>
		protected virtual void DrawRight(System.Drawing.Graphics g, System.Drawing.Rectangle rc)
		{
			// rc is passed by value here, so the title does not narrow the area used for ticks and
			// labels.
			DrawLabelRight(g, rc);
			int nTickCount = m_majorTickCount + 1;
			int nMinorTicksBetweenMajor = m_minorTickCount + 1;
			int nTickTotal = nMinorTicksBetweenMajor * nTickCount;
			int i;
			int nCharHeight = (int)GetLabelSize(g, Labels[0].ToString(), m_tickLabelFont).Height; 
			float nMaxLabelWidth = GetMaxLabelSize(g);
			float nCurrentY = rc.Top;
			float deltaY = (float)(rc.Bottom - rc.Top)/(float)(nTickTotal);
		
			// With a 13 pixel character height, minor ticks span rc.X + 7 to rc.X + 13, and major
			// ticks span rc.X + 2 to rc.X + 14, where the axis line is drawn.
			float nLeft = (float)rc.X + (float)(nCharHeight/2) +1;
			float nRight = (float)nLeft + nCharHeight/2;
			Pen minorPen = new Pen(m_minorTickColor);
			m_minorTickYValues = new float[nTickTotal + 1];

			if (m_axisType != AxisType.Log)
			{
				for (i=0; i < nTickTotal; i++)
				{
					m_minorTickYValues[i] = nCurrentY;
					if (i % nMinorTicksBetweenMajor != 0) //it's not major
					{
						g.DrawLine(minorPen, (int)nLeft, (int)(nCurrentY), (int)nRight, (int)nCurrentY);
					}
					nCurrentY += deltaY;
				}
			}
			else
			{
				float deltaValue;
				double logYValue;
				float bottom;
				deltaValue = (float)(rc.Bottom - rc.Top)/(float)(nTickCount);
				bottom = rc.Bottom;
				float tmpBottom = bottom;
				for (i=0; i < nTickTotal; i++)
				{
					if (i % 9 == 0)
					{
						bottom = tmpBottom - deltaValue*(i/9);
						continue;
					}

					logYValue = System.Math.Log10(i%9 + 1);
					nCurrentY = bottom  - (int)(deltaValue*logYValue);
					m_minorTickYValues[i] = nCurrentY;
					g.DrawLine(minorPen, (int)nLeft, (int)(nCurrentY), (int)nRight, (int)nCurrentY);
				}

			}

			deltaY = (float)(rc.Bottom - rc.Top)/(float)(nTickCount);
			nCurrentY = rc.Top;
			nLeft = rc.X + 2;
			nRight = (float)(nLeft + nCharHeight - 1);
			Pen majorPen = new Pen(m_majorTickColor);
			m_majorTickYValues = new float[nTickCount + 1];

			for (i=0; i <= nTickCount; i++)
			{
				m_majorTickYValues[i] = nCurrentY;
				g.DrawLine(majorPen, (int)nLeft, (int)(nCurrentY), (int)nRight, (int)nCurrentY);
				nCurrentY += deltaY;
			}

			g.DrawLine(minorPen, (int)nRight, rc.Top, (int)nRight, rc.Bottom);

			//draw up and down triangles
			if (m_scrollVisible)
			{
				SolidBrush pBrush = new SolidBrush(m_majorTickColor);

				int dxyValue = (nCharHeight - 1)/2;
				int left = (int)nLeft;
				int right = (int)nRight;


				Point[] ptDown = new Point[3];
				ptDown[0] = new Point(left, rc.Bottom);
				ptDown[1] = new Point(right, rc.Bottom);
				ptDown[2] = new Point(left + dxyValue, rc.Bottom + dxyValue);

				g.FillPolygon(pBrush, ptDown);
				// This down-arrow hit area starts dxyValue above rc.Bottom and is a full character
				// height square.
				m_scrollDownRect = new Rectangle(left, rc.Bottom - dxyValue, nCharHeight, nCharHeight);

				Point[] ptUp = new Point[3];
				ptUp[0] = new Point(left, rc.Y);
				ptUp[1] = new Point(right, rc.Y);
				ptUp[2] = new Point(left + dxyValue, rc.Y - dxyValue);
				g.FillPolygon(pBrush, ptUp);
				m_scrollUpRect = new Rectangle(left, rc.Y - dxyValue, nCharHeight, dxyValue);
				pBrush.Dispose();
			}
			else
			{
				m_scrollDownRect = Rectangle.Empty;
				m_scrollUpRect = Rectangle.Empty;
			}
			//position of first label center 
			nCurrentY = rc.Bottom - (float)(nCharHeight/2);
			// Labels start 4 pixels right of the axis line and are drawn into their rectangles
			// with DrawString, which aligns them left.
			nLeft = nRight + 4;
			SolidBrush pBrushTickLabelColor = new SolidBrush(m_tickLabelColor);
			string strPrevLabelGridLine = "";
			if (m_axisType == AxisType.Inverted)
			{
				for (i = nTickCount; i >= 0; i--)
				{
					TickLabel tickLabel = (TickLabel) m_labels[i];
					if (strPrevLabelGridLine != tickLabel.Label)
					{
						strPrevLabelGridLine = tickLabel.Label;
						Rectangle labelRect = new Rectangle((int)nLeft, (int)nCurrentY, (int)nMaxLabelWidth, nCharHeight);
						labelRect.Offset(-1, 0);
						g.DrawString(strPrevLabelGridLine, m_tickLabelFont, pBrushTickLabelColor, labelRect);
					}
					nCurrentY -= deltaY; 
				}
			}
			else
			{
				for (i=0; i <= nTickCount; i++)
				{
					TickLabel tickLabel =(TickLabel) m_labels[i];
					if (strPrevLabelGridLine != tickLabel.Label)
					{
						strPrevLabelGridLine = tickLabel.Label;
						Rectangle labelRect = new Rectangle((int)nLeft, (int)nCurrentY, (int)nMaxLabelWidth, nCharHeight);
						labelRect.Offset(-1, 0);
						g.DrawString(strPrevLabelGridLine, m_tickLabelFont, pBrushTickLabelColor, labelRect);
					}
					nCurrentY -= deltaY; 
				}
			}

			minorPen.Dispose();
			majorPen.Dispose();
			pBrushTickLabelColor.Dispose();

		}



		/// <summary>
		/// Stacks m_label one character per line near the right edge of rc, centred vertically in
		/// the same way as DrawLabelLeft. An empty label draws nothing.
		/// </summary>
		protected virtual void DrawLabelRight(System.Drawing.Graphics g, System.Drawing.Rectangle rc)
		{
			if (m_label != String.Empty)
			{
				//create a list of chars from label
				string[] labels = new string[m_label.Length];

				for (int i=0; i < m_label.Length; i++)
				{
					labels[i] = new string(m_label[i], 1);
				}


				int	nCharHeight = (int)GetLabelSize(g, labels[0], m_labelFont).Height;
				int nTotalLabelHeight = nCharHeight * m_label.Length;
				int nStartY = (rc.Height - nTotalLabelHeight)/2;

				
				int	nCharWidth = (int)GetMaxCharSize(g, m_label, m_labelFont);
				int nLabelXPos =  rc.Right - nCharWidth;

				Rectangle labelRect = new Rectangle(nLabelXPos, rc.Y + nStartY, (int)(1.5 * nCharWidth), nCharHeight);
				SolidBrush labelBrush = new SolidBrush(m_labelColor);
				for (int i=0; i < m_label.Length; i++)
				{
					DrawStringCenter(g, labelBrush, labelRect, labels[i], m_labelFont);
					labelRect.Offset(0, nCharHeight);
				}
				labelBrush.Dispose();
			}
		}

	}
}
