// Stand-in for NinjaTrader 8's NinjaTrader.Cbi: the account, positions, connection and order enums that PrimoBotv5 uses.
using System;

namespace NinjaTrader.Cbi
{
	public class Account
	{
		private readonly double cashValue;

		public Account(string name, double cashValue)
		{
			Name = name;
			this.cashValue = cashValue;
		}

		public string Name { get; private set; }

		public double Get(AccountItem item, Currency currency) { return cashValue; }
	}

	// No fills are simulated, so the account's position stays flat.
	public class Position
	{
		public MarketPosition MarketPosition { get { return MarketPosition.Flat; } }
	}

	public class Connection
	{
		// Null unless the host plays a recorded session back.
		public static Connection PlaybackConnection { get; set; }

		// The time of the session being played back.
		public DateTime Now { get; set; }
	}

	public enum AccountItem { CashValue }
	public enum Currency { UsDollar }
	public enum ErrorCode { NoError }
	public enum MarketPosition { Flat, Long, Short }
	public enum OrderAction { Buy, Sell }
	public enum OrderType { StopMarket }
	public enum TimeInForce { Day, Gtc }
}
