using System;
using System.Drawing;

namespace Dratalin.Trend
{
    /// <summary>
    /// The X-Axis class.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(XAxisTypeConverter))]
    public class XAxis : ScrollAxis
    {
        /// <summary>
        /// Initializes a new instance of the XAxis class.
        /// </summary>
        public XAxis()
        {
        }

        /// <summary>
        /// Initializes a new instance of the XAxis class.
        /// </summary>
        /// <param name="minValue">The minimum value of the axis.</param>
        /// <param name="maxValue">The maximum value of the axis.</param>
        /// <param name="minDateValue">The minimum date value of the axis in Date Time mode</param>
        /// <param name="maxDateValue">The maximum date value of the axis in Date Time mode</param>
        /// <param name="majTickCount">The number of major tick marks along the axis</param>
        /// <param name="minTickCount">The number of minor tick marks between major ticks</param>
        /// <param name="majTickColor">The color of the major tick marks</param>
        /// <param name="minTickColor">The color of the minor tick marks</param>
        /// <param name="tickLabelColor">The color of the tick labels</param>
        /// <param name="labelColor">The color of the axis label</param>
        /// <param name="labelFont">The Font of the axis label</param>
        /// <param name="tickLabelFont">The Font of the tick labels</param>
        /// <param name="labelPrecision">The decimal precision used for tick labels</param>
        /// <param name="label">The axis label</param>
        /// <param name="dateFormat">The string format of the datetime axis</param>
        /// <param name="labelFormat">The axis label format (Normal or DateTime)</param>
        /// <param name="axisType">The axis display type (Normal, Inverted, or Log)</param>
        /// <param name="visible">A flag to set the axis visibility</param>
        /// <param name="scrollStep">The amount the axis scrolls with the scroll arrows. It is a percentage of the axis range.</param>
        public XAxis(
            double minValue,
            double maxValue,
            DateTime minDateValue,
            DateTime maxDateValue,
            int majTickCount,
            int minTickCount,
            Color majTickColor,
            Color minTickColor,
            Color tickLabelColor,
            Color labelColor,
            Font labelFont,
            Font tickLabelFont,
            int labelPrecision,
            string label,
            string dateFormat,
            LabelFormat labelFormat,
            AxisType axisType,
            bool visible,
            double scrollStep)
            : base(
            minValue,
            maxValue,
            minDateValue,
            maxDateValue,
            majTickCount,
            minTickCount,
            majTickColor,
            minTickColor,
            tickLabelColor,
            labelColor,
            labelFont,
            tickLabelFont,
            labelPrecision,
            label,
            dateFormat,
            labelFormat,
            axisType,
            visible,
            scrollStep)
        {
        }

        /// <summary>
        /// The XAxis draw method.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <param name="rc">A rectangle describing the virtual area to be drawn.</param>
        internal override void Draw(Graphics g, Rectangle rc)
        {
            if (!this.m_bVisible)
            {
                return;
            }

            // When hidden nothing is drawn, and the scroll rectangles keep their last values.
            this.DrawBottom(g, rc);
        }

