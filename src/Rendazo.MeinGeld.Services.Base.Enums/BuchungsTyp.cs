/*
 * Booking types; as a group key a value displays as its member name, e.g. "Einnahmen".
 */
namespace Rendazo.MeinGeld.Services.Base.Enums
{
  public enum BuchungsTyp
  {
    Einnahmen,
    Ausgaben,
    EinnahmenSplitSammler,
    AusgabenSplitSammler,
    EinnahmenAnspar,
    AusgabenBudgetLimit,
    AusgabenAnsparTankEntleeren
  }
}
