// Stand-in for NinjaTrader 8's NinjaTrader.Core.Globals and NinjaTrader.Data bar periods.
using System;
using System.IO;

namespace NinjaTrader.Core
{
	public static class Globals
	{
		public static DateTime Now { get { return DateTime.Now; } }

		public static readonly DateTime MinDate = new DateTime(1800, 1, 1);

		// NinjaTrader's user folder, ending in a separator.
		public static string UserDataDir { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "NinjaTrader 8") + Path.DirectorySeparatorChar;
	}
}

namespace NinjaTrader.Data
{
	public class BarsPeriod
	{
		public BarsPeriodType BarsPeriodType { get; set; }
		public int Value { get; set; }
	}

	public enum BarsPeriodType { Minute, Second }
}
