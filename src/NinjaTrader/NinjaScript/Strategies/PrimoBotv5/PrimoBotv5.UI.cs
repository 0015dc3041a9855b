/*
 * Puts three buttons on the chart (a Hot/Freeze toggle, Close and BE) and reacts to their clicks
 * on the UI thread, working on the same fields OnBarUpdate uses. AddButtons runs at DataLoaded
 * through the dispatcher, and the handlers are detached at Terminated. The Hot/Freeze and Close
 * handlers end the current trade through Close_Order or Cancel_Order and reset Is_Long, Is_Short,
 * OnlyOne and Disparo so OnBarUpdate can set up a fresh entry. The Hot/Freeze toggle also sets
 * Frozen, which blocks new entries until it is toggled back. The BE button moves the ATM stops
 * toward profit.
 */
#region Using declarations
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.NinjaScript.AtmStrategy;
using NinjaTrader.NinjaScript.DrawingTools;

using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NinjaTrader.NinjaScript.Strategies;
#endregion

//This namespace holds Strategies in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Strategies
{
	public partial class PrimoBotv5 : Strategy
	{	
        #region Botones de Trading

        /// <summary>
        /// Horizontal container for the three buttons; adding or removing it adds or removes them
        /// all from the chart at once.
        /// </summary>
        private StackPanel _stackPanel;
        private Button _tradeButton;
        private Button _closeButton;
        private Button _moveStopButton;

        /// <summary>
        /// Creates WPF controls, so it must run on the UI thread; OnStateChange calls it through
        /// Dispatcher.Invoke at DataLoaded.
        /// </summary>
        private void AddButtons()
        {
            _stackPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 0, 0, 0)
            };
			
            _tradeButton = new Button
            {
                Name = "Trade",
                Content = "Hot",
                Foreground = Brushes.White,
                Background = Brushes.Green
            };
			
            _closeButton = new Button
            {
                Name = "Close",
                Content = "Close",
                Foreground = Brushes.White,
                Background = Brushes.Red
            };
			
            _moveStopButton = new Button
            {
                Name = "Move",
                Content = "BE",
                Foreground = Brushes.White,
                Background = Brushes.Blue
            };
			
            // Each subscription here has a matching unsubscribe in RemoveButtons and in the
            // Terminated branch of OnStateChange.
            _tradeButton.Click += TradeButtonOnClick;
            _closeButton.Click += CloseButtonOnClick;
            _moveStopButton.Click += MoveStopButtonOnClick;
			
            _stackPanel.Children.Add(_tradeButton);
			_stackPanel.Children.Add(_closeButton);
			_stackPanel.Children.Add(_moveStopButton);
            UserControlCollection.Add(_stackPanel);
        }
		
        /// <summary>
        /// The null checks let this run even when AddButtons never did.
        /// </summary>
        private void RemoveButtons()
        {
            if (_tradeButton != null)
                _tradeButton.Click -= TradeButtonOnClick;
			if (_closeButton != null)
				_closeButton.Click -= CloseButtonOnClick;
			if (_moveStopButton != null)
				_moveStopButton.Click -= MoveStopButtonOnClick;

            if (_stackPanel != null)
                UserControlCollection.Remove(_stackPanel);
        }

        /// <summary>
        /// Toggles between Hot and Freeze by the button text. Going to Freeze closes any open
        /// position and cancels any working entry before setting Frozen, which blocks new entries
        /// in OnBarUpdate.
        /// </summary>
        private void TradeButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
	        if (_tradeButton.Content == "Hot")
	        {
		        if (PositionAccount.MarketPosition != MarketPosition.Flat)
		        {
			        Close_Order();
			        Is_Long = false;
			        Is_Short = false;
			        OnlyOne = false;
			        Disparo = 0;
		        }

		        // Flat with OnlyOne set means an unfilled stop entry is working. Entry state is
		        // cleared only if the cancel was accepted, so a refused cancel leaves OnlyOne set.
		        if (PositionAccount.MarketPosition == MarketPosition.Flat && OnlyOne)
		        {
			        Cancel_Order();
			        if (ATM_Cancel_Status)
			        {
				        Is_Long = false;
				        Is_Short = false;
				        OnlyOne = false;
				        Disparo = 0;
			        }
		        }
		        Frozen = true;
				_tradeButton.Content = "Freeze";
	        }
	        else
	        {
		        // Clearing Frozen lets OnBarUpdate place entries again on its next tick.
		        Frozen = false;
		        _tradeButton.Content = "Hot";
	        }
        }
        /// <summary>
        /// Closes the open position or cancels the working entry. In either case it steps that
        /// side's broken level one Sico_Step back toward the opening price, so the next entry on
        /// that side needs a lower level (long) or a higher one (short).
        /// </summary>
        private void CloseButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
	        if (PositionAccount.MarketPosition != MarketPosition.Flat)
	        {
		        if (Is_Long)
		        {
			        // Moving Long_Bar to the current bar makes the level scan in OnBarUpdate start
			        // from here.
			        Long_Bar = CurrentBar;
			        // E.g. Highest_Disparo_Largo 4400 with step 50 gives 4350. If that falls below
			        // Lowest_Disparo_Largo it reverts to Price_Apertura, the value read as no
			        // level broken.
			        Highest_Disparo_Largo -= Sico_Step;
			        if (Highest_Disparo_Largo < Lowest_Disparo_Largo)
				        Highest_Disparo_Largo = Price_Apertura;
			        if (Is_Log) Print(Now.TimeOfDay + "     Cierra Largo por cerrar operación");
		        }

		        if (Is_Short)
		        {
			        Short_Bar = CurrentBar;
			        Lowest_Disparo_Corto += Sico_Step;
			        if (Lowest_Disparo_Corto > Highest_Disparo_Corto)
				        Lowest_Disparo_Corto = Price_Apertura;
			        if (Is_Log) Print(Now.TimeOfDay + "     Cierra Corto de Venta por cerrar operación");
		        }

		        Close_Order();
		        Is_Long = false;
		        Is_Short = false;
		        OnlyOne = false;
		        Disparo = 0;
	        }

	        // Covers an entry order that has not filled; the same level step applies, and state is
	        // cleared only when the cancel is accepted.
	        if (PositionAccount.MarketPosition == MarketPosition.Flat && OnlyOne)
	        {
		        if (Is_Long)
		        {
			        Long_Bar = CurrentBar;
			        Highest_Disparo_Largo -= Sico_Step;
			        if (Highest_Disparo_Largo < Lowest_Disparo_Largo)
				        Highest_Disparo_Largo = Price_Apertura;
			        if (Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Compra por cerrar operación");
		        }

		        if (Is_Short)
		        {
			        Short_Bar = CurrentBar;
			        Lowest_Disparo_Corto += Sico_Step;
			        if (Lowest_Disparo_Corto > Highest_Disparo_Corto)
				        Lowest_Disparo_Corto = Price_Apertura;
			        if (Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Venta por cerrar operación");
		        }

		        Cancel_Order();
		        if (ATM_Cancel_Status)
		        {
			        Is_Long = false;
			        Is_Short = false;
			        OnlyOne = false;
			        Disparo = 0;
		        }
	        }
        }

        /// <summary>
        /// The first click while in profit moves every stop and target of the ATM strategy to the
        /// average entry price. Each later click moves them one price unit further into profit,
        /// while price stays on the profitable side of the entry. Clicking while flat resets
        /// BreakEven.
        /// </summary>
        private void MoveStopButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
	        if (PositionAccount.MarketPosition != MarketPosition.Flat)
	        {
		        // Stops are addressed by name, Stop1 to StopN, one per contract held.
		        int Contracts = GetAtmStrategyPositionQuantity(atmStrategyId);

		        // Zero means the stops have not been moved yet for this position.
		        if (BreakEven == 0)
		        {
			        if ((GetAtmStrategyMarketPosition(atmStrategyId) == MarketPosition.Long &&
			             Current_Price > GetAtmStrategyPositionAveragePrice(atmStrategyId)) ||
			            (GetAtmStrategyMarketPosition(atmStrategyId) == MarketPosition.Short &&
			             Current_Price < GetAtmStrategyPositionAveragePrice(atmStrategyId)))
			        {
				        // E.g. long at an average of 4300.25 with price at 4310: every stop and
				        // target goes to 4300.25.
				        BreakEven = GetAtmStrategyPositionAveragePrice(atmStrategyId);

				        for (int i = 1; i <= Contracts; i++)
				        {
					        name = "Stop" + i;
					        AtmStrategyChangeStopTarget(BreakEven, BreakEven, name, atmStrategyId);
				        }

				        if (Is_Log)
					        Print(Now.TimeOfDay + "     Pulsa Tecla Azul, Close en: " +
					              Current_Price.ToString("N0") + "     BrekEven= " + BreakEven.ToString() +
					              "     MarketPosition: " + GetAtmStrategyMarketPosition(atmStrategyId) +
					              "     Contracts: " + Contracts);
			        }
		        }

		        else if (GetAtmStrategyMarketPosition(atmStrategyId) == MarketPosition.Long &&
		            Current_Price > GetAtmStrategyPositionAveragePrice(atmStrategyId))
		        {
			        // Adds 1.0 in price, not one tick: 4300.25 becomes 4301.25.
			        BreakEven++;
			        for (int i = 1; i <= Contracts; i++)
			        {
				        name = "Stop" + i;
				        AtmStrategyChangeStopTarget(BreakEven, BreakEven, name, atmStrategyId);
			        }
		        }

		        else if (GetAtmStrategyMarketPosition(atmStrategyId) == MarketPosition.Short &&
		            Current_Price < GetAtmStrategyPositionAveragePrice(atmStrategyId))
		        {
			        BreakEven--;
			        for (int i = 1; i <= Contracts; i++)
			        {
				        name = "Stop" + i;
				        AtmStrategyChangeStopTarget(BreakEven, BreakEven, name, atmStrategyId);
			        }
		        }
	        }
	        else { BreakEven = 0; }
        }
        #endregion
    }
}
