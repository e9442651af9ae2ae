/*
 * Units for chart axes, read through IChartOption.Einheit.
 */
namespace Rendazo.MeinGeld.Services.Base.Enums
{
  public enum MeasurementUnit
  {
    Currency,
    Custom,
    Own,
    OwnPerEinheit,
    Day,
    Kilometer,
    Liter,
    QubicMeter,
    Kg,
    kWH
  }
}
