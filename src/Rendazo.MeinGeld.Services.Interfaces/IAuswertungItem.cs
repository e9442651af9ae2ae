/*
 * Wraps one evaluation record; GroupOptions reads its grouping and summing properties from
 * AuswertungData.
 */
namespace Rendazo.MeinGeld.Services.Interfaces
{
  public interface IAuswertungItem<T>
  {
    T AuswertungData { get; }
  }
}
