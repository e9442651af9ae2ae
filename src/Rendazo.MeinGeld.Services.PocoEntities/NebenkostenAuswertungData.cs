/*
 * Evaluation record with a day and two amounts, either of which a calculated field can sum by
 * property name.
 */
namespace Rendazo.MeinGeld.Services.PocoEntities
{
  using System;

  public class NebenkostenAuswertungData
  {
    public DateTime AbrechungsTag { get; set; }

    public decimal Betrag { get; set; }

    public decimal ZweiterBetrag { get; set; }
  }
}
