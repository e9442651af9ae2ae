/*
 * Concrete chart point: beyond the interface it carries a date form of the argument, an absolute
 * value, tooltip text, a unit, a second-series flag, the source group and an optional colour.
 */
namespace Rendazo.MeinGeld.Services.Auswertung
{
  using System;
  using System.Windows.Media;
  using Rendazo.MeinGeld.Services.Auswertung.Interfaces;
  using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter;

  /// <summary>
  /// One chart point; the series bind to its properties by name.
  /// </summary>
  public class AuswertungChartDataSource : IAuswertungChartDataSource
  {
    public string Argument { get; set; }

    public DateTime ArgumentDateValue { get; set; }

    public bool ArgumentIsDate { get; set; }

    public int NumericArgument { get; set; }

    public decimal Value { get; set; }

    public decimal AbsoluteValue { get; set; }

    public bool ValueIsDecimal { get; set; }

    public string ToolTipString { get; set; }

    public string Unit { get; set; }

    public bool SecondSerie { get; set; }

    public IGroupResult GroupResult { get; set; }

    /// <summary>
    /// Being a System.Windows.Media type, this ties the class to the WPF assemblies.
    /// </summary>
    public Color? Color { get; set; }

    public int ChunkNumber { get; set; }

    public int Sortierung { get; set; }
  }
}
