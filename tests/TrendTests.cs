/*
 * Feeds data into TestGraph through AddPoint, the XValues, XDateValues and YValues arrays and
 * Clear, then checks axis scaling and scrolling after Operate, the drawn plots, and the text and
 * bitmap files the graph writes. BufferSize bounds how many points per series stay buffered, so
 * older points drop out of both the Y autoscale and SaveToTextFile. Temporary files come from
 * Path.GetTempFileName and are deleted at the end of each case.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.Trend.Tests
{
	// Feeding data: points into the circular buffer, whole arrays, scaling and scrolling, saving to text
	public class TrendTests
	{
		[Fact]
		public void AddPointAndOperate_ScrollXToTheNewestPointAndScaleYOverTheBuffer()
		{
			// The graph is hosted on a shown form and events are pumped after each Operate, so a
			// real paint lays out PlotRectangle, which must then be non-empty.
			using (Form form = new Form())
			{
				TestGraph graph = new TestGraph();
				form.Controls.Add(graph);
				form.Show();
				graph.BufferSize = 3;
				// Four points go into a buffer of three, so the last one pushes out the 100.
				double[] ys = {100, 10, 20, 30};
				for (int i = 0; i < ys.Length; i++)
				{
					graph.AddPoint(new double[]{i + 1}, new double[]{ys[i]});
					graph.Operate();
					Application.DoEvents();
				}

				// X keeps its span of 10 and scrolls to the newest x: 4 - 10 = -6.
				Assert.Equal(4, graph.XAxis.MaxValue);
				Assert.Equal(-6, graph.XAxis.MinValue);
				// 100 has left the buffer of 3 points; 30 rounds up to 35
				Assert.Equal(0, graph.YLeftAxis.MinValue);
				Assert.Equal(35, graph.YLeftAxis.MaxValue);
				Assert.False(graph.PlotRectangle.IsEmpty);
			}
		}

		[Fact]
		public void AddPointWithDates_ScrollsTheDateAxisKeepingItsSpan()
		{
			TestGraph graph = new TestGraph();
			DateTime start = new DateTime(2024, 5, 1, 12, 0, 0);
			graph.XAxis.LabelFormat = LabelFormat.DateTime;
			graph.XAxis.MinDateValue = start.AddMinutes(-10);
			graph.XAxis.MaxDateValue = start;

			// The axis spans 10 minutes; points at minutes 0 and 30 move it to end at minute 30
			// and start at minute 20.
			graph.AddPoint(new DateTime[]{start}, new double[]{1});
			graph.AddPoint(new DateTime[]{start.AddMinutes(30)}, new double[]{2});
			graph.Operate();

			Assert.Equal(start.AddMinutes(30), graph.XAxis.MaxDateValue);
			Assert.Equal(start.AddMinutes(20), graph.XAxis.MinDateValue);
		}

		[Fact]
		public void XAxis_ScrollsOnlyWhenAutoScrollAndFitsTheDataWhenAutoScaled()
		{
			// still has AutoScroll off and keeps 0..10 though its points lie past 10; fitted
			// autoscales X to exactly the points' range, 12..18.
			TestGraph still = new TestGraph();
			still.XAxisAutoScroll = false;
			TestGraph fitted = new TestGraph();
			fitted.XAxisAutoScale = true;
			foreach (TestGraph graph in new TestGraph[]{still, fitted})
			{
				graph.AddPoint(new double[]{12}, new double[]{1});
				graph.AddPoint(new double[]{18}, new double[]{2});
				graph.Operate();
			}

			Assert.Equal(0, still.XAxis.MinValue);
			Assert.Equal(10, still.XAxis.MaxValue);
			Assert.Equal(12, fitted.XAxis.MinValue);
			Assert.Equal(18, fitted.XAxis.MaxValue);
		}

		/// <summary>
		/// Cases traced: 10..30 gives 0..35 and 10..36 gives 0..40; a negative minimum is lowered
		/// too, -12..5 giving -15..10; two zeros give -1..1.5.
		/// </summary>
		[Theory]
		[InlineData(10, 30, 0, 35)]
		[InlineData(10, 36, 0, 40)]
		[InlineData(-12, 5, -15, 10)]
		[InlineData(0, 0, -1, 1.5)]
		public void YAutoScale_StartsAtZeroOrBelowAndRoundsTheRangeUp(double y1, double y2, double min, double max)
		{
			TestGraph graph = new TestGraph();
			graph.AddPoint(new double[]{1}, new double[]{y1});
			graph.AddPoint(new double[]{2}, new double[]{y2});
			graph.Operate();

			Assert.Equal(min, graph.YLeftAxis.MinValue);
			Assert.Equal(max, graph.YLeftAxis.MaxValue);
		}

		[Fact]
		public void Clear_EmptiesTheBuffer()
		{
			TestGraph graph = new TestGraph();
			graph.Feed(x => x);
			graph.Clear();
			string file = Path.GetTempFileName();

			// After Clear the file gets no lines and the plot area shows none of the plot's
			// colour.
			graph.SaveToTextFile(file, false, 1, "", ",");

			Assert.Equal(0, TestGraph.Count(graph.Render(), TestGraph.Inside(graph.PlotRectangle), graph.Plots[0].Color));
			Assert.Empty(File.ReadAllLines(file));
			File.Delete(file);
		}

		[Fact]
		public void WholeArrays_OfNumbersAndDates_AreDrawn()
		{
			TestGraph numbers = new TestGraph();
			numbers.XValues = new double[,]{{0, 5, 10}, {0, 5, 10}};
			numbers.YValues = new double[,]{{1, 2, 1}, {2, 1, 2}};
			TestGraph dates = new TestGraph();
			DateTime start = new DateTime(2024, 5, 1, 12, 0, 0);
			dates.XAxis.LabelFormat = LabelFormat.DateTime;
			dates.XAxis.MinDateValue = start;
			dates.XAxis.MaxDateValue = start.AddMinutes(10);
			dates.XDateValues = new DateTime[,]{{start.AddMinutes(1), start.AddMinutes(5), start.AddMinutes(9)}};
			dates.YValues = new double[,]{{1, 2, 1}};

			Bitmap b = numbers.Render();
			Assert.True(TestGraph.Count(b, numbers.PlotRectangle, numbers.Plots[0].Color) > 100);
			Assert.True(TestGraph.Count(b, numbers.PlotRectangle, numbers.Plots[1].Color) > 100);
			Assert.True(TestGraph.Count(dates.Render(), dates.PlotRectangle, dates.Plots[0].Color) > 100);
		}

		[Fact]
		public void SaveToTextFile_WritesTheBufferedPointsOldestFirst()
		{
			TestGraph graph = new TestGraph();
			// Three of the four points stay buffered, so rows start at x = 2.
			graph.BufferSize = 3;
			for (int x = 1; x <= 4; x++)
			{
				graph.AddPoint(new double[]{x, x}, new double[]{x * 10, x * 100});
			}
			string file = Path.GetTempFileName();

			// The first call writes the file and the second, with true, appends to it; the third
			// argument sets the decimals, 2 then 0, and each row lists every series' x then y,
			// joined by the separator and a space.
			graph.SaveToTextFile(file, false, 2, "", ";");
			graph.SaveToTextFile(file, true, 0, "", ";");

			Assert.Equal(new string[]
				{
					"2.00; 20.00; 2.00; 200.00", "3.00; 30.00; 3.00; 300.00", "4.00; 40.00; 4.00; 400.00",
					"2; 20; 2; 200", "3; 30; 3; 300", "4; 40; 4; 400"
				}, File.ReadAllLines(file));
			File.Delete(file);
		}

		[Fact]
		public void SaveToTextFile_WritesOneDateColumnForSharedXValues()
		{
			TestGraph graph = new TestGraph();
			DateTime start = new DateTime(2024, 5, 1, 12, 0, 0);
			graph.XAxis.LabelFormat = LabelFormat.DateTime;
			// Both series share one row of dates, so each line has a single date column in HH:mm
			// followed by each series' y with one decimal.
			graph.XDateValues = new DateTime[,]{{start, start.AddMinutes(1)}};
			graph.YValues = new double[,]{{1, 2}, {3, 4}};
			string file = Path.GetTempFileName();

			graph.SaveToTextFile(file, false, 1, "HH:mm", ",");

			Assert.Equal(new string[]{"12:00, 1.0, 3.0", "12:01, 2.0, 4.0"}, File.ReadAllLines(file));
			File.Delete(file);
		}
	
		[Fact]
		public void SaveToImageFile_WritesAnImageOfTheControlsSize()
		{
			using (Form form = new Form())
			{
				TestGraph graph = new TestGraph();
				// 401 pixels of 3 bytes make rows of 1203 bytes, padded to 1204
				graph.Width = 401;
				form.Controls.Add(graph);
				form.Show();
				graph.Feed(x => x);
				Application.DoEvents();
				string file = Path.GetTempFileName();

				graph.SaveToImageFile(file, 24);

				byte[] bytes = File.ReadAllBytes(file);
				Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(bytes, 0, 2));
				// 54 header bytes, then 300 rows of 1204 bytes each, since BMP rows are padded to
				// a multiple of 4 bytes.
				Assert.Equal(54 + 300 * 1204, bytes.Length);
				using (Image image = Image.FromFile(file))
				{
					Assert.Equal(graph.Size, image.Size);
				}
				File.Delete(file);
			}
		}

		[Fact]
		public void SaveToFile_PadsEachRowSoThePixelsStayInPlace()
		{
			// Six distinct colours on a 3 x 2 bitmap: 3 pixels of 3 bytes make 9 bytes per row,
			// padded to 12, so padding written in the wrong place would shift the second row's
			// pixels.
			Color[,] colors = {{Color.Red, Color.Lime, Color.Blue}, {Color.Yellow, Color.Fuchsia, Color.White}};
			Bitmap bitmap = new Bitmap(3, 2);
			for (int y = 0; y < 2; y++)
				for (int x = 0; x < 3; x++)
					bitmap.SetPixel(x, y, colors[y, x]);
			string file = Path.GetTempFileName();

			BitmapFile.SaveToFile(bitmap, file, 24);

			// Reading the file back through Bitmap checks that each pixel lands at its own x and
			// y, including the row order the file stores.
			using (Bitmap saved = new Bitmap(file))
			{
				for (int y = 0; y < 2; y++)
					for (int x = 0; x < 3; x++)
						Assert.Equal(colors[y, x].ToArgb(), saved.GetPixel(x, y).ToArgb());
			}
			File.Delete(file);
		}
	}
}
