/*
 * Evaluation record with a day and an amount that grouping can read by name.
 */
namespace Rendazo.MeinGeld.Services.PocoEntities
{
  using System;

  public class FahrzeugeAuswertungData
  {
    public DateTime AbrechungsTag { get; set; }

    public decimal Betrag { get; set; }
  }
}
