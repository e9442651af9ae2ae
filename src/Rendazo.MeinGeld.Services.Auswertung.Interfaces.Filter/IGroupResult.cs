/*
 * Describes one node of a grouping tree: its key forms, the option that grouped it, computed
 * results, member items and links to its parent and child groups. Child lists are replaced only
 * through the two setter methods, so implementers can keep the list properties read-only.
 */
namespace Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter
{
  using System.Collections.Generic;
  using Rendazo.MeinGeld.Services.GroupOptions;

  public interface IGroupResult
  {
    object Key { get; set; }

    object DisplayKey { get; }

    object SortKey { get; }

    GroupOption Option { get; }

    IList<CalculatedFieldResult> Results { get; }

    IList<object> Items { get; }

    IGroupResult Parent { get; }

    IList<IGroupResult> SubGroups { get; }

    IList<IGroupResult> SpecialSubGroups { get; }

    void SetSubGroups(IList<IGroupResult> subGroups);

    void SetSpecialSubGroups(IList<IGroupResult> specialSubGroups);
  }
}
