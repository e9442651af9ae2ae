/*
 * Shared comparer that orders chart points ascending by Sortierung alone; points with equal
 * Sortierung compare as 0, so any further order among them is left to the caller.
 */
namespace Rendazo.MeinGeld.Services.Auswertung
{
  using System.Collections.Generic;
  using Rendazo.MeinGeld.Services.Auswertung.Interfaces;

  /// <summary>
  /// Orders chart points by Sortierung.
  /// </summary>
  public class AuswertungChartDataSourceComparer : IComparer<IAuswertungChartDataSource>
  {
    public static readonly AuswertungChartDataSourceComparer Instance = new AuswertungChartDataSourceComparer();

    public int Compare(IAuswertungChartDataSource x, IAuswertungChartDataSource y)
    {
      // Throws NullReferenceException if either point is null.
      return x.Sortierung.CompareTo(y.Sortierung);
    }
  }
}