        /// <summary>
        /// Draws the bottom of the XAxis.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <param name="rc">A rectangle describing the virtual area to be drawn.</param>
        protected void DrawBottom(Graphics g, Rectangle rc)
        {
            // Temporarily setting the height of the rectangle
            // C#'s answer to call by reference while maintaining overriden virtual class function call
            this.DrawLabelBottom(g, ref rc);

            int i;
            // m_majorTickCount + 1 intervals span the axis, each split into m_minorTickCount + 1
            // parts. The defaults 4 and 4 give 25 minor intervals.
            int majorTickCount = this.m_majorTickCount + 1;
            int minorTickCount = this.m_minorTickCount + 1;
            int tickCount = minorTickCount * majorTickCount;

            int tickTextHeight = (int)this.GetLabelSize(g, this.Labels[0].ToString(), this.m_tickLabelFont).Height;
            float tickSizeMax = this.GetMaxLabelSize(g);

            // Minor ticks
            float left = rc.X;
            // The tick band is one text height tall. Minor marks rise half of it, and major marks
            // reach rc.Y + 1.
            float top = rc.Y + tickTextHeight;
            float to = top - (tickTextHeight / 2.0f);

            // Get the difference
            float width = rc.Right - rc.Left;
            float dif = width / tickCount;

            // draw ticks
            float lastx;
            this.m_minorTickXValues = new float[tickCount + 1];
            Pen minorPen = new Pen(this.m_minorTickColor);
            if (this.m_axisType != AxisType.Log)
            {
                for (i = 0; i < tickCount; i++)
                {
                    // Record the tick to server events
                    this.m_minorTickXValues[i] = left;

                    // Positions that fall on a major tick are recorded but get no minor mark.
                    if ((i % minorTickCount) != 0)
                    {
                        g.DrawLine(minorPen, (int)left, (int)top, (int)left, (int)to);
                    }

                    left += dif;
                }
            }
            else
            {
                // Log axis
                float x;
                // Each decade gets equal width. Marks sit at log10(2..9) of it: with 100 px per
                // decade they fall at 30, 47, 60 px and so on. Entries at multiples of 9 stay 0.
                dif = width / majorTickCount;
                x = left;
                lastx = left;
                for (i = 0; i <= tickCount; i++)
                {
                    // Record the tick to server events
                    if ((i % 9) == 0)
                    {
                        x = lastx + (dif * (i / 9));
                    }
                    else
                    {
                        // The offset is cut to whole pixels before it is added.
                        left = x + (int)(dif * Math.Log10((i % 9) + 1));
                        this.m_minorTickXValues[i] = left;
                        g.DrawLine(minorPen, (int)left, (int)top, (int)left, (int)to);
                    }
                }
            }

            // Major ticks
            left = rc.X;
            top = rc.Y + tickTextHeight;
            to = rc.Y + 1;

            // Get the difference
            width = rc.Right - rc.Left;
            dif = width / majorTickCount;

            // draw ticks
            this.m_majorTickXValues = new float[majorTickCount + 1];
            Pen majorPen = new Pen(this.m_majorTickColor);
            // Draws majorTickCount + 1 lines, including both ends of the axis.
            for (i = 0; i <= majorTickCount; i++)
            {
                // Save location so that the server can detect events
                this.m_majorTickXValues[i] = left;

                g.DrawLine(majorPen, (int)left, (int)top, (int)left, (int)to);
                left += dif;
            }

            // Draw the line at the bottom of the drawable screen area
            g.DrawLine(minorPen, rc.Left, rc.Top + tickTextHeight, rc.Right, rc.Top + tickTextHeight);

            // Draw the scroll arrows
            if (this.m_scrollVisible)
            {
                SolidBrush brush = new SolidBrush(this.m_majorTickColor);

                // tick size is (tickTextHeight - 1) / 2
                int tickSize = (tickTextHeight - 1) / 2;

                // scroll left arrow
                Point[] pts =
                {
                    new Point(rc.X - tickSize, rc.Y + tickSize + 1),
                    new Point(rc.X, rc.Y + tickTextHeight),
                    new Point(rc.X, rc.Y + 1)
                };

                g.FillPolygon(brush, pts);
                // Hit area for the left arrow, outside rc. A text height of 13 gives arrows 6 px
                // wide.
                this.m_scrollDownRect = new Rectangle(rc.X - tickSize, rc.Y + 1, tickSize, tickTextHeight);

                // scroll right arrow
                pts[0] = new Point(rc.Right, rc.Y + 1);
                pts[1] = new Point(rc.Right, rc.Y + tickTextHeight);
                pts[2] = new Point(rc.Right + tickSize, rc.Y + tickSize + 1);

                g.FillPolygon(brush, pts);
                this.m_scrollUpRect = new Rectangle(rc.Right, rc.Y + 1, tickSize, tickTextHeight);

                // cleanup
                brush.Dispose();
            }
            else
            {
                // Empty rectangles mean no point falls on an arrow.
                this.m_scrollDownRect = Rectangle.Empty;
                this.m_scrollUpRect = Rectangle.Empty;
            }

            // Draw the tick labels
            top = rc.Bottom - tickTextHeight;

            // center the label
            left = rc.X - (tickSizeMax / 2);

            SolidBrush labelBrush = new SolidBrush(this.m_tickLabelColor);
            // At most one label per major line. The defaults give 6 labels and indices 0..5.
            int labelcount = Math.Min(this.m_labels.Count - 1, majorTickCount);

            // draw the text
            string strTemp = string.Empty;
            string strlast = "";
            // Reversed so the maximum label sits at the left end.
            if (this.m_axisType == AxisType.Inverted)
            {
                for (i = labelcount; i >= 0; i--)
                {
                    TickLabel tl = (TickLabel)this.m_labels[i];
                    strTemp = tl.Label;
                    // A repeat of the previous text is skipped, but the position still advances.
                    if (strlast != strTemp)
                    {
                        strlast = strTemp;
                        Rectangle tempRect = new Rectangle((int)left, (int)top, (int)tickSizeMax, tickTextHeight);
                        if (tempRect.Left < rc.Left)
                        {
                            tempRect.Offset(2, 0);
                        }

                        if (tempRect.Right > rc.Right)
                        {
                            // Moves the box so its right edge lands 5 px past rc.Right. A right
                            // edge of 520 with rc.Right at 500 gives an offset of -15.
                            int off = rc.Right - tempRect.Right + 5;
                            tempRect.Offset(off, 0);
                            this.DrawStringRight(g, labelBrush, tempRect, strTemp, this.m_tickLabelFont);
                        }
                        else
                        {
                            this.DrawStringCenter(g, labelBrush, tempRect, strTemp, this.m_tickLabelFont);
                        }
                    }

                    left += dif;
                }
            }
            else
            {
                for (i = 0; i <= labelcount; i++)
                {
                    TickLabel tl = (TickLabel)this.m_labels[i];
                    strTemp = tl.Label;
                    if (strlast != strTemp)
                    {
                        strlast = strTemp;
                        Rectangle tempRect = new Rectangle((int)left, (int)top, (int)tickSizeMax, tickTextHeight);

                        // Make sure the rectangle fits on the drawable drawn area
                        // If it can't move the rectangle over
                        if (tempRect.Left < rc.Left)
                        {
                            tempRect.Offset(2, 0);
                        }

                        // If it is still too far to the right
                        if (tempRect.Right > rc.Right)
                        {
                            int off = rc.Right - tempRect.Right + 5;
                            tempRect.Offset(off, 0);

                            // Draw the text
                            this.DrawStringRight(g, labelBrush, tempRect, strTemp, this.m_tickLabelFont);
                        }
                        else
                        {
                            // Draw the text
                            this.DrawStringCenter(g, labelBrush, tempRect, strTemp, this.m_tickLabelFont);
                        }
                    }

                    left += dif;
                }
            }

            labelBrush.Dispose();
            minorPen.Dispose();
            majorPen.Dispose();
        }

        /// <summary>
        /// Designed to draw the label at the bottom of whatever is drawn below the drawable screen area.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <param name="rc">A reference to rectangle describing the virtual area to be drawn.</param>
        protected virtual void DrawLabelBottom(Graphics g, ref Rectangle rc)
        {
            // An empty label leaves rc unchanged.
            if (this.m_label != string.Empty)
            {
                SizeF size = this.GetLabelSize(g, this.m_label, this.m_labelFont);
                int labelHeight = (int)size.Height;
                Rectangle tempRect = new Rectangle(
                    rc.X,
                    rc.Bottom - (int)(1.1 * labelHeight),
                    rc.Width,
                    (int)(1.1 * labelHeight));
                float left = (tempRect.Width - size.Width) / 2;
                SolidBrush brush = new SolidBrush(this.m_labelColor);
                g.DrawString(this.m_label, this.m_labelFont, brush, tempRect.X + left - 1, tempRect.Y);
                brush.Dispose();

                // Removes 1.2 label heights, the same amount GetAxisSize reserves. A height of 13
                // removes 15 px.
                rc.Height -= (int)(1.2 * labelHeight);
            }
        }
    }
}
