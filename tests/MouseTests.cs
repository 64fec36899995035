/*
 * Drives a painted TestGraph with mouse presses, moves and releases and checks what the graph
 * does: rubber-band zoom and its undo, the zoom context menu, the values CursorChanged and
 * MarkerChanged report, marker dragging and the X axis scroll arrow. Painted feeds two series, y =
 * x and y = 2x over x = 0..10, and renders once so the layout rectangles the presses aim at are
 * set. Limits snapshots both axes' limits for before-and-after comparisons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.Trend.Tests
{
	// The mouse on a painted graph: zoom, its menu, the cursor, the markers and the axis scroll arrows
	public class MouseTests
	{
		static TestGraph Painted()
		{
			TestGraph graph = new TestGraph();
			graph.Feed(x => x, x => 2 * x);
			// The rectangles the presses are aimed at are read after this paint.
			graph.Render();
			return graph;
		}

		static double[] Limits(TrendGraph graph)
		{
			return new double[]{graph.XAxis.MinValue, graph.XAxis.MaxValue, graph.YLeftAxis.MinValue, graph.YLeftAxis.MaxValue};
		}

		[Fact]
		public void Zoom_NarrowsTheAxesToTheDraggedRectangleAndGoesBack()
		{
			TestGraph graph = Painted();
			string events = "";
			graph.ZoomedIn += delegate { events += "in "; };
			graph.ZoomedOut += delegate { events += "out "; };
			graph.ZoomedNormal += delegate { events += "normal"; };
			double[] start = Limits(graph);
			Rectangle p = graph.PlotRectangle;

			// The first drag spans the middle half of the plot both ways; the second, smaller one
			// zooms further so ZoomOut has a level to go back to.
			graph.DragAcross(p.X + p.Width / 4, p.Y + p.Height / 4, p.X + p.Width * 3 / 4, p.Y + p.Height * 3 / 4);
			double[] zoomed = Limits(graph);
			graph.DragAcross(p.X + 20, p.Y + 20, p.X + 60, p.Y + 60);

			// X 0..10 and Y 0..25 narrowed to their middle halves
			Assert.Equal(new double[]{2.5, 7.5, 6.25, 18.75}, zoomed, new Near(0.1));
			Assert.False(graph.XAxisAutoScale || graph.YLeftAxisAutoScale);
			// ZoomOut undoes only the second zoom, back to the first zoomed limits; ZoomNormal
			// then returns to the painted start and turns Y autoscaling on again.
			graph.ZoomOut();
			Assert.Equal(zoomed, Limits(graph));
			graph.ZoomNormal();
			Assert.Equal(start, Limits(graph));
			Assert.True(graph.YLeftAxisAutoScale);
			Assert.Equal("in in out normal", events);
		}

		/// <summary>
		/// Tolerance comparer for the zoomed limits; every value hashes to 0, so values that Equals
		/// calls near never differ by hash.
		/// </summary>
		class Near : System.Collections.Generic.IEqualityComparer<double>
		{
			double m_tolerance;
			public Near(double tolerance) { m_tolerance = tolerance; }
			public bool Equals(double a, double b) { return Math.Abs(a - b) <= m_tolerance; }
			public int GetHashCode(double a) { return 0; }
		}

		[Fact]
		public void Zoom_IgnoresADragOfAFewPixels()
		{
			TestGraph graph = Painted();
			bool zoomed = false;
			graph.ZoomedIn += delegate { zoomed = true; };
			double[] start = Limits(graph);
			Rectangle p = graph.PlotRectangle;

			graph.DragAcross(p.X + 50, p.Y + 50, p.X + 50 + TrendGraph.MaxPlots, p.Y + 80);

			// A drag this short is expected to raise no ZoomedIn and leave the limits as painted.
			Assert.False(zoomed);
			Assert.Equal(start, Limits(graph));
		}

		[Fact]
		public void ZoomMenu_OpensOnAPressOutsideThePlotWhileZoomedAndZoomsOut()
		{
			TestGraph graph = Painted();
			double[] start = Limits(graph);
			Rectangle p = graph.PlotRectangle;
			// One zoom level only, so a single Zoom Out from the menu must bring back the start
			// limits.
			graph.DragAcross(p.X + 20, p.Y + 20, p.X + 80, p.Y + 80);
			bool zoomedOut = false;
			graph.ZoomedOut += delegate { zoomedOut = true; };
			graph.ZoomMenu.Popup += delegate
			{
				// what the user does in the menu: click Zoom Out; emptied, the menu closes at once
				foreach (MenuItem item in graph.ZoomMenu.MenuItems)
					if (item.Text == graph.ZoomOutMenu)
						item.PerformClick();
				graph.ZoomMenu.MenuItems.Clear();
			};

			// (2, 2) lies outside the plot area, where a press while zoomed opens ZoomMenu.
			graph.Press(2, 2);

			Assert.True(zoomedOut);
			Assert.Equal(start, Limits(graph));
		}

		[Fact]
		public void APressInThePlot_RaisesCursorChangedWithTheNearestPoint()
		{
			TestGraph graph = Painted();
			object[] values = null;
			graph.CursorChanged += (sender, e) => values = ((CursorEventArgs)e).Values;

			// The press is high on the 0..25 Y scale, far above both points at x = 7, yet 7.1
			// still resolves to that point: the values are its x followed by each plot's y, 7 and
			// 14.
			graph.Press(graph.XPixel(7.1), graph.PlotRectangle.Y + 10);
			graph.Release(graph.XPixel(7.1), graph.PlotRectangle.Y + 10);

			Assert.Equal(new object[]{7.0, 7.0, 14.0}, values);
		}

		[Fact]
		public void Marker_IsDrawnAndMovedBySetMarkerPositionAndByDraggingItsHandle()
		{
			TestGraph graph = Painted();
			Marker marker = graph.Markers[0];
			// Span matches exact ARGB, so the marker needs a colour nothing else on the graph is
			// painted in.
			marker.Color = Color.FromArgb(5, 150, 150);
			marker.Visible = true;
			object[] values = null;
			marker.MarkerChanged += (sender, e) => values = ((CursorEventArgs)e).Values;
			Rectangle p = graph.PlotRectangle;
			// Before any position is set the marker is expected at a third of the plot width,
			// within a pixel.
			Assert.InRange(TestGraph.Span(graph.Render(), p, marker.Color, false).X, p.X + p.Width / 3 - 1, p.X + p.Width / 3 + 1);

			graph.SetMarkerPosition(0, 7.0);
			Assert.Equal(new object[]{7.0, 7.0, 14.0}, values);
			Assert.InRange(TestGraph.Span(graph.Render(), p, marker.Color, false).X, graph.XPixel(7) - 1, graph.XPixel(7) + 1);

			// p.Bottom + 3 is below the plot area, on the marker's handle; dragging it from x = 7
			// to x = 2 reports 2 and the plots' y values 2 and 4.
			graph.Press(graph.XPixel(7), p.Bottom + 3);
			graph.Drag(graph.XPixel(2), p.Bottom + 3);
			graph.Release(graph.XPixel(2), p.Bottom + 3);
			Assert.Equal(new object[]{2.0, 2.0, 4.0}, values);
			Assert.True(marker.Visible);
		}

		[Fact]
		public void SetMarkerPosition_TakesADateOnADateAxis()
		{
			TestGraph graph = new TestGraph();
			DateTime start = new DateTime(2024, 5, 1, 12, 0, 0);
			graph.XAxis.LabelFormat = LabelFormat.DateTime;
			graph.XAxis.MinDateValue = start;
			graph.XAxis.MaxDateValue = start.AddMinutes(10);
			graph.XDateValues = new DateTime[,]{{start.AddMinutes(2), start.AddMinutes(6)}};
			graph.YValues = new double[,]{{1, 3}};
			graph.Markers[1].Visible = true;
			graph.Render();
			object[] values = null;
			graph.Markers[1].MarkerChanged += (sender, e) => values = ((CursorEventArgs)e).Values;

			// With one plot the values are the marker's date and that plot's y there, 3 at minute
			// 6.
			graph.SetMarkerPosition(1, start.AddMinutes(6));

			Assert.Equal(new object[]{start.AddMinutes(6), 3.0}, values);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void XAxisScrollArrow_ScrollsByStepsUntilReleasedAndReportsTheLimits(bool arrowsVisible)
		{
			TestGraph graph = Painted();
			// The arrows setting is applied before a fresh Render so the layout reflects it.
			graph.ScrollArrowsVisible = arrowsVisible;
			graph.Render();
			double[] start = Limits(graph);
			AxisScrollEventArgs scrolled = null;
			graph.XAxisScrollChanged += (sender, e) => scrolled = (AxisScrollEventArgs)e;
			Rectangle axis = graph.XAxisRectangle;
			// The release comes from a timer tick 50 ms later, while the press, just right of the
			// X axis rectangle, is expected to keep scrolling until it arrives; with the arrows
			// hidden the press must do nothing.
			using (Timer timer = new Timer())
			{
				timer.Interval = 50;
				timer.Tick += delegate { timer.Stop(); graph.Release(axis.Right + 1, axis.Y + 3); };
				timer.Start();

				graph.Press(axis.Right + 1, axis.Y + 3);
			}

			if (!arrowsVisible)
			{
				Assert.Null(scrolled);
				Assert.Equal(start, Limits(graph));
				return;
			}
			// moved up by whole steps of ScrollStep percent of the range
			double steps = (graph.XAxis.MinValue - start[0]) / (10 * graph.XAxis.ScrollStep / 100);
			Assert.True(steps >= 1 && Math.Abs(steps - Math.Round(steps)) < 1e-6);
			// The event's AxisLimits must carry the limits the axis holds after scrolling.
			Assert.Equal(graph.XAxis.MinValue, scrolled.AxisLimits.MinValue);
			Assert.Equal(graph.XAxis.MaxValue, scrolled.AxisLimits.MaxValue);
		}
	}
}
