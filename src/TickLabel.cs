namespace Dratalin.Trend
{
	// Tick labels for custom Axes
	public struct TickLabel
	{
		/// <summary>
		/// Pairs an axis value with the text drawn at that tick.
		/// </summary>
		public double Value;
		public string Label;
		public TickLabel(double tickValue, string label)
		{
			Value = tickValue;
			Label = label;
		}
	}
}
