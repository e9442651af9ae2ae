/*
 * Mutable node of the tree GroupOptions builds; Results starts as an empty list, while SubGroups
 * and SpecialSubGroups stay null until their setter methods run.
 */
namespace Rendazo.MeinGeld.Services.GroupOptions
{
  using System.Collections.Generic;
  using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter;

  public class GroupResult : IGroupResult
  {
    public object Key { get; set; }

    public object DisplayKey { get; set; }

    public object SortKey { get; set; }

    public GroupOption Option { get; set; }

    public IList<CalculatedFieldResult> Results { get; set; } = new List<CalculatedFieldResult>();

    public IList<object> Items { get; set; }

    public IGroupResult Parent { get; set; }

    /// <summary>
    /// Only SetSubGroups replaces this list, and it stores the list passed in rather than a copy.
    /// </summary>
    public IList<IGroupResult> SubGroups { get; private set; }

    public IList<IGroupResult> SpecialSubGroups { get; private set; }

    public void SetSubGroups(IList<IGroupResult> subGroups)
    {
      SubGroups = subGroups;
    }

    public void SetSpecialSubGroups(IList<IGroupResult> specialSubGroups)
    {
      SpecialSubGroups = specialSubGroups;
    }
  }
}
