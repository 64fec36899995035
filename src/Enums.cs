namespace Dratalin.Trend
{
	/// <summary>
	/// The type of gradient, if any, used to paint a background.
	/// </summary>
	public enum Gradient
	{
		None,
		Horizontal,
		Vertical
	}

	/// <summary>
	/// Axis scaling: Normal, Inverted or Logarithmic.
	/// </summary>
	public enum AxisType
	{
		Normal,
		Inverted,
		Log
	}

	/// <summary>
	/// The format of an axis' tick labels: numbers or dates.
	/// </summary>
	public enum LabelFormat
	{
		Normal,
		DateTime
	}

	/// <summary>
	/// The side of the plot area that a Y axis stands on.
	/// </summary>
	public enum AxisPlacement
	{
		Left,
		Right
	}

	/// <summary>
	/// The way a data series is drawn.
	/// </summary>
	public enum PlotType
	{
		Line,
		Symbols,
		LineAndSymbols
	}

	/// <summary>
	/// The symbol drawn at each point; Custom draws the plot's SymbolBitmap.
	/// </summary>
	public enum Symbol
	{
		Square,
		Circle,
		Diamond,
		Dot,
		Triangle,
		InvertedTriangle,
		Custom
	}

	/// <summary>
	/// The placement of the graph legend.
	/// </summary>
	public enum LegendPlacement
	{
		Left,
		Right,
		Bottom
	}

	/// <summary>
	/// The symbol drawn beside each label of the legend.
	/// </summary>
	public enum LegendSymbol
	{
		Square,
		Circle
	}
}
