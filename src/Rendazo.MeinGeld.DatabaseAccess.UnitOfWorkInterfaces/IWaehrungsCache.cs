/*
 * Exposes the home currency as a read-only value for data access code.
 */
namespace Rendazo.MeinGeld.DatabaseAccess.UnitOfWorkInterfaces
{
  using Rendazo.MeinGeld.Services.PocoEntities;

  public interface IWaehrungsCache
  {
    Waehrung Hauswaehrung { get; }
  }
}
