/*
 * Reads the group results shown in a tree list view. Each node in the view's Nodes collection
 * whose content is an IGroupFlatStructure adds its GroupResult, in the order the collection yields
 * them; other nodes are skipped.
 */
using System.Collections.Generic;
using Rendazo.MeinGeld.Services.Auswertung.Interfaces;
using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter;
using Rendazo.UI.Controls;
using DevExpress.Xpf.Grid;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
  public class TreeListViewDataHelper : ITreeListViewDataHelper
  {
    private readonly RendazoTreeListViewExt _treeListView;

    public TreeListViewDataHelper(RendazoTreeListViewExt treeListView)
    {
      _treeListView = treeListView;
    }

    public IList<IGroupResult> GetSortedGroupResults()
    {
      IList<IGroupResult> list = new List<IGroupResult>();
      foreach (TreeListNode node in _treeListView.Nodes)
      {
        var value = node.Content as IGroupFlatStructure;
        if (value != null)
          list.Add(value.GroupResult);
      }
      return list;
    }
  }
}
