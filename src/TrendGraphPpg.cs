using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.Trend
{
	/// <summary>
	/// The property page that the component editor opens on a TrendGraph: edits apply to the graph at once.
	/// </summary>
	public class TrendGraphPpg : Form
	{
		private PropertyGrid m_propertyGrid;
		private TrendGraph m_graph;

		public TrendGraphPpg()
		{
			m_propertyGrid = new PropertyGrid();
			m_propertyGrid.Dock = DockStyle.Fill;
			Controls.Add(m_propertyGrid);
			Text = "TrendGraph Properties";
			ClientSize = new Size(360, 480);
		}

		/// <summary>
		/// The graph whose properties the page shows.
		/// </summary>
		public TrendGraph Graph
		{
			get{return m_graph;}
			set
			{
				m_graph = value;
				m_propertyGrid.SelectedObject = m_graph;
			}
		}
	}
}
