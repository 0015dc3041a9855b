// Stand-in for NinjaTrader 8's Strategy base: the members PrimoBotv5 calls, plus SetState and AddBar,
// through which the host (here the example) drives it. Nothing is filled or rendered; ATM calls are printed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.NinjaScript.Strategies
{
	public abstract class Strategy
	{
		private readonly Dictionary<string, string> pendingEntries = new Dictionary<string, string>();
		private Collection<UIElement> userControlCollection;

		// Set when VendorLicense is refused: "vendor, product". The host must not start a strategy that carries it.
		public string LicenseRefused { get; private set; }

		public string Description { get; set; }
		public string Name { get; set; }
		public virtual string DisplayName { get { return Name; } }
		public Calculate Calculate { get; set; }
		public int EntriesPerDirection { get; set; }
		public EntryHandling EntryHandling { get; set; }
		public bool IsExitOnSessionCloseStrategy { get; set; }
		public int ExitOnSessionCloseSeconds { get; set; }
		public bool IsFillLimitOnTouch { get; set; }
		public MaximumBarsLookBack MaximumBarsLookBack { get; set; }
		public OrderFillResolution OrderFillResolution { get; set; }
		public double Slippage { get; set; }
		public StartBehavior StartBehavior { get; set; }
		public TimeInForce TimeInForce { get; set; }
		public bool TraceOrders { get; set; }
		public RealtimeErrorHandling RealtimeErrorHandling { get; set; }
		public StopTargetHandling StopTargetHandling { get; set; }
		public int BarsRequiredToTrade { get; set; }
		public bool IsInstantiatedOnEachOptimizationIteration { get; set; }

		public State State { get; private set; }
		public int CurrentBar { get; private set; } = -1;
		public int BarsInProgress { get { return 0; } }
		public bool IsFirstTickOfBar { get; private set; }
		public BarsPeriod BarsPeriod { get; set; }
		public Series<double> Open { get; } = new Series<double>();
		public Series<double> High { get; } = new Series<double>();
		public Series<double> Low { get; } = new Series<double>();
		public Series<double> Close { get; } = new Series<double>();
		public Series<DateTime>[] Times { get; } = { new Series<DateTime>() };

		public Account Account { get; set; }
		public Position PositionAccount { get; } = new Position();
		public ChartControl ChartControl { get; set; }
		public Dispatcher Dispatcher { get { return Dispatcher.CurrentDispatcher; } }
		public Collection<UIElement> UserControlCollection
		{
			get { return userControlCollection ?? (userControlCollection = new Collection<UIElement>()); }
		}

		protected virtual void OnStateChange() { }
		protected virtual void OnBarUpdate() { }

		// The host moves the strategy to a state; the strategy hears of it through OnStateChange.
		public void SetState(State state)
		{
			State = state;
			OnStateChange();
		}

		// The host adds a bar and runs OnBarUpdate once, on its first tick.
		public void AddBar(DateTime time, double open, double high, double low, double close)
		{
			Times[0].Add(time);
			Open.Add(open);
			High.Add(high);
			Low.Add(low);
			Close.Add(close);
			CurrentBar = Close.Count - 1;
			IsFirstTickOfBar = true;
			OnBarUpdate();
		}

		// NinjaTrader's vendor licence service is a licence server; there is none here, so every licence is refused.
		protected void VendorLicense(string vendor, string product, string url, string email)
		{
			LicenseRefused = vendor + ", " + product;
		}

		public void Print(object value)
		{
			Console.WriteLine(value);
		}

		protected string GetAtmStrategyUniqueId()
		{
			return Guid.NewGuid().ToString("N");
		}

		protected void AtmStrategyCreate(OrderAction action, OrderType orderType, double limitPrice, double stopPrice,
			TimeInForce timeInForce, string orderId, string templateName, string atmStrategyId, Action<ErrorCode, string> callback)
		{
			pendingEntries[orderId] = atmStrategyId;
			Print("ATM create: " + action + " " + orderType + " stop " + stopPrice + " template '" + templateName + "' order " + orderId + " atm " + atmStrategyId);
			callback(ErrorCode.NoError, atmStrategyId);
		}

		protected bool AtmStrategyCancelEntryOrder(string orderId)
		{
			return pendingEntries.Remove(orderId);
		}

		protected void AtmStrategyClose(string atmStrategyId)
		{
			foreach (string orderId in pendingEntries.Where(entry => entry.Value == atmStrategyId).Select(entry => entry.Key).ToList())
				pendingEntries.Remove(orderId);
			Print("ATM close: " + atmStrategyId);
		}

		protected void AtmStrategyChangeStopTarget(double limitPrice, double stopPrice, string name, string atmStrategyId)
		{
			Print("ATM change " + name + ": " + stopPrice + " atm " + atmStrategyId);
		}

		// No fills are simulated, so an ATM strategy never holds a position.
		protected MarketPosition GetAtmStrategyMarketPosition(string atmStrategyId) { return MarketPosition.Flat; }
		protected double GetAtmStrategyPositionAveragePrice(string atmStrategyId) { return 0; }
		protected int GetAtmStrategyPositionQuantity(string atmStrategyId) { return 0; }
	}
}
