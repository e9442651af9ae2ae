/*
 * Maps a MeasurementUnit to its unit text and to a format of the form '\{0\} unit'. Inside XAML
 * binding markup this reads as the format {0} unit, so it can be passed to
 * AxisLabelDataTemplate.GenerateTemplate as its stringFormat.
 */
using Rendazo.MeinGeld.Services.Base.Enums;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption.Helper
{
  public static class MeasurementUnitHandler
  {
    private const string FormatKonstPraefix = "'\\{0\\} ";
    private const string FormatKonstPostfix = "'";

    public static string GetUnitString(MeasurementUnit einheit)
    {
      switch (einheit)
      {
        case MeasurementUnit.Day:
          return "Tage";
        case MeasurementUnit.Kilometer:
          return "km";
        case MeasurementUnit.Liter:
          return "l";
        case MeasurementUnit.QubicMeter:
          return "m³";
        case MeasurementUnit.Kg:
          return "kg";
        case MeasurementUnit.kWH:
          return "kWh";
        default:
          return string.Empty;
      }
    }

    public static string GetAxisLabelStringFormat(MeasurementUnit einheit, string eigeneEinheit)
    {
      // Own, OwnPerEinheit, Currency and Custom take their text from eigeneEinheit. Any unit that
      // GetUnitString does not know yields an empty unit text.
      if (einheit == MeasurementUnit.Own || einheit == MeasurementUnit.OwnPerEinheit || einheit == MeasurementUnit.Currency || einheit == MeasurementUnit.Custom)
        return GetAxisLabelStringFormat(eigeneEinheit);
      return FormatKonstPraefix + GetUnitString(einheit) + FormatKonstPostfix;
    }

    public static string GetAxisLabelStringFormat(string eigeneEinheit)
    {
      return FormatKonstPraefix + eigeneEinheit + FormatKonstPostfix;
    }
  }
}
