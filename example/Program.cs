/*
 * A form holds a TrendGraph that fills its client area and a Windows Forms timer. Every 100 ms the
 * timer adds one point to each of two series, a sine and a cosine, and then calls Operate. Both
 * series share the same x counter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.Trend.Example
{
	/// <summary>
	/// The library's example: a live trend of two series, fed by a timer.
	/// </summary>
	public class MainForm : Form
	{
		private TrendGraph m_graph;
		private Timer m_timer;
		private int m_x;

		public MainForm()
		{
			Text = "Dratalin.Trend example";
			ClientSize = new Size(640, 400);

			m_graph = new TrendGraph();
			m_graph.Dock = DockStyle.Fill;
			m_graph.Title.Text = "Live trend";
			m_graph.XAxis.MaxValue = 100;
			m_graph.Plots[0].Name = "Sine";
			m_graph.Plots[1].Name = "Cosine";
			// Plots from index 2 onward are hidden, so only the two series fed in OnTick show.
			for (int i = 2; i < m_graph.Plots.Length; i++)
			{
				m_graph.Plots[i].Visible = false;
			}
			m_graph.Legend.Visible = true;
			m_graph.Markers[0].Visible = true;
			Controls.Add(m_graph);

			m_timer = new Timer();
			m_timer.Interval = 100;
			m_timer.Tick += new EventHandler(OnTick);
			m_timer.Start();
		}

		private void OnTick(object sender, EventArgs e)
		{
			m_x++;
			// At m_x = 10 the sine value is 5 + 4·sin(1.0) ≈ 8.37 and the cosine value is ≈ 7.16;
			// both always stay between 1 and 9.
			m_graph.AddPoint(new double[]{m_x, m_x}, new double[]{5 + 4 * Math.Sin(m_x / 10.0), 5 + 4 * Math.Cos(m_x / 10.0)});
			m_graph.Operate();
		}

		/// <summary>
		/// Windows Forms requires a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
