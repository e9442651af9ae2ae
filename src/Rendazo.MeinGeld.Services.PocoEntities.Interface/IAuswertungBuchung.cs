/*
 * Empty marker interface; GroupOptions still reads members by reflection on the implementing type.
 */
namespace Rendazo.MeinGeld.Services.PocoEntities.Interface
{
  public interface IAuswertungBuchung
  {
  }
}
