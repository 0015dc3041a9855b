// Stand-in for NinjaTrader 8's chart, property grid and drawing types that PrimoBotv5 uses. Nothing is rendered: drawings are printed.
using System;
using System.Windows.Media;
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript.Strategies;

namespace NinjaTrader.Gui
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyEditorAttribute : Attribute
	{
		public PropertyEditorAttribute(string editorKey) { }
	}

	public enum DashStyleHelper { Solid }
}

namespace NinjaTrader.Gui.Chart
{
	public class ChartControl
	{
		public ChartControlProperties Properties { get; } = new ChartControlProperties();
	}

	public class ChartControlProperties
	{
		// The font the chart writes labels in; there is no chart to render here.
		public object LabelFont { get; }
	}
}

namespace NinjaTrader.Gui.NinjaScript.AtmStrategy
{
	public class AtmStrategySelector { }
}

namespace NinjaTrader.NinjaScript.DrawingTools
{
	public enum TextPosition { BottomLeft }

	public static class Draw
	{
		public static void HorizontalLine(Strategy owner, string tag, bool isAutoScale, double y, Brush brush, DashStyleHelper dashStyle, int width)
		{
			owner.Print("Line " + tag + ": " + y);
		}

		public static void TextFixed(Strategy owner, string tag, string text, TextPosition textPosition, Brush textBrush, object font,
			Brush outlineBrush, Brush areaBrush, int areaOpacity)
		{
			owner.Print("Text " + tag + ": " + text);
		}
	}
}
