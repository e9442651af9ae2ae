/*
 * Lets a flattened row point back to the group result it shows.
 */
namespace Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter
{
  public interface IGroupFlatStructure
  {
    IGroupResult GroupResult { get; }
  }
}
