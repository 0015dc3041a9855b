// The start: does NinjaTrader's part with the real PrimoBotv5 over one recorded day of 1-minute bars (a CSV of time, open, high, low, close).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Strategies;

public static class Program
{
	[STAThread]
	public static int Main(string[] args)
	{
		var strategy = new PrimoBotv5();
		if (strategy.LicenseRefused != null)
		{
			Console.WriteLine("Vendor licence refused for " + strategy.LicenseRefused + ": PrimoBotv5 is not started.");
			return 1;
		}

		var bars = File.ReadLines(args[0]).Skip(1).Select(line => line.Split(','))
			.Select(cell => (Time: DateTime.Parse(cell[0], CultureInfo.InvariantCulture),
				Open: double.Parse(cell[1], CultureInfo.InvariantCulture), High: double.Parse(cell[2], CultureInfo.InvariantCulture),
				Low: double.Parse(cell[3], CultureInfo.InvariantCulture), Close: double.Parse(cell[4], CultureInfo.InvariantCulture)))
			.ToList();
		Run(strategy, bars);
		return 0;
	}

	// NinjaTrader's part: sets the strategy going on a chart and plays the recorded day back to it, bar by bar.
	static void Run(PrimoBotv5 strategy, List<(DateTime Time, double Open, double High, double Low, double Close)> bars)
	{
		strategy.SetState(State.SetDefaults);
		strategy.SetState(State.Configure);
		strategy.ChartControl = new ChartControl();
		strategy.Account = new Account("Sim101", 100000);
		strategy.BarsPeriod = new BarsPeriod { BarsPeriodType = BarsPeriodType.Minute, Value = 1 };
		strategy.SetState(State.DataLoaded);

		// Played back, the recorded day is "today" for the strategy.
		Connection.PlaybackConnection = new Connection();
		strategy.SetState(State.Historical);
		foreach (var bar in bars)
		{
			// The strategy is enabled at the opening: the bars up to it are history, the rest come in real time.
			if (strategy.State == State.Historical && bar.Time.TimeOfDay > strategy.Apertura.TimeOfDay)
			{
				strategy.SetState(State.Transition);
				strategy.SetState(State.Realtime);
			}
			Connection.PlaybackConnection.Now = bar.Time;
			strategy.AddBar(bar.Time, bar.Open, bar.High, bar.Low, bar.Close);
		}
		strategy.SetState(State.Terminated);
		Connection.PlaybackConnection = null;
	}
}
