/*
 * Returns group results in the order a tree list view currently shows them.
 */
namespace Rendazo.MeinGeld.Services.Auswertung.Interfaces
{
  using System.Collections.Generic;
  using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter;

  public interface ITreeListViewDataHelper
  {
    IList<IGroupResult> GetSortedGroupResults();
  }
}
