/*
 * Declares the inputs shown in the strategy's property grid: session times, spacing and pullback
 * distances for the round-number levels, switches for entering at the opening bar, daily limits,
 * the ATM template and monitoring toggles. OnStateChange fills their defaults in SetDefaults.
 * OnBarUpdate, the chart button handlers and the order helpers read them on every tick. The Range
 * attributes bound what the grid accepts, while Display Order and GroupName only arrange the grid.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.NinjaScript.AtmStrategy;
using NinjaTrader.NinjaScript.DrawingTools;

using System.ComponentModel.DataAnnotations;
#endregion

//This namespace holds Strategies in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Strategies
{
	public partial class PrimoBotv5 : Strategy
	{
        #region Propiedades

        #region Parametros Gráficos
        /// <summary>
        /// Only the time of day is used. Adding one bar period gives the opening bar's timestamp,
        /// e.g. 15:30 on 1-minute bars gives 15:31, and bars at or before this time keep the
        /// strategy frozen.
        /// </summary>
        [NinjaScriptProperty]
		[Display(Name="Apertura", Order=1, GroupName="1.- Graphic Parameters")]
        [PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
        public DateTime Apertura
        { get; set; }
        
	    /// <summary>
	    /// Until bars pass this time, levels are still tracked but no entry order is placed.
	    /// </summary>
	    [NinjaScriptProperty]
		[Display(Name="Comienzo de Operaciones", Order=2, GroupName="1.- Graphic Parameters")]
        [PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
        public DateTime Comienzo_Operaciones
        { get; set; }

		/// <summary>
		/// Once a bar reaches this time while flat, any working entry is cancelled and the day's
		/// levels are cleared.
		/// </summary>
		[Display(Name="Cierre", Order=3, GroupName="1.- Graphic Parameters")]
        [PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
        [NinjaScriptProperty]
        public DateTime Cierre
        { get; set; }

		/// <summary>
		/// After this time any open position is closed, on every tick.
		/// </summary>
		[Display(Name="Cierre de Operaciones", Order=4, GroupName="1.- Graphic Parameters")]
		[NinjaScriptProperty]
        [PropertyEditor("NinjaTrader.Gui.Tools.TimeEditorKey")]
		public DateTime Cierre_Operaciones
		{ get; set; }

        /// <summary>
        /// If the opening price is nearer than this to the level below or above, that first level
        /// moves one Sico_Step further out.
        /// </summary>
        [Range(0, int.MaxValue), NinjaScriptProperty]
		[Display(Name="Mínima Distancia de sicológico más cercano a Apertura", Order=5, GroupName="1.- Graphic Parameters")]
        public int Min_Offset
        { get; set; }

        /// <summary>
        /// Smallest gap between price and the next level, or the opening price, that allows a stop
        /// entry.
        /// </summary>
        [Range(0, int.MaxValue), NinjaScriptProperty]
		[Display(Name="Mínimo Retroceso luego de tocar sicológico", Order=6, GroupName="1.- Graphic Parameters")]
        public double Min_Retroceso
        { get; set; }

        /// <summary>
        /// Gap at which a working entry is cancelled and a broken level is walked back; an entry is
        /// placed only when the gap to its level is below this.
        /// </summary>
        [Range(0, int.MaxValue), NinjaScriptProperty]
		[Display(Name="Máximo Retroceso antes de sacar la órden", Order=7, GroupName="1.- Graphic Parameters")]
        public double Max_Retroceso
        { get; set; }

        /// <summary>
        /// False judges level breaks by bar closes; true judges them by highs and lows.
        /// </summary>
        [Display(Name="¿Solo toque sicológico?",Description="¿Rompe nivel solo tocándolo o con el Close de la Vela?", Order=8, GroupName="1.- Graphic Parameters")]
        [NinjaScriptProperty]
        public bool Is_Broken
        { get; set; }
        
		/// <summary>
		/// Level spacing; the lower bound of 1 keeps the Math.Truncate divisions away from zero.
		/// </summary>
		[Range(1, int.MaxValue), NinjaScriptProperty]
        [Display(Name="Distancia entre sicológicos: ",Order=13, GroupName="1.- Graphic Parameters")]
        public int Sico_Step
        { get; set; }

	    /// <summary>
	    /// Number of lines drawn on each side of the opening price; zero skips drawing.
	    /// </summary>
	    [Range(0, int.MaxValue), NinjaScriptProperty]
	    [Display(Name="¿Cuantos niveles de sico dibuja?: ",Description="Si cero no dibuja niveles",Order=14,GroupName="1.- Graphic Parameters")]
	    public int Levels
	    { get; set; }
        
        #endregion

        #region Parámetros Apertura

        /// <summary>
        /// Arms an entry at the opening price in the direction of the opening bar's colour.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name="¿Entrada en Apertura?",Order=6,GroupName="2.- Aperture Parameters")]
        public bool Is_Apertura
        { get; set; }

	    /// <summary>
	    /// Together with Is_Apertura, stops all processing two bar periods after Apertura once the
	    /// opening entry is no longer armed.
	    /// </summary>
	    [NinjaScriptProperty]
	    [Display(Name="¿Entrada SOLO en Apertura?",Order=7,GroupName="2.- Aperture Parameters")]
	    public bool Is_Only_Apertura
	    { get; set; }

        /// <summary>
        /// Disarms the opening entry once price moves Max_Retroceso from the opening price.
        /// </summary>
        [Display(Name="¿Anula Entrada en Apertura por Max Retroceso?",Order=8,GroupName="2.- Aperture Parameters")]
        [NinjaScriptProperty]
        public bool Is_Apertura_Anulada_Max_Retroceso
        { get; set; }

	    /// <summary>
	    /// Disarms it, cancelling any working order, when the current close crosses a first level.
	    /// </summary>
	    [NinjaScriptProperty]
	    [Display(Name="¿Anula Entrada en Apertura en Toque Sico?",Order=9,GroupName="2.- Aperture Parameters")]
	    public bool Is_Apertura_Anulada_Toque_Sico
	    { get; set; }

	    /// <summary>
	    /// Same as the touch rule, but judged on the previous bar's close.
	    /// </summary>
	    [Display(Name="¿Anula Entrada en Apertura en Rotura Sico?",Order=10,GroupName="2.- Aperture Parameters")]
	    [NinjaScriptProperty]
	    public bool Is_Apertura_Anulada_Rotura_Sico
	    { get; set; }

        #endregion

        #region Parametros Trading

        /// <summary>
        /// Counted per order placed; a successful cancel gives the count back.
        /// </summary>
        [Range(1, int.MaxValue), NinjaScriptProperty]
        [Display(Name="Máxima cantidad de trades: ",Order=11,GroupName="3.- Trade Parameters")]
        public int Dayly_Trades
        { get; set; }

        /// <summary>
        /// Reset to zero by any gain in the daily result.
        /// </summary>
        [Range(1, int.MaxValue), NinjaScriptProperty]
        [Display(Name="Máxima cantidad de Stops Consecutivos: ",Order=12,GroupName="3.- Trade Parameters")]
        public int Dayly_Stops
        { get; set; }

        [Range(1, int.MaxValue), NinjaScriptProperty]
        [Display(Name="Máxima cantidad de Stops Diarios: ",Order=13,GroupName="3.- Trade Parameters")]
        public int Dayly_Total_Stops
        { get; set; }

        /// <summary>
        /// Compared against the negated daily result, so 100000 freezes once the day is down 100000
        /// or more.
        /// </summary>
        [Display(Name="Máxima pérdida diaria: ",Order=14,GroupName="3.- Trade Parameters")]
        [Range(0, Double.MaxValue), NinjaScriptProperty]
        public double Max_Dayly_Loss
        { get; set; }
        
        [Display(Name="Máxima ganancia diaria: ",Order=15,GroupName="3.- Trade Parameters")]
        [Range(0, Double.MaxValue), NinjaScriptProperty]
        public double Max_Dayly_Profit
        { get; set; }
        
        /// <summary>
        /// Picked from the AtmStrategy template file names listed by FriendlyAtmConverter.
        /// </summary>
        [Display(Name="Estrategia ATM", Order=16, GroupName="3.- Trade Parameters")]
        [TypeConverter(typeof(FriendlyAtmConverter))]
        [PropertyEditor("NinjaTrader.Gui.Tools.StringStandardValuesEditorKey")]
        public string ATM_Name
        { get; set; }
        /// <summary>
        /// Draws the status text only when a chart is present.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name="Muestra Estado",Description="Muestra línea de Estado", Order=1, GroupName="4- Monitoring")]
        public bool State_Line
        { get; set; }
        /// <summary>
        /// Sends diagnostic lines to the output window.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name="Imprime Log?", Description="Imprime Log en output", Order = 2, GroupName = "4- Monitoring")]
        public bool Is_Log
        { get; set; }
        #endregion

        
        #endregion
    }
}
