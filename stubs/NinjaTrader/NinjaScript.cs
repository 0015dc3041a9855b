// Stand-in for NinjaTrader 8's NinjaScript types that PrimoBotv5 uses.
using System;
using System.Collections.Generic;

namespace NinjaTrader.NinjaScript
{
	[AttributeUsage(AttributeTargets.Property)]
	public class NinjaScriptPropertyAttribute : Attribute { }

	// Values indexed by bars ago: 0 is the newest bar.
	public class Series<T>
	{
		private readonly List<T> values = new List<T>();

		public T this[int barsAgo] { get { return values[values.Count - 1 - barsAgo]; } }
		public int Count { get { return values.Count; } }

		public void Add(T value) { values.Add(value); }
	}

	public enum State { SetDefaults, Configure, DataLoaded, Historical, Transition, Realtime, Terminated }
	public enum Calculate { OnEachTick }
	public enum EntryHandling { AllEntries }
	public enum MaximumBarsLookBack { Infinite }
	public enum OrderFillResolution { Standard }
	public enum StartBehavior { WaitUntilFlat }
	public enum RealtimeErrorHandling { StopCancelClose }
	public enum StopTargetHandling { PerEntryExecution }
}
