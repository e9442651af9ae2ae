namespace Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter.Base
{
  /// <summary>
  /// Names of the calculated fields and groupings.
  /// </summary>
  public static class Filter_Group_Constants
  {
    public const string HeaderAnfangssaldo = "Anfangssaldo";

    /// <summary>
    /// The booking's property that the booking-type grouping reads.
    /// </summary>
    public const string GruppeBuchungstyp = "BuchungsTyp";

    public const string SummeBetragHauswaehrung = "SummeBetragHauswaehrung";

    public const string SummeSoll = "SummeSoll";

    public const string SummeHaben = "SummeHaben";

    public const string SummeMwStHauswaehrung = "SummeMwStHauswaehrung";

    public const string SummeNettoHauswaehrung = "SummeNettoHauswaehrung";

    public const string SummeBetragVergleich = "SummeBetragVergleich";

    public const string DifferenzVergleich = "DifferenzVergleich";

    public const string Anzahl = "Anzahl";

    public const string Tage = "Tage";
  }
}
