/*
 * Renders TestGraph instances into bitmaps and checks painting by counting pixels of exact
 * colours. The checks cover where each plot, alarm colour, symbol, grid line, title, legend,
 * border and background lands, and how values map onto Normal, Inverted and Log axes. Each case
 * sets properties, renders once through OnPaint, then reads PlotRectangle and the other layout
 * rectangles that paint filled in. Count, Span and Inside from TestGraph do the measuring, so
 * expected positions are compared within a pixel or two.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.Trend.Tests
{
	// What a painted graph shows: plots, axes, symbols, alarms and decorations
	public class PaintingTests
	{
		/// <summary>
		/// Pixels are matched by exact ARGB, so these three colours must differ from any colour the
		/// graph paints by itself.
		/// </summary>
		static readonly Color First = Color.FromArgb(1, 180, 2);
		static readonly Color Second = Color.FromArgb(3, 4, 190);
		static readonly Color Third = Color.FromArgb(200, 100, 5);

		[Fact]
		public void EachPlot_IsDrawnInItsColourInsideThePlotArea()
		{
			TestGraph graph = new TestGraph();
			graph.Plots[0].Color = First;
			graph.Plots[1].Color = Second;
			graph.Feed(x => x, x => 10 - x);

			Bitmap b = graph.Render();

			Rectangle all = new Rectangle(0, 0, b.Width, b.Height);
			Rectangle plot = graph.PlotRectangle;
			// Inflating by one pixel takes in a line drawn on the plot area's edge; equal counts
			// inside it and across the whole bitmap show that no plot colour lands outside.
			plot.Inflate(1, 1);
			foreach (Color color in new Color[]{First, Second})
			{
				Assert.True(TestGraph.Count(b, plot, color) > 200);
				Assert.Equal(TestGraph.Count(b, all, color), TestGraph.Count(b, plot, color));
			}
		}

		[Fact]
		public void APlotOnTheRightAxis_IsScaledByIt()
		{
			TestGraph graph = new TestGraph();
			graph.YRightAxis.Visible = true;
			graph.Plots[1].YAxisIndex = 1;
			graph.Plots[1].Color = Second;
			graph.Feed(x => 1, x => 200);

			Bitmap b = graph.Render();

			// the right axis scales to 0..250, so 200 stands at 4/5 of the height
			Rectangle plot = graph.PlotRectangle;
			Assert.Equal(250, graph.YRightAxis.MaxValue);
			// Span over rows returns the line's top row in X; 200 / 250 = 4/5, so the line sits
			// 4/5 of the height above Bottom, within two pixels: a plot 250 pixels high puts it
			// 200 rows up.
			Assert.InRange(TestGraph.Span(b, TestGraph.Inside(plot), Second, true).X, plot.Bottom - plot.Height * 4 / 5 - 2, plot.Bottom - plot.Height * 4 / 5 + 2);
			// The right axis is laid out to the right of the plot area.
			Assert.True(graph.RightYAxisRectangle.Left >= plot.Right);
		}

		[Fact]
		public void TickLabels_ShowNumbersDatesAndPowersOfTen()
		{
			TestGraph graph = new TestGraph();
			DateTime start = new DateTime(2024, 5, 1, 12, 0, 0);
			graph.XAxis.LabelFormat = LabelFormat.DateTime;
			graph.XAxis.DateTimeFormat = "HH:mm";
			graph.XAxis.MinDateValue = start;
			graph.XAxis.MaxDateValue = start.AddMinutes(50);
			graph.YLeftAxis.LabelPrecision = 2;
			graph.YRightAxis.Visible = true;
			graph.YRightAxis.MinValue = 1;
			graph.YRightAxis.MaxValue = 1000;
			graph.YRightAxis.AxisType = AxisType.Log;

			graph.Render();

			// A 50 minute span gives six labels ten minutes apart, the Y range 0..10 gives labels
			// every 2 with two decimals, and the log axis 1..1000 labels each power of ten with
			// one decimal.
			Assert.Equal(new string[]{"12:00", "12:10", "12:20", "12:30", "12:40", "12:50"}, Labels(graph.XAxis));
			Assert.Equal(new string[]{"0.00", "2.00", "4.00", "6.00", "8.00", "10.00"}, Labels(graph.YLeftAxis));
			Assert.Equal(new string[]{"1.0", "10.0", "100.0", "1000.0"}, Labels(graph.YRightAxis));

			// a minimum between powers of ten goes down to the one below it
			graph.YRightAxis.MinValue = 5;
			graph.YRightAxis.AxisType = AxisType.Log;
			Assert.Equal(1, graph.YRightAxis.MinValue);
		}

		/// <summary>
		/// Each entry of Labels is cast to TickLabel and its Label string taken, in order.
		/// </summary>
		static string[] Labels(ScrollAxis axis)
		{
			string[] labels = new string[axis.Labels.Count];
			for (int i = 0; i < labels.Length; i++)
				labels[i] = ((TickLabel)axis.Labels[i]).Label;
			return labels;
		}

		[Theory]
		[InlineData(AxisType.Normal, 2, 0.8)]
		[InlineData(AxisType.Inverted, 2, 0.2)]
		[InlineData(AxisType.Log, 10, 2.0 / 3)]
		public void AValue_StandsWhereItsAxisTypePutsIt(AxisType type, double value, double fromTop)
		{
			TestGraph graph = new TestGraph();
			graph.YLeftAxisAutoScale = false;
			graph.YLeftAxis.AxisType = type;
			// A logarithm of 0 is undefined, so Log uses 1..1000 while the other types use 0..10.
			graph.YLeftAxis.MinValue = type == AxisType.Log ? 1 : 0;
			graph.YLeftAxis.MaxValue = type == AxisType.Log ? 1000 : 10;
			graph.Plots[0].Color = First;
			graph.Feed(x => value);

			Bitmap b = graph.Render();

			Rectangle plot = graph.PlotRectangle;
			// fromTop traces the mapping: Normal puts 2 of 0..10 at 1 - 0.2 = 0.8 of the height
			// from the top, Inverted at 0.2, and Log puts 10 one decade into three, so 1 - 1/3 =
			// 2/3.
			int row = plot.Top + (int)(plot.Height * fromTop);
			// Span over rows gives the constant line's top row in X, checked within two pixels.
			Assert.InRange(TestGraph.Span(b, TestGraph.Inside(plot), First, true).X, row - 2, row + 2);
			// the line reaches the last point, at the X axis' maximum
			Assert.True(TestGraph.Span(b, TestGraph.Inside(plot), First, false).Y >= plot.Right - 3);
		}

		[Theory]
		[InlineData(PlotType.Line, true, false)]
		[InlineData(PlotType.Symbols, false, true)]
		[InlineData(PlotType.LineAndSymbols, true, true)]
		public void PlotType_DrawsLinesSymbolsOrBoth(PlotType type, bool line, bool symbols)
		{
			TestGraph graph = new TestGraph();
			graph.Plots[0].Color = First;
			graph.Plots[0].PlotType = type;
			// Two points at x = 2 and x = 8 with the same y give a flat line between them.
			graph.XValues = new double[,]{{2, 8}};
			graph.YValues = new double[,]{{5, 5}};

			Bitmap b = graph.Render();

			// a symbol is a 5 pixel square at each point; the line between them is one pixel high
			Rectangle plot = graph.PlotRectangle;
			// One-pixel columns: one through the first point, where a symbol shows 5 pixels and a
			// bare line end 1, and one at x = 5, crossed only by the line.
			Rectangle atPoint = new Rectangle(graph.XPixel(2), plot.Top, 1, plot.Height);
			Rectangle between = new Rectangle(graph.XPixel(5), plot.Top, 1, plot.Height);
			Assert.Equal(symbols ? 5 : 1, TestGraph.Count(b, atPoint, First));
			Assert.Equal(line ? 1 : 0, TestGraph.Count(b, between, First));
		}

		[Fact]
		public void DotSymbols_AreDrawnAtThePoints()
		{
			TestGraph graph = new TestGraph();
			graph.Plots[0].Color = First;
			graph.Plots[0].PlotType = PlotType.Symbols;
			graph.Plots[0].Symbol = Symbol.Dot;
			graph.XValues = new double[,]{{2, 8}};
			graph.YValues = new double[,]{{5, 5}};

			Bitmap b = graph.Render();

			// A seven-pixel-wide band centred on the point at x = 2; more than 20 matching pixels
			// shows a filled dot was drawn.
			Rectangle atPoint = new Rectangle(graph.XPixel(2) - 3, graph.PlotRectangle.Top, 7, graph.PlotRectangle.Height);
			Assert.True(TestGraph.Count(b, atPoint, First) > 20);
		}

		[Theory]
		[InlineData(AxisType.Normal, true)]
		[InlineData(AxisType.Inverted, false)]
		public void Alarms_ColourTheLinePastEachEnabledAlarm(AxisType type, bool lowAlarm)
		{
			TestGraph graph = new TestGraph();
			graph.YLeftAxisAutoScale = false;
			graph.YLeftAxis.AxisType = type;
			// Only the maximum is set; the series y = x over 0..10 crosses both alarm values, 3
			// and 7.
			graph.YLeftAxis.MaxValue = 10;
			Plot plot = graph.Plots[0];
			plot.Color = First;
			plot.HighAlarmEnable = true;
			plot.HighAlarmValue = 7;
			plot.HighAlarmColor = Second;
			plot.LowAlarmEnable = lowAlarm;
			plot.LowAlarmValue = 3;
			plot.LowAlarmColor = Third;
			graph.Feed(x => x);

			Bitmap b = graph.Render();

			Rectangle area = TestGraph.Inside(graph.PlotRectangle);
			// Value 7 stands 0.3 of the height from the top on a Normal axis and 0.7 on an
			// Inverted one.
			int highRow = graph.PlotRectangle.Top + (int)(graph.PlotRectangle.Height * (type == AxisType.Inverted ? 0.7 : 0.3));
			Point high = TestGraph.Span(b, area, Second, true);
			Point normal = TestGraph.Span(b, area, First, true);
			// Inverted puts high values low, so the high-alarm colour must start at or below the
			// alarm row and the normal colour end at or above it; Normal mirrors this.
			if (type == AxisType.Inverted)
			{
				Assert.True(high.X >= highRow - 1 && normal.Y <= highRow + 1);
			}
			else
			{
				Assert.True(high.Y <= highRow + 1 && normal.X >= highRow - 1);
			}
			Assert.True(TestGraph.Count(b, area, First) > 50);
			Assert.True(TestGraph.Count(b, area, Second) > 50);
			// With the low alarm disabled, at most 50 pixels of its colour may appear.
			Assert.Equal(lowAlarm, TestGraph.Count(b, area, Third) > 50);
		}

		[Fact]
		public void Title_TakesTheTopOfTheControlWhileVisible()
		{
			TestGraph graph = new TestGraph();
			graph.Title.Text = "Pressure";
			// The rectangles are captured from the render with the title shown, then compared
			// against a second render with it hidden.
			Bitmap b = graph.Render();
			Rectangle title = graph.TitleRectangle;
			int plotTop = graph.PlotRectangle.Top;

			graph.Title.Visible = false;
			graph.Render();

			Assert.True(title.Height > 5 && plotTop >= title.Bottom);
			// Fewer background pixels than the rectangle's area shows that title text was drawn
			// there.
			Assert.True(TestGraph.Count(b, title, graph.BackColor) < title.Width * title.Height);
			Assert.True(graph.TitleRectangle.IsEmpty);
			// Hiding the title gives its height back, so the plot area starts higher.
			Assert.True(graph.PlotRectangle.Top < plotTop);
		}

		[Theory]
		[InlineData(LegendPlacement.Left)]
		[InlineData(LegendPlacement.Right)]
		[InlineData(LegendPlacement.Bottom)]
		public void Legend_StandsBesideThePlotWhereItIsPlaced(LegendPlacement placement)
		{
			TestGraph graph = new TestGraph();
			graph.Legend.Visible = true;
			graph.Legend.Location = placement;
			graph.Plots[0].Color = First;

			Bitmap b = graph.Render();

			Rectangle legend = graph.LegendRectangle;
			Rectangle plot = graph.PlotRectangle;
			// Left and Right place the legend beside the plot's sides, and Bottom below it.
			bool beside = placement == LegendPlacement.Left ? legend.Right <= plot.Left
				: placement == LegendPlacement.Right ? legend.Left >= plot.Right
				: legend.Top >= plot.Bottom;
			Assert.True(beside);
			// The legend's symbol for the first plot is drawn in that plot's colour, at least 49
			// pixels of it.
			Assert.True(TestGraph.Count(b, legend, First) >= 49);
		}

		[Theory]
		[InlineData(BorderStyle.Fixed3D)]
		[InlineData(BorderStyle.FixedSingle)]
		[InlineData(BorderStyle.None)]
		public void Border_IsDrawnInItsStyle(BorderStyle style)
		{
			TestGraph graph = new TestGraph();
			graph.Border.Style = style;
			graph.Border.Color = First;
			graph.Border.ShadowColor = Second;
			graph.Border.Size = 2;

			Bitmap b = graph.Render();

			// Pixel (1, 1) and its mirror at the bottom-right lie inside the 2-pixel border:
			// Fixed3D draws the bottom-right in ShadowColor, FixedSingle draws both in Color, and
			// None leaves BackColor.
			Color topLeft = style == BorderStyle.None ? graph.BackColor : First;
			Color bottomRight = style == BorderStyle.Fixed3D ? Second : topLeft;
			Assert.Equal(topLeft.ToArgb(), b.GetPixel(1, 1).ToArgb());
			Assert.Equal(bottomRight.ToArgb(), b.GetPixel(b.Width - 2, b.Height - 2).ToArgb());
		}

		[Fact]
		public void Grids_DrawLinesAtTheTicksOnlyWhenTurnedOn()
		{
			TestGraph graph = new TestGraph();
			graph.MajorGrid.Color = First;
			graph.MinorGrid.Color = Second;
			// With both grids off, no pixel of the major grid colour may appear anywhere on the
			// 400 x 300 control.
			Assert.Equal(0, TestGraph.Count(graph.Render(), new Rectangle(0, 0, 400, 300), First));

			graph.MajorGrid.HorizontalVisible = true;
			graph.MinorGrid.VerticalVisible = true;
			Bitmap b = graph.Render();

			// major lines across at the Y axis' major ticks, minor lines down at the X axis' minor ticks
			Rectangle plot = TestGraph.Inside(graph.PlotRectangle);
			// A horizontal major line is expected a fifth of the height from the top and a
			// vertical minor line a twenty-fifth of the width from the left; 3-pixel bands allow
			// for rounding, and more than three quarters of each band's length must be grid
			// colour.
			int major = graph.PlotRectangle.Top + graph.PlotRectangle.Height / 5;
			Assert.True(TestGraph.Count(b, new Rectangle(plot.X, major - 1, plot.Width, 3), First) > plot.Width * 3 / 4);
			int minor = graph.PlotRectangle.X + graph.PlotRectangle.Width / 25;
			Assert.True(TestGraph.Count(b, new Rectangle(minor - 1, plot.Y, 3, plot.Height), Second) > plot.Height * 3 / 4);
			// Vertical major lines stay off, so under half of the minor line's column may be major
			// colour.
			Assert.True(TestGraph.Count(b, new Rectangle(minor - 1, plot.Y, 3, plot.Height), First) < plot.Height / 2);
		}

		[Fact]
		public void BackgroundImages_FillTheControlAndThePlotArea()
		{
			TestGraph graph = new TestGraph();
			// The control image matches the control's size; the plot image is only 10 x 10, yet
			// its colour is expected at the plot's centre.
			graph.BackgroundImage = Solid(First, graph.Size);
			graph.PlotBackgroundImage = Solid(Second, new Size(10, 10));

			Bitmap b = graph.Render();

			Rectangle plot = graph.PlotRectangle;
			Assert.Equal(First.ToArgb(), b.GetPixel(b.Width / 2, 4).ToArgb());
			Assert.Equal(Second.ToArgb(), b.GetPixel(plot.X + plot.Width / 2, plot.Y + plot.Height / 2).ToArgb());
		}

		static Bitmap Solid(Color color, Size size)
		{
			Bitmap image = new Bitmap(size.Width, size.Height);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(color);
			}
			return image;
		}
	
		[Fact]
		public void Gradients_PaintInTheSolidColourTheyFallBackTo()
		{
			TestGraph graph = new TestGraph();
			graph.BackColor = First;
			graph.BackgroundGradient = Gradient.Vertical;
			graph.PlotBackgroundColor = Second;
			graph.PlotBackgroundGradient = Gradient.Horizontal;
			graph.Legend.Visible = true;
			graph.Legend.BackColor = Third;
			graph.Legend.BackgroundGradient = Gradient.Vertical;

			Bitmap b = graph.Render();

			Rectangle plot = graph.PlotRectangle;
			Rectangle legend = graph.LegendRectangle;
			// Each area is sampled where only its own fill shows: near the top edge of the
			// control, at the plot's centre, and just inside the legend's corner.
			Assert.Equal(First.ToArgb(), b.GetPixel(b.Width / 2, 4).ToArgb());
			Assert.Equal(Second.ToArgb(), b.GetPixel(plot.X + plot.Width / 2, plot.Y + plot.Height / 2).ToArgb());
			Assert.Equal(Third.ToArgb(), b.GetPixel(legend.X + 1, legend.Y + 1).ToArgb());
		}
	}
}
