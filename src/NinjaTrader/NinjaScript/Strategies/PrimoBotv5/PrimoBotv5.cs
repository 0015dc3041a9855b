/*
 * Runs the strategy on every tick. From the opening bar's Open it derives round-number levels
 * Sico_Step apart, follows how far price has broken through them and pulled back, and places an
 * ATM stop-market entry at the next level when the gap lies between Min_Retroceso and
 * Max_Retroceso. Historical bars only capture today's opening price and levels; orders are placed
 * only in real time. Each real-time tick first runs a chain of checks that can return early
 * (expiry, session end, new-day reset, daily limits, time windows), setting Is_Freeze and the
 * status text that Print_State_Line draws. Put_Order, Cancel_Order and Close_Order wrap the ATM
 * calls and keep the ids and daily trade count in step. OnlyOne, Disparo, Is_Long and Is_Short
 * describe the one working entry and are shared with the chart button handlers.
 */
#region Using declarations

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui.NinjaScript.AtmStrategy;
using NinjaTrader.NinjaScript.DrawingTools;
using System.IO;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Net;
using NinjaTrader.Core;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
#endregion

//This namespace holds Strategies in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Strategies
{
    public partial class PrimoBotv5 : Strategy
    {
        #region Variables
        //Variables Generales
        private DateTime now = Globals.Now;
        /// <summary>
        /// Files deleted once Vencimiento has passed.
        /// </summary>
        string pathdll = Globals.UserDataDir + "bin/Custom/PrimoBot.dll";
        string path = Globals.UserDataDir + "bin/Custom/PrimoBot";
        string pathcs = Globals.UserDataDir + "bin/Custom/Strategies/PrimoBot.cs";
        /// <summary>
        /// Order name rebuilt by the BE button for each stop it moves.
        /// </summary>
        string name = string.Empty;
        private DateTime March_Second_Sunday;
        private DateTime March_Last_Sunday;
        private DateTime October_Last_Sunday;
        private DateTime November_First_Sunday;
        private int Year = 1950;
        /// <summary>
        /// Timestamp of the opening bar, Apertura plus one bar period, because bars carry their
        /// closing time.
        /// </summary>
        private DateTime Vela_Apertura;
        private DateTime Vela_Cierre;
        private int Retro_Bar = int.MaxValue;
        private int Broke_Bar = int.MaxValue;
        private DateTime FechaStart;
        private DateTime FechaEnd;
        private int BarsAgo;
        /// <summary>
        /// While true, OnBarUpdate rebuilds Mensaje from the current levels on each tick.
        /// </summary>
        private bool Is_Message=true;
        private bool FlatMarket=true;
        
        /// <summary>
        /// Shared loop counter used by the level drawing and by both level scans.
        /// </summary>
        private int i;

        //Variables de Control
        private int Apertura_Bar;
        private int Jump_Bar;
        /// <summary>
        /// Absolute bar index where the short and long level scans start. It moves forward whenever
        /// the level changes or price sits at it, so older bars are not rescanned.
        /// </summary>
        private int Short_Bar;
        private int Long_Bar;
        /// <summary>
        /// Consecutive losses, reset by any gain; Total_Stops counts every loss of the day.
        /// </summary>
        private int Stops;
        private int Total_Stops;
        /// <summary>
        /// Set by the strategy's own checks and cleared only when a new opening is captured. Frozen
        /// is set only by the Hot/Freeze button. Either one blocks new entries.
        /// </summary>
        private bool Is_Freeze;
        private bool Frozen;
        private bool Is_Trade;
        private bool Is_Short;
        private bool Is_Long;
        /// <summary>
        /// Set right after Put_Order until the entry fills or is cancelled; it keeps a second entry
        /// from being placed.
        /// </summary>
        private bool OnlyOne;
        private bool Apertura_Able;
        private bool End_Process_Apertura;
        /// <summary>
        /// Result of the last Cancel_Order; callers clear entry state only when it is true.
        /// </summary>
        private bool ATM_Cancel_Status;
        private bool ATM_Close_Status;
        /// <summary>
        /// Set after the level lines are drawn, so they are drawn once while it stays true.
        /// </summary>
        private bool Dibujado;

        //Variables de Last Operation
        private int Trades_Diarios;
        /// <summary>
        /// Change in account cash since Initial_Position, refreshed only while flat.
        /// </summary>
        private double Ganancia_Diaria;
        private double Ganancia_Total;
        private double Ganancia_Diaria_Anterior;
        /// <summary>
        /// Open of the opening bar; zero means it has not been captured today. The same value
        /// stored in Highest_Disparo_Largo or Lowest_Disparo_Corto means no level is broken.
        /// </summary>
        private double Price_Apertura;
        private double Price_Stop;
        private double Price_Profit;
        private double Initial_Position;
        /// <summary>
        /// Trigger price of the working entry; zero means none.
        /// </summary>
        private double Disparo;
        /// <summary>
        /// Highest_Disparo_Corto and Lowest_Disparo_Largo are the first levels below and above the
        /// opening price. Lowest_Disparo_Corto and Highest_Disparo_Largo are the furthest levels
        /// price has broken past them. Entries are placed only at levels between each pair.
        /// </summary>
        private double Highest_Disparo_Corto;
        private double Lowest_Disparo_Largo;
        private double Lowest_Disparo_Corto;
        private double Highest_Disparo_Largo;
        /// <summary>
        /// Values from before this tick's scan, compared afterwards only to log a change.
        /// </summary>
        private double Lowest_Disparo_Corto_Anterior;
        private double Highest_Disparo_Largo_Anterior;

        private double Next_Psycho_Long;
        private double Next_Psycho_Short;
        /// <summary>
        /// Zero means the BE button has not yet moved the stops.
        /// </summary>
        private double BreakEven = 0;
        private double Current_Price;

        private int Start_Bar_Trade;
        private int StopBar;
        private AtmStrategySelector atm;
        private AtmStrategySelector ATMselector;
        private string atmStrategyId = string.Empty;
        string orderId = string.Empty;
        /// <summary>
        /// Once Now reaches this moment, OnBarUpdate returns before any trading logic and deletes
        /// the files at path and pathdll.
        /// </summary>
        private DateTime Vencimiento = new DateTime(2059, 2, 28, 1, 0, 0);
        /// <summary>
        /// 400 matches no real day of year, since the highest is 366.
        /// </summary>
        int Day_Of_Year = 400;
        string Estrategia= string.Empty;
        string Inferior_Roto= string.Empty;
        string Superior_Roto= string.Empty;
        string Mensaje = "";
        private OrderAction Orden;
        private OrderType Tipo_Orden;

        #endregion

        /// <summary>
        /// Registers the platform's vendor license check when the strategy is created.
        /// </summary>
        public PrimoBotv5()
        {
			VendorLicense("SampleVendor", "PrimoBot", string.Empty, "vendor@mail.example");
        }

        public override string DisplayName
        {
	        get { return "PrimoBotv5"; }
        }
		
        /// <summary>
        /// SetDefaults fills the property defaults; DataLoaded adds the chart buttons; Transition
        /// logs the last historical close; Terminated removes the buttons.
        /// </summary>
        protected override void OnStateChange()
        {

            if (State == State.SetDefaults)
            {
                Description = @"Enter the description for your new custom Strategy here.";
                Name = "PrimoBotv5";
                // Per-tick calculation lets entries and cancels react inside a bar;
                // IsFirstTickOfBar later picks out the start of a bar.
                Calculate = Calculate.OnEachTick;
                EntriesPerDirection = 1;
                EntryHandling = EntryHandling.AllEntries;
                IsExitOnSessionCloseStrategy = true;
                ExitOnSessionCloseSeconds = 30;
                IsFillLimitOnTouch = false;
                MaximumBarsLookBack = MaximumBarsLookBack.Infinite;
                OrderFillResolution = OrderFillResolution.Standard;
                Slippage = 0;
                StartBehavior = StartBehavior.WaitUntilFlat;
                TimeInForce = TimeInForce.Gtc;
                TraceOrders = false;
                RealtimeErrorHandling = RealtimeErrorHandling.StopCancelClose;
                StopTargetHandling = StopTargetHandling.PerEntryExecution;
                BarsRequiredToTrade = 20;
                IsInstantiatedOnEachOptimizationIteration = true;
                // Only the time parts of these DateTime values are compared later.
                Apertura = DateTime.Parse("15:30", System.Globalization.CultureInfo.InvariantCulture);
                Comienzo_Operaciones = DateTime.Parse("15:30", System.Globalization.CultureInfo.InvariantCulture);
                Cierre = DateTime.Parse("22:00", System.Globalization.CultureInfo.InvariantCulture);
                Cierre_Operaciones = DateTime.Parse("22:45", System.Globalization.CultureInfo.InvariantCulture);
                Is_Apertura = false;
                Is_Only_Apertura = false;
                Is_Apertura_Anulada_Rotura_Sico=true;
                Is_Apertura_Anulada_Toque_Sico = true;
                Is_Apertura_Anulada_Max_Retroceso = true;
                Max_Dayly_Loss = 100000;
                Max_Dayly_Profit = 200000;
                Dayly_Trades = 200;
                Dayly_Stops = 25;
                Dayly_Total_Stops = 100;
                Min_Offset = 25;
                Is_Broken = false;
                Min_Retroceso = 10;
                Max_Retroceso = 50;
                ATM_Name = "30 - 30 + 15 2C";
                Sico_Step = 50;
                Levels = 10;
                Is_Log = false;
                State_Line = true;
            }
            else if (State == State.Configure)
            {

            }
            else if (State == State.DataLoaded)
            {
				// WPF controls belong to the UI thread, so their creation is dispatched there.
				Dispatcher.Invoke(() =>
				{
					AddButtons();
				});
            }
            else if (State == State.Transition)
            {

	            if (Is_Log)
		            Print(Now.TimeOfDay + "     Empieza tiempo real con precio en: " + Close[0]);
            }
            else if (State == State.Terminated)
            {
				// Same steps as RemoveButtons, run on the UI thread.
				Dispatcher.Invoke(() =>
				{
					if (_tradeButton != null)
						_tradeButton.Click -= TradeButtonOnClick;
					if (_closeButton != null)
						_closeButton.Click -= CloseButtonOnClick;
					if (_moveStopButton != null)
						_moveStopButton.Click -= MoveStopButtonOnClick;

					if (_stackPanel != null)
						UserControlCollection.Remove(_stackPanel);
				});
			} 
        }

        protected override void OnBarUpdate()
        {
            // Only the primary series drives the logic.
            if (BarsInProgress != 0)
                return;

            // On the first bar this records the starting cash and day, computes the opening bar
            // time and sends a start notice. It then returns, since later code reads Close[1] and
            // Open[1]. Vela_Apertura is set only for minute and second bars.
            if (CurrentBar < 1)
            {
	            Initial_Position = Account.Get(AccountItem.CashValue, Currency.UsDollar);
	            Day_Of_Year = Now.DayOfYear;
                if (BarsPeriod.BarsPeriodType == BarsPeriodType.Minute) Vela_Apertura = Apertura.AddMinutes(BarsPeriod.Value);
                if (BarsPeriod.BarsPeriodType == BarsPeriodType.Second) Vela_Apertura = Apertura.AddSeconds(BarsPeriod.Value);

                SendMessage("Primobot\r\nCuenta: " + Account.Name, "YOUR_BOT_TOKEN", "@example_channel");
                return;
            }

            // On history, only today's bars are used, and only to capture the opening price and
            // first levels, so a strategy started after the open still knows them. Nothing is
            // traded here.
            if (State == State.Historical)
            {
	            if (Now.Date == Times[0][0].Date)
	            {
		            if (Times[0][0].TimeOfDay == Vela_Apertura.TimeOfDay)
		            {
			            if (Price_Apertura == 0)
			            {
				            Apertura_Able = false;
				            Price_Apertura = Open[0];
				            // E.g. open 4310, step 50, Min_Offset 25: truncation gives 4300, only
				            // 10 below, so the short level becomes 4250. Above, 4350 is 40 away
				            // and stays.
				            Highest_Disparo_Corto = Math.Truncate(Price_Apertura / Sico_Step) * Sico_Step;
				            if (Price_Apertura - Highest_Disparo_Corto < Min_Offset)
						            Highest_Disparo_Corto -= Sico_Step;
				            Lowest_Disparo_Largo = Math.Truncate(Price_Apertura / Sico_Step) * Sico_Step + Sico_Step;
				            if (Lowest_Disparo_Largo - Price_Apertura < Min_Offset)
						            Lowest_Disparo_Largo += Sico_Step;
				            // Both broken levels start at the opening price, meaning none broken.
				            Lowest_Disparo_Corto = Price_Apertura;
				            Highest_Disparo_Largo = Price_Apertura;
				            Apertura_Bar = CurrentBar;
				            Short_Bar = Apertura_Bar;
				            Long_Bar = Apertura_Bar;
				            Mensaje = "\tPrimer Corto en= " + Highest_Disparo_Corto.ToString("N0") + "\tPrimer Largo en = " +
				                      Lowest_Disparo_Largo.ToString("N0");
				            Is_Freeze = false;
					            
				            if (Is_Log) Print(Now.TimeOfDay + "     Determina Sico Largo y Corto por empezar Estrategia después de la Apertura");
			            }
		            }
	            }
		           
	            return;
            }

            // Runs first so the daily result and stop counters are current for the limit checks
            // below.
            Print_State_Line();

            if (PositionAccount.MarketPosition == MarketPosition.Flat) {BreakEven = 0;}
            
            Current_Price = Close[0];
            //Expirate de la aplicación
            if (Vencimiento.CompareTo(Now) <1)
            {
	            Mensaje = "Aplicación vencida";
	            File.Delete(path);
	            File.Delete(pathdll);
	            return;
            }
            
            //Fin de Operaciones diarias
            if (Times[0][0].TimeOfDay > Cierre_Operaciones.TimeOfDay && PositionAccount.MarketPosition != MarketPosition.Flat)
		            {
						Is_Freeze = true;
			            Mensaje = "Cierre de Órdenes por hora de cierre de Sesión";
			            if (Is_Log) Print(Now.TimeOfDay + "     Cierre de Órdenes por hora de cierre de Sesión");
						Close_Order();
			            Is_Long = false;
			            Is_Short = false;
			            OnlyOne = false;
			            Disparo = 0;
			            return;
					}

            //Nuevo día: reinicia los contadores diarios y la Apertura
            if (Times[0][0].DayOfYear != Day_Of_Year)
            {
	            Day_Of_Year = Times[0][0].DayOfYear;
	            Trades_Diarios = 0;
	            Stops = 0;
	            Total_Stops = 0;
	            Ganancia_Diaria = 0;
	            Initial_Position = Account.Get(AccountItem.CashValue, Currency.UsDollar);
	            Price_Apertura = 0;
            }

            //Máxima cantidad de Trades Diarios
            if (Trades_Diarios >= Dayly_Trades && Disparo == 0)
            {
	            if (Disparo > 0)
	            {
		            Cancel_Order();
		            if (!ATM_Cancel_Status)
			            AtmStrategyClose(atmStrategyId);
	            }

	            Mensaje = "Congela Estrategia por llegar a máxima cantidad diaria de trades.";
	            Is_Freeze = true;
	            return;
            }

            //Máximo Loss Diario          
            if (Ganancia_Diaria <= Max_Dayly_Loss*-1 && Disparo == 0)
            {
	            if (Disparo > 0)
	            {
		            Cancel_Order();
		            if (!ATM_Cancel_Status)
			            AtmStrategyClose(atmStrategyId);
	            }

	            Mensaje = "Congela Estrategia por llegar a máxima pérdida diaria.";
	            Is_Freeze = true;
	            return;
            }
             
            //Máximo Profit Diario
            if (Ganancia_Diaria >= Max_Dayly_Profit && Disparo == 0)
            {
	            if (Disparo > 0)
	            {
		            Cancel_Order();
		            if (!ATM_Cancel_Status)
			            AtmStrategyClose(atmStrategyId);
	            }
				Mensaje = "Congela Estrategia por llegar a máxima ganancia diaria.";
	            Is_Freeze = true;
	            return;
            }

            //Máximos Stops Continuos
            if (Stops >= Dayly_Stops && Disparo == 0)
            {
	            if (Disparo > 0)
	            {
		            Cancel_Order();
		            if (!ATM_Cancel_Status)
			            AtmStrategyClose(atmStrategyId);
	            }

	            Mensaje = "Congela Estrategia por llegar a máxima cantidad de Stops Consecutivos.";
	            Is_Freeze = true;
	            return;
            }
             
            //Máximos Stops Diarios
            if (Total_Stops >= Dayly_Total_Stops && Disparo == 0)
            {
	            if (Disparo > 0)
	            {
		            Cancel_Order();
		            if (!ATM_Cancel_Status)
			            AtmStrategyClose(atmStrategyId);
	            }

	            Mensaje = "Congela Estrategia por llegar a máxima cantidad de Stops.";
	            Is_Freeze = true;
	            return;
            }

            //Hora de Cierre
            if (Times[0][0].TimeOfDay >= Cierre.TimeOfDay && PositionAccount.MarketPosition == MarketPosition.Flat)
            {
	            Is_Freeze = true;
	            Mensaje = "Estrategia congelada por hora superior a hora de cierre";
	            if (Is_Log && Lowest_Disparo_Largo > 0) Print(Now.TimeOfDay + "     Fin de Operaciones Diarias. Resultado día= " + Ganancia_Diaria);

	            if (Disparo > 0)
	            {
		            Cancel_Order();
		            Disparo = 0;
		            if (!ATM_Cancel_Status)
			            AtmStrategyClose(atmStrategyId);
	            }

	            //Saco Líneas
	            Price_Apertura = 0;
	            Highest_Disparo_Corto = 0;
	            Lowest_Disparo_Largo = 0;
	            return;
            }
             
            //Not in Hours of Operations
            if (Times[0][0].TimeOfDay <= Apertura.TimeOfDay)
            {
	            Is_Freeze = true;
	            Mensaje = "Estrategia congelada por hora inferior a hora de comienzo";
	            return;
            }
            
            //Close if is Only_Aperture
            if (Is_Apertura && Is_Only_Apertura && !Apertura_Able)
	            if (Times[0][0].TimeOfDay > Apertura.AddSeconds(BarsPeriod.Value * 2 * (BarsPeriod.BarsPeriodType == BarsPeriodType.Second ? 1 : 60)).TimeOfDay)
	            {
		            Mensaje = "Congela Estrategia por procesar solo la Apertura";
		            return;
	            }
            // Captures the opening price and first levels in real time, in the same way as the
            // historical block, when the strategy was already running before the open.
            if (Times[0][0].TimeOfDay == Vela_Apertura.TimeOfDay && Price_Apertura==0)
            {
	            Price_Apertura = Open[0];
	            Highest_Disparo_Corto = Math.Truncate(Price_Apertura / Sico_Step) * Sico_Step;
	            if (Price_Apertura - Highest_Disparo_Corto < Min_Offset)
			            Highest_Disparo_Corto -= Sico_Step;
	            Lowest_Disparo_Largo = Math.Truncate(Price_Apertura / Sico_Step) * Sico_Step + Sico_Step;
	            if (Lowest_Disparo_Largo - Price_Apertura < Min_Offset)
			            Lowest_Disparo_Largo += Sico_Step;
	            Lowest_Disparo_Corto = Price_Apertura;
	            Highest_Disparo_Largo = Price_Apertura;
	            Apertura_Bar = CurrentBar;
	            Short_Bar = Apertura_Bar;
	            Long_Bar = Apertura_Bar;
	            Mensaje = "\tCorto en= " + Highest_Disparo_Corto.ToString("N2") + "\tLargo en = " + Lowest_Disparo_Largo.ToString("N0");
	            Is_Freeze = false;
	            
	            if (Is_Log) Print("");
	            if (Is_Log) Print(Times[0][0].Date.ToString("dd/MM/yyyy"));
	            if (Is_Log) Print(Now.TimeOfDay + "     Determina Sico Largo y Corto por empezar Estrategia antes de la Apertura");
            }

            //Compruebo si debo indicar posibilidad de trades en la apertura
            if (Times[0][0].TimeOfDay == Vela_Apertura.AddSeconds(BarsPeriod.Value * (BarsPeriod.BarsPeriodType == BarsPeriodType.Second ? 1 : 60)).TimeOfDay && Is_Apertura && IsFirstTickOfBar)
            {
	            Apertura_Able = true;
	            if (Close[1] > Open[1])
	            {
		            Mensaje = "     Apertura= " + Price_Apertura + "     Cierre= "+ Close[1].ToString("N2")+"\t    Busca Largos ";
		            Is_Long = true;
		            Is_Short = false;
		            Disparo = Price_Apertura;
	            }

	            if (Close[1] < Open[1])
	            {
		            Mensaje = "     Apertura= " + Price_Apertura + "     Cierre= "+ Close[1].ToString("N2")+"\t    Busca Cortos ";
		            Is_Long = false;
		            Is_Short = true;
		            Disparo = Price_Apertura;
	            }

	            if (Is_Log) Print(Now.TimeOfDay + Mensaje);

            }
            
            //Dibuja Niveles
           	if (Levels>0 && !Dibujado)
			{
				Draw.HorizontalLine(this, "LineUp0", false, Lowest_Disparo_Largo, Brushes.Green, DashStyleHelper.Solid, 2);
				Draw.HorizontalLine(this, "LineDn0", false, Highest_Disparo_Corto, Brushes.Red, DashStyleHelper.Solid, 2);
				for (i = 1; i < Levels; i++)
				{
					Draw.HorizontalLine(this, "LineUp" + i, false, Lowest_Disparo_Largo + Sico_Step * i, Brushes.Green, DashStyleHelper.Solid, 1);
					Draw.HorizontalLine(this, "LineDn" + i, false, Highest_Disparo_Corto - Sico_Step * i, Brushes.Red, DashStyleHelper.Solid, 1);
				}
				Dibujado = true;
			}

            //Busca sico Alcista
            if (Close[0] > Highest_Disparo_Corto)
            {
	            Highest_Disparo_Largo_Anterior = Highest_Disparo_Largo;
	            for (i = Long_Bar; i < CurrentBar; i++)
	            {
		            if (!Is_Broken)
		            {
			            if (Close[CurrentBar - i] > Lowest_Disparo_Largo)
			            {
				            if (Highest_Disparo_Largo == Price_Apertura)
				            {
					            Highest_Disparo_Largo = Lowest_Disparo_Largo;
					            Long_Bar = i;
				            }
				            // E.g. level 4350, close 4420, step 50: the gap of 70 raises it to
				            // 4400, and the remaining gap of 20 stops the climb.
				            while (Close[CurrentBar - i] - Highest_Disparo_Largo > Sico_Step)
				            {
					            Highest_Disparo_Largo += Sico_Step;
					            Long_Bar = i;
				            }
			            }
			            while (Highest_Disparo_Largo - Low[CurrentBar - i - 1] >= Max_Retroceso)
			            {
				            Highest_Disparo_Largo -= Sico_Step;
				            Long_Bar = i + 1;
			            }
		            }
		            else
		            {
			            if (High[CurrentBar - i] > Lowest_Disparo_Largo)
			            {
				            if (Highest_Disparo_Largo == Price_Apertura)
				            {
					            Highest_Disparo_Largo = Lowest_Disparo_Largo;
					            Long_Bar = i;
				            }
				            while (High[CurrentBar - i] - Highest_Disparo_Largo > Sico_Step)
				            {
					            Highest_Disparo_Largo += Sico_Step;
					            Long_Bar = i;
				            }
			            }
			            while (Highest_Disparo_Largo - Low[CurrentBar - i - 1] >= Max_Retroceso)
			            {
				            Highest_Disparo_Largo -= Sico_Step;
				            Long_Bar = i + 1;
			            }
		            }
	            }
	            // Same pullback rule, applied to the current price.
	            while (Highest_Disparo_Largo - Close[0] >= Max_Retroceso)
	            {
		            Highest_Disparo_Largo -= Sico_Step;
		            Long_Bar = CurrentBar;
	            }
	            // Stepping below the first long level means nothing is broken any more.
	            if (Highest_Disparo_Largo < Lowest_Disparo_Largo) Highest_Disparo_Largo = Price_Apertura;
	            if (Close[0] >= Highest_Disparo_Largo) {Long_Bar = CurrentBar;}
	            if (Highest_Disparo_Largo_Anterior != Highest_Disparo_Largo && Is_Log) {Print(Now.TimeOfDay + "     Cambia Sico Superior Roto a: " + Highest_Disparo_Largo.ToString("N0")+"     Long_Bar= "+Long_Bar+"     CurrentBar= "+CurrentBar);}
            }

            //Busca sico Bajista
            if (Close[0] < Lowest_Disparo_Largo)
            {
	            Lowest_Disparo_Corto_Anterior = Lowest_Disparo_Corto;
	            for (i = Short_Bar; i < CurrentBar; i++)
	            {
		            if (!Is_Broken)
		            {
			            if (Close[CurrentBar - i] < Highest_Disparo_Corto)
			            {
				            if (Lowest_Disparo_Corto == Price_Apertura)
				            {
					            Lowest_Disparo_Corto = Highest_Disparo_Corto;
					            Short_Bar = i;
				            }
				            while (Lowest_Disparo_Corto - Close[CurrentBar - i] > Sico_Step)
				            {
					            Lowest_Disparo_Corto -= Sico_Step;
					            Short_Bar = i;
				            }
			            }
			            while (High[CurrentBar - i - 1] - Lowest_Disparo_Corto >= Max_Retroceso)
			            {
				            Lowest_Disparo_Corto += Sico_Step;
				            Short_Bar = i + 1;
			            }
		            }
		            else
		            {
			            if (Low[CurrentBar - i] < Highest_Disparo_Corto)
			            {
				            if (Lowest_Disparo_Corto == Price_Apertura)
				            {
					            Lowest_Disparo_Corto = Highest_Disparo_Corto;
					            Short_Bar = i;
				            }
				            while (Lowest_Disparo_Corto - Low[CurrentBar - i] > Sico_Step)
				            {
					            Lowest_Disparo_Corto -= Sico_Step;
					            Short_Bar = i;
				            }
			            }
			            while (High[CurrentBar - i - 1] - Lowest_Disparo_Corto>= Max_Retroceso)
			            {
				            Lowest_Disparo_Corto += Sico_Step;
				            Short_Bar = i + 1;
			            }
		            }
	            }
	            while (Close[0] - Lowest_Disparo_Corto >= Max_Retroceso)
	            {
		            Lowest_Disparo_Corto += Sico_Step;
		            Short_Bar = CurrentBar;
	            }
	            if (Lowest_Disparo_Corto > Highest_Disparo_Corto) Lowest_Disparo_Corto = Price_Apertura;
	            if (Close[0] <= Lowest_Disparo_Corto) {Short_Bar = CurrentBar;}
	            if (Lowest_Disparo_Corto_Anterior != Lowest_Disparo_Corto && Is_Log) {Print(Now.TimeOfDay + "     Cambia Sico Inferior Roto a: " + Lowest_Disparo_Corto.ToString("N0")+"     Short_Bar= "+Short_Bar+"     CurrentBar= "+CurrentBar);}
            }

            //Print Mensaje
            if (Is_Message)
            {
	            // A broken level equal to the opening price is shown as none.
	            if (Lowest_Disparo_Corto == Price_Apertura) {Inferior_Roto = "Ninguno";}
	            else {Inferior_Roto = Lowest_Disparo_Corto.ToString("N0");}
	            if (Highest_Disparo_Largo == Price_Apertura) {Superior_Roto = "Ninguno";}
	            else {Superior_Roto = Highest_Disparo_Largo.ToString("N0");}
	            Mensaje = "  Apertura= " + Price_Apertura.ToString("N2") + "  Primer Corto en= " + Highest_Disparo_Corto.ToString("N0") + "  Primer Largo en= " +
	                      Lowest_Disparo_Largo.ToString("N0") + "  Inferior Roto= " + Inferior_Roto + "  Superior Roto= " + Superior_Roto;
            }

            //Not in Hours of Start Operations
            if (Times[0][0].TimeOfDay <= Comienzo_Operaciones.TimeOfDay)
            {
	            if (Is_Message) {Mensaje = Mensaje + "  Estrategia congelada por hora inferior a comienzo de operaciones";}
				return;
            }
             
            //Órdenes en Apertura
            if (Is_Apertura && Apertura_Able && PositionAccount.MarketPosition == MarketPosition.Flat && !Is_Freeze && !Frozen)
            {
	            //Compruevo Largos
	            if (Is_Long && !OnlyOne && Close[0] <= Disparo - Min_Retroceso)
	            {
		            if (Is_Log) Print(Now.TimeOfDay + "     Pone Órden Largos en Apertura: " + Disparo);
		            Put_Order();
		            OnlyOne = true;
	            }

	            //Compruevo Cortos
	            if (Is_Short && !OnlyOne && Close[0] >= Disparo + Min_Retroceso)
	            {
		            if (Is_Log) Print(Now.TimeOfDay + "     Pone Órden Cortos en Apertura: " + Disparo);
		            Put_Order();
		            OnlyOne = true;
	            }

	            //ComprueboRotura Sico
	            if (Close[1] > Lowest_Disparo_Largo || Close[1] < Highest_Disparo_Corto)
	            {
		            if (Is_Long || Is_Short)
		            {
			            if (!Is_Freeze && !Frozen && Is_Apertura_Anulada_Rotura_Sico)
			            {
				            if (!OnlyOne)
				            {
					            if(Close[1] > Lowest_Disparo_Largo && Is_Log) Print(Now.TimeOfDay + "     Fin búsqueda Apertura por rotura Sico Largo: " + Close[1] + " > " + Lowest_Disparo_Largo);
								if(Close[1] < Highest_Disparo_Corto && Is_Log) Print(Now.TimeOfDay + "     Fin búsqueda Apertura por rotura Sico Corto: " + Close[1] + " < " + Highest_Disparo_Corto);
				            }
				            // OnlyOne is cleared only if the cancel is accepted; the direction
				            // flags and Disparo are cleared either way.
				            if(OnlyOne)
				            {
					            Cancel_Order();
					            if (ATM_Cancel_Status)
					            {
						            OnlyOne = false;
						            if(Close[1] > Lowest_Disparo_Largo && Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Compra por rotura Sico Largo: " + Close[1] + " > " + Lowest_Disparo_Largo);
									if(Close[1] < Highest_Disparo_Corto && Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Venta por rotura Sico Corto: " + Close[1] + " < " + Highest_Disparo_Corto);
				            	}
				            }
				            Is_Long = false;
				            Is_Short = false;
				            Disparo = 0;
				            Apertura_Able = false;
				            return;
			            }
		            }
	            }
	            //Compruebo Toque Sico
	            if (Close[0] > Lowest_Disparo_Largo || Close[0] < Highest_Disparo_Corto)
	            {
		            if (Is_Long || Is_Short)
		            {
			            if (!Is_Freeze && !Frozen && Is_Apertura_Anulada_Toque_Sico)
			            {
				            if (!OnlyOne)
				            {
					            if(Close[0] > Lowest_Disparo_Largo && Is_Log) Print(Now.TimeOfDay + "     Fin búsqueda Apertura por toque Sico Largo: " + Close[0] + " > " + Lowest_Disparo_Largo);
								if(Close[0] < Highest_Disparo_Corto && Is_Log) Print(Now.TimeOfDay + "     Fin búsqueda Apertura por toque Sico Corto: " + Close[0] + " < " + Highest_Disparo_Corto);
				            }
				            if(OnlyOne)
				            {
					            Cancel_Order();
					            if (ATM_Cancel_Status)
					            {
						            OnlyOne = false;
						            if(Close[0] > Lowest_Disparo_Largo && Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Compra por toque Sico Largo: " + Close[0] + " > " + Lowest_Disparo_Largo);
									if(Close[0] < Highest_Disparo_Corto && Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Venta por toque Sico Corto: " + Close[0] + " < " + Highest_Disparo_Corto);
				            	}
				            }
				            Is_Long = false;
				            Is_Short = false;
				            Disparo = 0;
				            Apertura_Able = false;
				            return;
			            }
		            }
	            }
	            //Compruebo por Máximo Retroceso
	            if (Math.Abs(Close[0] - Price_Apertura) >= Max_Retroceso && !Is_Freeze && !Frozen && Is_Apertura_Anulada_Max_Retroceso)
	            {
		            if (!OnlyOne)
		            {
			            if(Close[0] > Price_Apertura && Is_Long && Is_Log) Print(Now.TimeOfDay + "     Fin búsqueda Largo en Apertura por máximo avance: " + Close[0] + " > " + Price_Apertura);
						if(Close[0] < Price_Apertura && Is_Short && Is_Log) Print(Now.TimeOfDay + "     Fin búsqueda Corto en Apertura por máximo avance: " + Close[0] + " < " + Price_Apertura);
		            }
		            Is_Long = false;
		            Is_Short = false;
		            Disparo = 0;
		            Apertura_Able = false;
		            return;
	            }
	            //Compruebo Cambio de Signal
	            if (OnlyOne && Is_Long && Close[0] <= Disparo - Max_Retroceso && Disparo==Price_Apertura && Is_Apertura_Anulada_Max_Retroceso)
	            {
		            Cancel_Order();
		            if (ATM_Cancel_Status)
		            {
			            Is_Long = false;
			            OnlyOne = false;
			            Disparo = 0;
			            if (Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Compra por máximo retroceso Apertura");
		            }
	            }
	            //Compruebo Cambio de Signal Short
	            if (OnlyOne && Is_Short && Close[0] >= Disparo + Max_Retroceso && Disparo==Price_Apertura && Is_Apertura_Anulada_Max_Retroceso)
	            {
		            Cancel_Order();
		            if (ATM_Cancel_Status)
		            {
			            Is_Short = false;
			            OnlyOne = false;
			            Disparo = 0;
			            if (Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Venta por máximo retroceso Apertura");
		            }
	            }
            }

            //Apertura exacta ya pasó
            if (Is_Apertura && Apertura_Able && PositionAccount.MarketPosition != MarketPosition.Flat && !Is_Freeze && !Frozen)
            {
	            Apertura_Able = false;
	            if (Is_Log) Print(Now.TimeOfDay + "     Ejecuta en Apertura");
            }
            
            // Cancels a working long entry at a level other than the opening price once price
            // drops Max_Retroceso below it; the short check below mirrors this.
            if (OnlyOne && Is_Long && Close[0] <= Disparo - Max_Retroceso && Disparo != Price_Apertura)
            {
	            Cancel_Order();
	            if (ATM_Cancel_Status)
	            {
		            Is_Long = false;
		            OnlyOne = false;
		            Disparo = 0;
		            if (Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Compra por máximo retroceso 1");
	            }
            }

            //Compruebo Cambio de Signal Corto
            if (OnlyOne && Is_Short && Close[0] >= Disparo + Max_Retroceso && Disparo != Price_Apertura)
            {
	            Cancel_Order();
	            if (ATM_Cancel_Status)
	            {
		            Is_Short = false;
		            OnlyOne = false;
		            Disparo = 0;
		            if (Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Venta por máximo retroceso 1");
	            }
            }

            // Main entries, only while flat and not frozen. Above the opening price, the next
            // level up is a buy stop candidate; below it, the level under price is a sell stop
            // candidate.
            if (!Is_Freeze && !Frozen && PositionAccount.MarketPosition == MarketPosition.Flat)
            {
	            //Largos
	            if (Close[0] > Price_Apertura)
	            {	
			            // E.g. close 4362, step 50: 4350 + 50 = 4400. With levels 4350 to 4400
			            // broken and Min_Retroceso 10, Max_Retroceso 50, the gap of 38 qualifies
			            // and a buy stop goes at 4400.
			            Next_Psycho_Long = Math.Truncate(Close[0] / Sico_Step) * Sico_Step + Sico_Step;

		            if (Next_Psycho_Long <= Highest_Disparo_Largo && Next_Psycho_Long >= Lowest_Disparo_Largo && Next_Psycho_Long - Close[0] >= Min_Retroceso && Next_Psycho_Long - Close[0] < Max_Retroceso && !OnlyOne)
		            {
			            Disparo = Next_Psycho_Long;
			            if (Is_Log) Print(Now.TimeOfDay + "     Pone órden Stop de Compra en " + Disparo.ToString("N2"));
			            Is_Long = true;
			            Put_Order();
			            OnlyOne = true;
		            }
		            if (Close[0] <= Disparo - Max_Retroceso && OnlyOne)
		            {
			            Cancel_Order();
			            if (ATM_Cancel_Status)
			            {
				            Is_Long = false;
				            OnlyOne = false;
				            Disparo = 0;
				            if (Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Compra por máximo retroceso 2");
			            }
		            }
	            }
	            
				//Cortos
	            if (Close[0] < Price_Apertura)
	            {	
			            // E.g. close 4288 gives 4250, and the gap of 38 qualifies when 4250 lies
			            // between the broken and first short levels. A close exactly on a level is
			            // excluded.
			            Next_Psycho_Short = Math.Truncate(Close[0] / Sico_Step) * Sico_Step;
		            
		            if (Next_Psycho_Short >= Lowest_Disparo_Corto && Next_Psycho_Short <= Highest_Disparo_Corto &&
		                Close[0] > Next_Psycho_Short && Close[0] - Next_Psycho_Short >= Min_Retroceso && Close[0] - Next_Psycho_Short < Max_Retroceso && !OnlyOne)
		            { 
			            Disparo = Next_Psycho_Short;
			            if (Is_Log) Print(Now.TimeOfDay + "     Pone órden Stop de Venta en " + Disparo.ToString("N2"));
			            Is_Short = true;
			            Put_Order();
			            OnlyOne = true;
		            }
		            if (Close[0] >= Disparo + Max_Retroceso && OnlyOne)
		            {
			            Cancel_Order();
			            if (ATM_Cancel_Status)
			            {
				            Is_Short = false;
				            OnlyOne = false;
				            Disparo = 0;
				            if (Is_Log) Print(Now.TimeOfDay + "     Saca órdenes de Venta por máximo retroceso 2");
			            }
		            }
	            
	            }
            }
            else
            {
	            // Reached when frozen or holding a position. A recorded entry is then treated as
	            // filled and its state cleared.
	            if (OnlyOne) 
	            {
		            if (Is_Log) { Print(Now.TimeOfDay + "     Ejecuta órden en " + Disparo.ToString("N2"));}
		            Is_Long = false;
		            Is_Short = false;
		            OnlyOne = false;
		            Disparo = 0;
	            }
            }
        }

        /// <summary>
        /// Sends msg through the Telegram Bot API sendMessage call with HTML parse mode. The
        /// request blocks until it finishes, and any exception is swallowed so a failed notice
        /// never stops the strategy.
        /// </summary>
        public void SendMessage(string msg, string bottoken, string chatid)
        {
	        string message = "https://api.telegram.org/bot" + bottoken + "/sendMessage?chat_id=" + chatid + "&parse_mode=html&text=";
	        message += msg;

	        using (WebClient wc = new WebClient())
	        {
		        try
		        {

			        wc.DownloadString(message);
		        }
		        catch (Exception)
		        {
			        return;
		        }
	        }
        }

        /// <summary>
        /// Property grid converter for ATM_Name. It offers the names of the XML files under
        /// templates/AtmStrategy in the user data folder, and being exclusive it allows only those
        /// names.
        /// </summary>
        public class FriendlyAtmConverter : TypeConverter
        {
	        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
	        {
		        List<string> values = new List<string>();
		        foreach (string filePath in Directory.GetFiles(Path.Combine(Globals.UserDataDir, "templates", "AtmStrategy"), "*.xml"))
			        values.Add(Path.GetFileNameWithoutExtension(filePath));
		        return new StandardValuesCollection(values);
	        }

	        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
	        {
		        return value.ToString();
	        }

	        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
	        {
		        return value;
	        }

	        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	        {
		        return true;
	        }

	        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	        {
		        return true;
	        }

	        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
	        {
		        return true;
	        }

	        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
	        {
		        return true;
	        }
        }

		private bool isAtmStrategyCreated;

		/// <summary>
		/// Marks the ATM strategy as created only when the callback carries no error for the
		/// current id; the error code is logged on every callback, NoError included.
		/// </summary>
		private void HandleCallback(ErrorCode atmCallbackErrorCode, string atmCallBackId)
		{
			if (atmCallbackErrorCode == ErrorCode.NoError && atmCallBackId == atmStrategyId)
				isAtmStrategyCreated = true;
			if (Is_Log) Print(Now.TimeOfDay + "     Error en Puesta de órden: " + atmCallbackErrorCode.ToString());
		}

	    /// <summary>
	    /// Places one ATM stop-market entry at Disparo in the direction given by Is_Long, with
	    /// fresh ids each time. Callers set Disparo and the direction first and set OnlyOne
	    /// afterwards. Each call counts toward Trades_Diarios.
	    /// </summary>
	    private void Put_Order()
	    {
		    if (Is_Long)
			    {Orden = OrderAction.Buy;}
		    else
			    {Orden = OrderAction.Sell;}
			
		    Tipo_Orden = OrderType.StopMarket;
		    Trades_Diarios++;
		    isAtmStrategyCreated = false;
	        atmStrategyId = GetAtmStrategyUniqueId();
		    orderId = GetAtmStrategyUniqueId();
		    Estrategia = ATM_Name;
		    // Disparo is passed as both limit and stop price, with a Day time in force.
		    AtmStrategyCreate(Orden, Tipo_Orden, Disparo, Disparo, TimeInForce.Day, orderId, Estrategia, atmStrategyId, HandleCallback);
	    }
	    
	    /// <summary>
	    /// Closes the ATM strategy and forgets its ids, so a later cancel has no order to target.
	    /// </summary>
	    private void Close_Order()
	    {
		    AtmStrategyClose(atmStrategyId);
		    orderId = string.Empty;
		    atmStrategyId = string.Empty;
	    }
	    
	    /// <summary>
	    /// Cancels the working entry. On success the trade count is given back and the ids cleared;
	    /// callers read ATM_Cancel_Status to decide whether to clear their own state.
	    /// </summary>
	    private void Cancel_Order()
	    {
		    ATM_Cancel_Status = AtmStrategyCancelEntryOrder(orderId);
		    if (ATM_Cancel_Status)
		    {
			    Trades_Diarios--;
			    orderId = string.Empty;
			    atmStrategyId = string.Empty;
		    }
	    }

        /// <summary>
        /// Refreshes the daily result when flat and the account cash has moved, classifies the
        /// change, then draws the status text. A drop above 10 counts as a stop, any rise resets
        /// consecutive stops, and every change sends a notice.
        /// </summary>
        private void Print_State_Line()
        {
	        if (PositionAccount.MarketPosition == MarketPosition.Flat && Ganancia_Diaria != Account.Get(AccountItem.CashValue, Currency.UsDollar) - Initial_Position)
	        {
		        Ganancia_Diaria_Anterior = Ganancia_Diaria;
		        Ganancia_Diaria = Account.Get(AccountItem.CashValue, Currency.UsDollar) - Initial_Position;
		        
		        // E.g. 150 to 100 is a drop of 50 and counts as a stop; a drop of 10 or less
		        // counts as neither a stop nor a gain.
		        if (Ganancia_Diaria_Anterior > Ganancia_Diaria && Ganancia_Diaria_Anterior - Ganancia_Diaria > 10)
			        {							//Estadística Sale de operaciones
				        Stops++;
				        Total_Stops++;
						if (Is_Log) Print(Now.TimeOfDay + "     Stop= " + (Ganancia_Diaria - Ganancia_Diaria_Anterior).ToString("N2"));
				        if (Is_Log) Print("");
				        StopBar = CurrentBar;
				        Apertura_Able = false;
			        }
			        //Estadística Acierto
			        if (Ganancia_Diaria_Anterior < Ganancia_Diaria)
			        {
				        Stops = 0;
						if (Is_Log) Print(Now.TimeOfDay + "     Profit= " + (Ganancia_Diaria - Ganancia_Diaria_Anterior).ToString("N2"));
						if (PositionAccount.MarketPosition == MarketPosition.Flat && Is_Log) Print("");
						Apertura_Able = false;
			        }

					if (Ganancia_Diaria_Anterior != Ganancia_Diaria)
					{
						SendMessage("Primobot\r\nCuenta: " + Account.Name + "\r\nGanancia: " + Ganancia_Diaria.ToString("N2"), "YOUR_BOT_TOKEN", "@example_channel");
					}
	        }
	        
	        if (Frozen) 
	        {
		        Mensaje = Mensaje + "  Estrategia congelada";
	        }
	        else 
	        {
		        if (Mensaje == null)
		        {
			        Mensaje = "";
		        }
	        }
	        
	        // Drawn only when enabled and attached to a chart.
	        if (State_Line && ChartControl != null)
	        {
		        Draw.TextFixed(this, "FixedMensaje", Times[0][0].ToString("dd/MM/yy HH:mm") + "\tGanancia= " + Ganancia_Diaria.ToString("N2") + "   \tTrades= " + Trades_Diarios.ToString("N0") +" de: "+Dayly_Trades.ToString("N0")+ "   S= " + Total_Stops.ToString("N0") + "   SC= " + Stops.ToString("N0") + "   " + Mensaje, TextPosition.BottomLeft, Brushes.Yellow, ChartControl.Properties.LabelFont, Brushes.Transparent, Brushes.Transparent, 0);
	        }
        }

        /// <summary>
        /// Current time from the playback connection when one exists, otherwise the platform clock,
        /// cut to whole seconds; e.g. 10:15:30.750 becomes 10:15:30.
        /// </summary>
        private DateTime Now
        {
            get
            {
                now = Connection.PlaybackConnection != null ? Connection.PlaybackConnection.Now : Globals.Now;
                if (now.Millisecond > 0)
                    now = Globals.MinDate.AddSeconds(Math.Floor(now.Subtract(Globals.MinDate).TotalSeconds));
                return now;
            }
        }
    }
}
