/*
 * Holds an evaluation's parameters, which consist of one model Guid.
 */
namespace Rendazo.MeinGeld.Services.Auswertung
{
  using System;

  public class AuswertungParameter
  {
    public Guid ModelId { get; set; }
  }
}
