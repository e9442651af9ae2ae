/*
 * Evaluation item carrying a NebenkostenAuswertungData record, so GroupOptions can group and sum
 * it.
 */
namespace Rendazo.MeinGeld.Services.PocoEntities
{
  using Rendazo.MeinGeld.Services.Interfaces;

  public class NebenkostenAuswertungItem : IAuswertungItem<NebenkostenAuswertungData>
  {
    public NebenkostenAuswertungData AuswertungData { get; set; }
  }
}
