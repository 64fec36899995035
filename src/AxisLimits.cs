using System;

namespace Dratalin.Trend
{
	/// <summary>
	/// The limits of an axis, as reported by its scroll event.
	/// </summary>
	public struct AxisLimits
	{
		public double MinValue;
		public double MaxValue;
		public DateTime MinDateValue;
		public DateTime MaxDateValue;
	}
}
