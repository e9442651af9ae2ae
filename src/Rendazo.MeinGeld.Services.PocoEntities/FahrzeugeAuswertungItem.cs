/*
 * Evaluation item whose data is a FahrzeugeAuswertungData record, ready for GroupOptions.Group.
 */
namespace Rendazo.MeinGeld.Services.PocoEntities
{
  using Rendazo.MeinGeld.Services.Interfaces;

  public class FahrzeugeAuswertungItem : IAuswertungItem<FahrzeugeAuswertungData>
  {
    public FahrzeugeAuswertungData AuswertungData { get; set; }
  }
}
