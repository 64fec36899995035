using System;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dratalin.Trend
{
    /// <summary>
    /// The ScrollAxis base class. Inherits from ViComponent.
    /// </summary>
    public class ScrollAxis : ViComponent
    {
        protected double m_maxValue = 10.0;
        protected double m_minValue = 0.0;
        /// <summary>
        /// Date bounds are tick counts held as double so scrolling shares arithmetic with the
        /// numeric range. At present-day magnitudes a double resolves only to 128 ticks (12.8
        /// microseconds). The default window runs from now to ten minutes later.
        /// </summary>
        protected double m_minDateValue = System.DateTime.Now.Ticks;
        protected double m_maxDateValue = (System.DateTime.Now + new TimeSpan(0, 10, 0)).Ticks;
        protected int m_majorTickCount = 4;
        protected int m_minorTickCount = 4;
        protected Color m_minorTickColor = Color.Black;
        protected Color m_majorTickColor = Color.Red;
        protected Color m_tickLabelColor = Color.Black;
        protected Color m_labelColor = Color.Black;
        /// <summary>
        /// Holds TickLabel entries in order: minimum, major ticks, maximum. The capacity of 6 fits
        /// the default of 4 major ticks.
        /// </summary>
        protected System.Collections.ArrayList m_labels = new System.Collections.ArrayList(6);
        protected Font m_labelFont = new Font("Arial", 8.0F, FontStyle.Regular);
        protected Font m_tickLabelFont = new Font("Arial", 8.0F, FontStyle.Regular);
        protected LabelFormat m_labelFormat = LabelFormat.Normal;
        protected string m_strDateTimeFormat = "h:mm:ss";
        protected int m_labelPrecision = 1;
        protected Rectangle m_rectangle = new Rectangle(0, 0, 10, 10);
        protected string m_label = "";
        protected bool m_bVisible = true;
        protected AxisType m_axisType = AxisType.Normal;
        protected double m_scrollStep = 10.0;
        protected double m_scrollAmount = 1.0;
        protected int m_scrollInterval = 0;
        protected Rectangle m_scrollDownRect = Rectangle.Empty;
        protected Rectangle m_scrollUpRect = Rectangle.Empty;
        protected bool m_scrollVisible = true;
        protected string[] m_propNames;
        protected float[] m_minorTickYValues;
        protected float[] m_majorTickYValues;
        protected float[] m_minorTickXValues;
        protected float[] m_majorTickXValues;
        internal bool m_bRedraw = false;
        protected bool m_bDesignMode = false;
        protected bool m_bScrolling = false;

        /// <summary>
        /// Initializes a new instance of the ScrollAxis class.
        /// </summary>
        public ScrollAxis()
            : base()
        {
            // Builds labels at once, because GetAxisSize and XAxis.DrawBottom index Labels[0].
            UpdateLabels();
        }

        /// <summary>
        /// Initializes a new instance of the ScrollAxis class.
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
        public ScrollAxis(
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
        {
            // Cleared first so the MinDateValue and MaxDateValue setters below skip validation and
            // message boxes.
            this.m_bDesignMode = false;
            this.m_minValue = minValue;
            this.m_maxValue = maxValue;
            // These setters run before m_labelFormat and m_scrollStep take their final values, so
            // the scroll amount is worked out again below.
            this.MinDateValue = minDateValue;
            this.MaxDateValue = maxDateValue;
            this.m_majorTickCount = majTickCount;
            this.m_minorTickCount = minTickCount;
            this.m_majorTickColor = majTickColor;
            this.m_minorTickColor = minTickColor;
            this.m_tickLabelColor = tickLabelColor;
            this.m_labelColor = labelColor;
            this.m_labelFont = labelFont;
            this.m_tickLabelFont = tickLabelFont;
            this.m_label = label;
            this.m_labelPrecision = labelPrecision;
            this.m_rectangle = new Rectangle(0, 0, 10, 10);
            this.DateTimeFormat = dateFormat;
            this.m_labelFormat = labelFormat;
            this.m_axisType = axisType;
            this.m_bVisible = visible;
            this.m_scrollStep = scrollStep;
            if (this.m_labelFormat == LabelFormat.Normal)
            {
                // Percent of the range: a step of 10 on 0..10 gives 1.0 per scroll.
                this.m_scrollAmount = this.m_scrollStep * (this.m_maxValue - this.m_minValue) / 100.0;
            }
            else
            {
                // Ticks: a step of 10 on a ten-minute window gives 600,000,000 ticks, one minute.
                this.m_scrollAmount = this.m_scrollStep * (this.m_maxDateValue - this.m_minDateValue) / 100.0;
            }

            // Replaces the list the setters filled, then rebuilds it once every field holds its
            // final value.
            this.m_labels = new ArrayList(6);
            this.UpdateLabels();
        }

        /// <summary>
        /// Displays the type of class as a string.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// The minimum value for the axis.
        /// </summary>
        [Description("The minimum value for the axis")]
        public virtual double MinValue
        {
            get
            {
                // In DateTime mode GetMin returns the tick count, not m_minValue.
                return this.GetMin();
            }

            set
            {
                // Ordering is enforced only in design mode. At run time min >= max is accepted,
                // and UpdateLabels then leaves the labels as they were.
                if (this.m_bDesignMode)
                {
                    if (value < this.m_maxValue)
                    {
                        this.m_minValue = value;
                    }
                    else
                    {
                        // The rejected value is dropped, but the scroll amount, redraw flag and
                        // labels are still refreshed.
                        MessageBox.Show("MinValue must be less than MaxValue", "Invalid Value");
                    }
                }
                else
                {
                    this.m_minValue = value;
                }

                if (this.m_labelFormat == LabelFormat.Normal)
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxValue - this.m_minValue) / 100.0;
                }
                else
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxDateValue - this.m_minDateValue) / 100.0;
                }

                this.m_bRedraw = true;
                this.UpdateLabels();
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The minimum value for the axis.
        /// </summary>
        [Description("The minimum value for the axis")]
        public virtual DateTime MinDateValue
        {
            get
            {
                try
                {
                    // A tick count outside the DateTime range throws and is caught, returning the
                    // current time. Earlier dates are clamped to 2000-01-01. The stored field is
                    // not changed.
                    DateTime dt = new DateTime((long)this.m_minDateValue);
                    DateTime dtBase = new DateTime(2000, 1, 1, 0, 0, 0);
                    if (dt < dtBase)
                    {
                        dt = dtBase;
                    }

                    return dt;
                }
                catch
                {
                    return DateTime.Now;
                }
            }

            set
            {
                double v = value.Ticks;
                if (this.m_bDesignMode)
                {
                    if (v < this.m_maxDateValue)
                    {
                        this.m_minDateValue = v;
                    }
                    else
                    {
                        MessageBox.Show("MinValue must be less than MaxValue", "Invalid Value");
                    }
                }
                else
                {
                    this.m_minDateValue = v;
                }

                if (this.m_labelFormat == LabelFormat.Normal)
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxValue - this.m_minValue) / 100.0;
                }
                else
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxDateValue - this.m_minDateValue) / 100.0;
                }

                this.m_bRedraw = true;
                this.UpdateLabels();
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The maximum value for the axis.
        /// </summary>
        [Description("The maximum value for the axis")]
        public virtual double MaxValue
        {
            get
            {
                return this.GetMax();
            }

            set
            {
                if (this.m_bDesignMode)
                {
                    if (value > this.m_minValue)
                    {
                        this.m_maxValue = value;
                    }
                    else
                    {
                        MessageBox.Show("MaxValue must be greater than MinValue", "Invalid Value");
                    }
                }
                else
                {
                    this.m_maxValue = value;
                }

                if (this.m_labelFormat == LabelFormat.Normal)
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxValue - this.m_minValue) / 100.0;
                }
                else
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxDateValue - this.m_minDateValue) / 100.0;
                }

                this.m_bRedraw = true;
                this.UpdateLabels();
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The maximum date value for the axis.
        /// </summary>
        [Description("The maximum date/time value for the axis")]
        public virtual DateTime MaxDateValue
        {
            get
            {
                try
                {
                    DateTime dt = new DateTime((long)this.m_maxDateValue);
                    // This base is one minute after the one in MinDateValue, so when both values
                    // are clamped the range stays non-empty.
                    DateTime dtBase = new DateTime(2000, 1, 1, 0, 1, 0);
                    if (dt < dtBase)
                    {
                        dt = dtBase;
                    }

                    return dt;
                }
                catch
                {
                    return DateTime.Now;
                }
            }

            set
            {
                double v = value.Ticks;
                if (this.m_bDesignMode)
                {
                    if (v > this.m_minDateValue)
                    {
                        this.m_maxDateValue = v;
                    }
                    else
                    {
                        MessageBox.Show("MaxValue must be greater than MinValue", "Invalid Value");
                    }
                }
                else
                {
                    this.m_maxDateValue = v;
                }

                if (this.m_labelFormat == LabelFormat.Normal)
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxValue - this.m_minValue) / 100.0;
                }
                else
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxDateValue - this.m_minDateValue) / 100.0;
                }

                this.m_bRedraw = true;
                this.UpdateLabels();
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The number of major tick marks between the min and max values.
        /// </summary>
        [Description("The number of major tick marks between the min and max values")]
        public int MajorTickCount
        {
            get
            {
                return this.m_majorTickCount;
            }

            set
            {
                // Negative counts become 0, which leaves only the minimum and maximum labels.
                if (value < 0)
                {
                    this.m_majorTickCount = 0;
                }
                else
                {
                    this.m_majorTickCount = value;
                }

                this.UpdateLabels();
                this.NotifyControl();
            }
        }

        // NOTE: This is actually the number of minor tick spaces between major ticks
        /// <summary>
        /// The number of minor tick marks between each major tick mark.
        /// </summary>
        [Description("The number of minor tick marks between each major tick mark")]
        public int MinorTickCount
        {
            get
            {
                return this.m_minorTickCount;
            }

            // XAxis.DrawBottom splits each major interval into value + 1 parts: 4 gives 5 parts
            // and 4 minor marks.
            set
            {
                if (value < 0)
                {
                    this.m_minorTickCount = 0;
                }
                else
                {
                    this.m_minorTickCount = value;
                }

                // Labels sit only on major ticks, so they are not rebuilt here.
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The color used for minor tick marks.
        /// </summary>
        [Description("The color used for minor tick marks")]
        public Color MinorTickColor
        {
            get
            {
                return this.m_minorTickColor;
            }

            set
            {
                this.m_minorTickColor = value;
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The color used for major tick marks.
        /// </summary>
        [Description("The color used for major tick marks")]
        public Color MajorTickColor
        {
            get
            {
                return this.m_majorTickColor;
            }

            set
            {
                this.m_majorTickColor = value;
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The color used for tick labels.
        /// </summary>
        [Description("The color used for tick labels")]
        public Color TickLabelColor
        {
            get
            {
                return this.m_tickLabelColor;
            }

            set
            {
                this.m_tickLabelColor = value;
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The Font used for tick labels.
        /// </summary>
        [Description("The Font used for tick labels")]
        public Font TickLabelFont
        {
            get
            {
                return this.m_tickLabelFont;
            }

            set
            {
                this.m_tickLabelFont = value;
                this.NotifyControl();
            }
        }

        public LabelFormat LabelFormat
        {
            get
            {
                return this.m_labelFormat;
            }

            set
            {
                // Switching format takes the scroll amount from the other range.
                this.m_labelFormat = value;
                if (this.m_labelFormat == LabelFormat.Normal)
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxValue - this.m_minValue) / 100.0;
                }
                else
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxDateValue - this.m_minDateValue) / 100.0;
                }

                this.UpdateLabels();
                NotifyControl();
            }
        }

        /// <summary>
        /// Display format of the axis in Date/Time Mode.
        /// </summary>
        [Description("Display format of the axis in Date/Time Mode")]
        public string DateTimeFormat
        {
            get
            {
                return this.m_strDateTimeFormat;
            }

            set
            {
                this.m_strDateTimeFormat = value;
                this.UpdateLabels();
                this.NotifyControl();
            }
        }

        /// <summary>
        /// UpdateLabels clears and refills this same list in place, so a list assigned here is
        /// overwritten on the next update.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal ArrayList Labels
        {
            get
            {
                return this.m_labels;
            }

            set
            {
                this.m_labels = value;
            }
        }

        /// <summary>
        /// Number of decimal places displayed by tick labels.
        /// </summary>
        [Description("Number of decimal places displayed by tick labels")]
        public int LabelPrecision
        {
            get
            {
                return this.m_labelPrecision;
            }

            set
            {
                // Only the upper bound is limited; decimals above 5 are cut to 5.
                this.m_labelPrecision = Math.Min(value, 5);
                this.UpdateLabels();
                this.NotifyControl();
            }
        }

        /// <summary>
        /// A label that describes the data type this axis represents.
        /// </summary>
        [Description("A label that describes the data type this axis represents")]
        public string Label
        {
            get
            {
                return this.m_label;
            }

            set
            {
                this.m_label = value;
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The Font used for the axis label.
        /// </summary>
        [Description("The Font used for the axis label")]
        public Font LabelFont
        {
            get
            {
                return this.m_labelFont;
            }

            set
            {
                this.m_labelFont = value;
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The color used for the axis label.
        /// </summary>
        [Description("The color used for tick labels")]
        public Color LabelColor
        {
            get
            {
                return this.m_labelColor;
            }

            set
            {
                this.m_labelColor = value;
                this.NotifyControl();
            }
        }

        /// <summary>
        /// Determines axis scaling. Choices are Normal, Inverted, and Logarithmic.
        /// </summary>
        [Description("Determines axis scaling. Choices are Normal, Inverted, and Logarithmic.")]
        public AxisType AxisType
        {
            get
            {
                return this.m_axisType;
            }

            set
            {
                this.m_axisType = value;
                // SetLogProperties(false) changes nothing, so the snapped range and tick counts
                // stay after leaving log mode.
                if (this.m_axisType == AxisType.Log)
                {
                    this.SetLogProperties(true);
                }
                else
                {
                    this.SetLogProperties(false);
                }

                this.UpdateLabels();
                this.NotifyControl();
            }
        }

        /// <summary>
        /// Determines the visibility of the axis.
        /// </summary>
        [Description("Determines the visibility of the axis.")]
        public bool Visible
        {
            get
            {
                return this.m_bVisible;
            }

            set
            {
                this.m_bVisible = value;
                this.m_bRedraw = true;
                this.NotifyControl();
            }
        }

        /// <summary>
        /// The amount the axis scrolls when the scroll arrow is clicked. Its units are the percent of the axis' full range.
        /// </summary>
        [Description("The amount the axis scrolls when the scroll arrow is clicked. Its units are the percent of the axis' full range.")]
        public double ScrollStep
        {
            get
            {
                return this.m_scrollStep;
            }

            set
            {
                // Only the next scroll is affected, so nothing is redrawn.
                this.m_scrollStep = value;
                if (this.m_labelFormat == LabelFormat.Normal)
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxValue - this.m_minValue) / 100.0;
                }
                else
                {
                    this.m_scrollAmount = this.m_scrollStep * (this.m_maxDateValue - this.m_minDateValue) / 100.0;
                }
            }
        }

        /// <summary>
        /// The time, in milliseconds, between scroll steps when the axis is scrolling.
        /// </summary>
        [Browsable(false), Description("The time, in milliseconds, between scroll steps when the axis is scrolling.")]
        public int ScrollInterval
        {
            get
            {
                return this.m_scrollInterval;
            }

            set
            {
                // 0 means no pause between scroll steps.
                this.m_scrollInterval = value;
            }
        }

        internal float[] MinorTickYValues
        {
            get
            {
                return this.m_minorTickYValues;
            }

            set
            {
                this.m_minorTickYValues = value;
            }
        }

        internal float[] MajorTickYValues
        {
            get
            {
                return this.m_majorTickYValues;
            }

            set
            {
                this.m_majorTickYValues = value;
            }
        }

        internal float[] MinorTickXValues
        {
            get
            {
                return this.m_minorTickXValues;
            }

            set
            {
                this.m_minorTickXValues = value;
            }
        }

        internal float[] MajorTickXValues
        {
            get
            {
                return this.m_majorTickXValues;
            }

            set
            {
                this.m_majorTickXValues = value;
            }
        }

        /// <summary>
        /// Turns on the ordering checks and message boxes in the min/max setters.
        /// </summary>
        internal bool DesignMode
        {
            get
            {
                return this.m_bDesignMode;
            }

            set
            {
                this.m_bDesignMode = value;
            }
        }

        /// <summary>
        /// Set by XAxis.DrawBottom. It stays empty until the axis is drawn, and is empty when the
        /// arrows are hidden.
        /// </summary>
        internal Rectangle ScrollDownRect
        {
            get
            {
                return this.m_scrollDownRect;
            }
        }

        internal Rectangle ScrollUpRect
        {
            get
            {
                return this.m_scrollUpRect;
            }
        }

        internal bool Scrolling
        {
            get
            {
                return this.m_bScrolling;
            }
        }

        internal bool ScrollVisible
        {
            get
            {
                return this.m_scrollVisible;
            }

            set
            {
                this.m_scrollVisible = value;
            }
        }

        /// <summary>
        /// Starts scrolling down.
        /// </summary>
        public void StartScrollDown()
        {
            // Runs on the caller's thread until StopScroll clears m_bScrolling.
            // Application.DoEvents lets queued input, such as the mouse release that calls
            // StopScroll, run between steps; without it the loop could never end. The fields are
            // changed directly, so there is no design-mode check and the width of the range stays
            // the same.
            this.m_bScrolling = true;
            while (this.m_bScrolling)
            {
                if (this.m_labelFormat == LabelFormat.Normal)
                {
                    this.m_minValue -= this.m_scrollAmount;
                    this.m_maxValue -= this.m_scrollAmount;
                }
                else
                {
                    this.m_minDateValue -= this.m_scrollAmount;
                    this.m_maxDateValue -= this.m_scrollAmount;
                }

                this.m_bRedraw = true;
                this.UpdateLabels();
                this.NotifyControl();
                Application.DoEvents();
                if (this.m_scrollInterval > 0)
                {
                    Thread.Sleep(this.m_scrollInterval);
                }
            }
        }

        /// <summary>
        /// Starts scrolling up.
        /// </summary>
        public void StartScrollUp()
        {
            this.m_bScrolling = true;
            while (this.m_bScrolling)
            {
                if (this.m_labelFormat == LabelFormat.Normal)
                {
                    this.m_maxValue += this.m_scrollAmount;
                    this.m_minValue += this.m_scrollAmount;
                }
                else
                {
                    this.m_maxDateValue += this.m_scrollAmount;
                    this.m_minDateValue += this.m_scrollAmount;
                }
                
                this.m_bRedraw = true;
                this.UpdateLabels();
                this.NotifyControl();
                Application.DoEvents();
                if (this.m_scrollInterval > 0)
                {
                    Thread.Sleep(this.m_scrollInterval);
                }
            }
        }

        /// <summary>
        /// Stops the scrolling.
        /// </summary>
        public void StopScroll()
        {
            this.m_bScrolling = false;
        }

        /// <summary>
        /// Sets the min.
        /// </summary>
        /// <param name="val">The new minimum.</param>
        internal void SetMin(double val)
        {
            // In DateTime mode val is a tick count, written without the design-mode check or a new
            // scroll amount. Otherwise it goes through the MinValue setter.
            if (this.LabelFormat == LabelFormat.DateTime)
            {
                this.m_minDateValue = val;
                this.m_bRedraw = true;
                this.UpdateLabels();
                NotifyControl();
            }
            else
            {
                this.MinValue = val;
            }
        }

        /// <summary>
        /// Sets the max.
        /// </summary>
        /// <param name="val">The new maximum.</param>
        internal void SetMax(double val)
        {
            if (this.LabelFormat == LabelFormat.DateTime)
            {
                this.m_maxDateValue = val;
                this.m_bRedraw = true;
                this.UpdateLabels();
                NotifyControl();
            }
            else
            {
                this.MaxValue = val;
            }
        }

        /// <summary>
        /// Gets the min.
        /// </summary>
        /// <returns>The minimum value, double.</returns>
        protected double GetMin()
        {
            // The unit follows LabelFormat: ticks in DateTime mode, axis units otherwise.
            if (this.LabelFormat == LabelFormat.DateTime)
            {
                return this.m_minDateValue;
            }
            else
            {
                return this.m_minValue;
            }
        }

        /// <summary>
        /// Gets the max.
        /// </summary>
        /// <returns>The maximum value, double.</returns>
        protected double GetMax()
        {
            if (this.LabelFormat == LabelFormat.DateTime)
            {
                return this.m_maxDateValue;
            }
            else
            {
                return this.m_maxValue;
            }
        }

        /// <summary>
        /// Draws the axis.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <param name="rc">A rectangle describing the virtual area to be drawn.</param>
        internal virtual void Draw(Graphics g, Rectangle rc)
        {
        }

        /// <summary>
        /// Gets the size of axis.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <returns>An integer size in pixels (vertical size for a YAxis type and horizontal for an XAxis type).</returns>
        internal int GetAxisSize(Graphics g)
        {
            // Labels must hold at least one entry here; Labels[0] is indexed below.
            int numHeight = 0;

            // Return 0 if the axis is not visible
            if (!this.m_bVisible)
            {
                return numHeight;
            }

            if (this is XAxis)
            {
                // What size am I?
                // Start with label (if present)
                if (m_label != "")
                {
                    // 1.2 matches the amount DrawLabelBottom takes from the drawing rectangle.
                    numHeight = (int)(1.2 * this.GetLabelSize(g, m_label, m_labelFont).Height);
                }

                // two lines of text and spaces between text, lines, and labels
                numHeight += 2 * (int)this.GetLabelSize(g, this.Labels[0].ToString(), m_tickLabelFont).Height;
                numHeight += 3;
            }
            else
            {
                // This is a YAxis and we need to deal with text being displayed on the vertical axis
                // Start with label (if present)
                if (m_label != "")
                {
                    // Sized by the widest single character of the label.
                    numHeight = (int)(1.4 * this.GetMaxCharSize(g, m_label, m_labelFont));
                }

                // The heighst character for ticks, the widest tick texts, and spaces between text, lines, and labels
                int horizHeight = (int)this.GetLabelSize(g, this.Labels[0].ToString(), m_tickLabelFont).Height;
                // Already includes a 10% margin.
                float tickSize = this.GetMaxLabelSize(g);
                numHeight += (int)tickSize + horizHeight;
                numHeight += 3;
            }

            return numHeight;
        }

        /// <summary>
        /// Gets the size of the label.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <param name="label">The string value of the label to be drawn.</param>
        /// <param name="font">The Font used to size the string.</param>
        /// <returns>The size of the label, a System.Drawing.SizeF struct.</returns>
        protected SizeF GetLabelSize(Graphics g, string label, Font font)
        {
            return g.MeasureString(label, font);
        }

        /// <summary>
        /// Right justifies a string.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <param name="brush">The brush to draw the string with.</param>
        /// <param name="rect">The Rectangle of the drawable screen area.</param>
        /// <param name="str">The string to draw.</param>
        /// <param name="font">The Font used to size the string.</param>
        protected void DrawStringRight(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            float strWidth = this.GetLabelSize(g, str, font).Width;
            // A string wider than rect starts left of rect.X.
            float posX = rect.X + (rect.Width - strWidth);
            g.DrawString(str, font, brush, posX, rect.Y);
        }

        /// <summary>
        /// Center justify a string.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <param name="brush">The brush to draw the string with.</param>
        /// <param name="rect">The Rectangle of the drawable screen area.</param>
        /// <param name="str">The string to draw.</param>
        /// <param name="font">The Font used to size the string.</param>
        protected void DrawStringCenter(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            float strWidth = this.GetLabelSize(g, str, font).Width;
            float posX = rect.X + ((rect.Width - strWidth) / 2);
            g.DrawString(str, font, brush, posX, rect.Y);
        }

        /// <summary>
        /// Updates all the tick labels in the m_labels ArrayList from current parameters.
        /// </summary>
        internal void UpdateLabels()
        {
            // Both branches require the numeric range to be increasing, in DateTime mode as well.
            // When it is not, the previous labels are kept unchanged.
            if (this.m_maxValue > this.m_minValue)
            {
                if (this.m_labelFormat == LabelFormat.Normal)
                {
                    string strFmt;
                    string strProto;
                    string strTemp;

                    // Precision 1 gives "{0:f1}", so 2.5 prints as "2.5" in the current culture.
                    strFmt = string.Format("0:f{0}", this.m_labelPrecision);
                    strProto = "{" + strFmt + "}";

                    this.m_labels.Clear();

                    if (this.m_axisType == AxisType.Log)
                    {
                        // Snaps the range and resets tick counts before any label value is
                        // computed.
                        SetLogProperties(true);
                    }

                    strTemp = string.Format(strProto, this.m_minValue);
                    this.m_labels.Add(new TickLabel(this.m_minValue, strTemp));
                    for (int i = 1; i <= this.m_majorTickCount; i++)
                    {
                        // Major ticks split the range into m_majorTickCount + 1 equal parts. For
                        // 0..10 with 4 majors the step is 2, giving labels 0, 2, 4, 6, 8, 10, so
                        // the list always holds count + 2 entries.
                        double val = i * ((m_maxValue - m_minValue) / (m_majorTickCount + 1));
                        val += m_minValue;
                        if (this.m_axisType == AxisType.Log)
                        {
                            // Log mode puts one major tick per decade above the minimum, with the
                            // range already snapped by SetLogProperties. For 0.1..100 the labels
                            // are 0.1, 1, 10, 100.
                            val = Math.Pow(10, Math.Log10(m_minValue) + i);
                        }

                        strTemp = string.Format(strProto, val);
                        this.m_labels.Add(new TickLabel(val, strTemp));
                    }

                    strTemp = string.Format(strProto, this.m_maxValue);
                    this.m_labels.Add(new TickLabel(this.m_maxValue, strTemp));
                }

                if (this.m_labelFormat == LabelFormat.DateTime)
                {
                    string strTemp;
                    DateTime dt = DateTime.Now;
                    long baseTickCount = DateTime.Now.Ticks;
                    try
                    {
                        // An out-of-range tick count throws; dt then keeps the current time.
                        dt = new DateTime((long)this.m_minDateValue);
                    }
                    catch
                    {
                    }

                    this.m_labels.Clear();
                    strTemp = dt.ToString(this.m_strDateTimeFormat);
                    this.m_labels.Add(new TickLabel(this.m_minDateValue, strTemp));
                    for (int i = 1; i <= this.m_majorTickCount; i++)
                    {
                        double val = i * ((this.m_maxDateValue - this.m_minDateValue) / (this.m_majorTickCount + 1));
                        val += this.m_minDateValue;
                        try
                        {
                            dt = new DateTime((long)val);
                        }
                        catch
                        {
                            // If the tick's own position is out of DateTime range, it is shown at
                            // its offset from the minimum, measured from the current time. A tick
                            // one minute past the minimum shows now + 1 minute.
                            dt = new DateTime((long)(baseTickCount + val - this.m_minDateValue));
                        }

                        strTemp = dt.ToString(this.m_strDateTimeFormat);
                        this.m_labels.Add(new TickLabel(val, strTemp));
                    }

                    try
                    {
                        // If this conversion fails, dt keeps the time of the last label built, so
                        // the max label repeats it.
                        dt = new DateTime((long)this.m_maxDateValue);
                    }
                    catch
                    {
                    }

                    strTemp = dt.ToString(this.m_strDateTimeFormat);
                    this.m_labels.Add(new TickLabel(this.m_maxDateValue, strTemp));
                }
            }
        }

        /// <summary>
        /// Gets the size of the max label.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <returns>The size of the label</returns>
        internal float GetMaxLabelSize(Graphics g)
        {
            float size = 0.0f;
            float labelSize = 0.0f;
            string labelStr = string.Empty;

            foreach (TickLabel tl in this.m_labels)
            {
                labelStr = tl.Label;
                labelSize = g.MeasureString(labelStr, this.m_tickLabelFont).Width;
                if (labelSize > size)
                {
                    size = labelSize;
                }
            }

            // 10% margin: a widest label of 50 px gives 55. An empty list gives 0.
            size *= 1.1f;

            return size;
        }

        /// <summary>
        /// Gets the max label character size.
        /// </summary>
        /// <param name="g">The graphics object to be drawn on.</param>
        /// <param name="label">The string to be analyzed.</param>
        /// <param name="font">The Font used to size the string.</param>
        /// <returns>The size of the character</returns>
        internal float GetMaxCharSize(Graphics g, string label, Font font)
        {
            float size = 0.0f;
            float labelSize = 0.0f;

            for (int i = 0; i < label.Length; i++)
            {
                labelSize = g.MeasureString(label[i].ToString(), font).Width;
                if (labelSize > size)
                {
                    size = labelSize;
                }
            }

            return size;
        }

        /// <summary>
        /// Sets the Log properties.
        /// </summary>
        /// <param name="log">Use a log layout for the axis.</param>
        protected void SetLogProperties(bool log)
        {
            if (log)
            {
                double val;
                const int len = 3;

                if (this.m_maxValue > 0)
                {
                    // Rounds the maximum up to a power of ten: 50 becomes 100. The test keeps a
                    // maximum equal to 10^(ceiling - 1). That case arises when Log10 of an exact
                    // power returns slightly above a whole number, and without the test it would
                    // step up one more decade.
                    val = Math.Log10(this.m_maxValue);
                    val = Math.Ceiling(val);
                    double testval = Math.Pow(10, val - 1);
                    if (this.m_maxValue != testval)
                    {
                        this.m_maxValue = Math.Pow(10, val);
                    }

                    if (this.m_minValue > 0 && this.m_minValue < this.m_maxValue)
                    {
                        val = Math.Log10(this.m_minValue);
                        // Rounding to 10 digits before Floor keeps a logarithm that comes out just
                        // under a whole number from dropping a decade. A minimum of 3 becomes 1,
                        // and 0.5 becomes 0.1.
                        double round = Math.Floor(Math.Round(val, 10));
                        this.m_minValue = Math.Pow(10, round);
                    }
                    else
                    {
                        // With no usable minimum, the range is set to len = 3 decades below the
                        // maximum: a maximum of 100 gives 0.1.
                        val = Math.Log10(this.m_maxValue) - len;
                        this.m_minValue = Math.Pow(10, val);
                    }
                }
                else
                {
                    // A non-positive maximum has no logarithm, so the range falls back to
                    // 0.1..100.
                    this.m_minValue = 0.1;
                    this.m_maxValue = 100.0;
                }

                // Eight minor marks sit at 2..9 times each decade. XAxis.DrawBottom relies on this
                // through its i % 9 layout.
                this.m_minorTickCount = 8;
                val = Math.Log10(this.m_maxValue) - Math.Log10(this.m_minValue);
                // Major ticks are the inner decade boundaries. 0.1..100 spans 3 decades, giving 2
                // major ticks.
                this.m_majorTickCount = (int)(val - 1);

                if (Math.Log10(this.m_minValue) < 0)
                {
                    // Raises precision to the number of decimals the minimum needs: 0.001 needs 3.
                    // This writes the field directly, so it can exceed the cap of 5 in
                    // LabelPrecision.
                    this.m_labelPrecision = (int)Math.Max(this.m_labelPrecision, Math.Abs(Math.Log10(this.m_minValue)));
                }
            }
        }
    }
}
