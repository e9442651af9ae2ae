/*
 * Wraps the chart settings the UI reads for an evaluation.
 */
namespace Rendazo.MeinGeld.Services.Auswertung.Interfaces.UiOptions
{
  public interface IUiOptions
  {
    IChartOption ChartOption { get; }
  }
}
