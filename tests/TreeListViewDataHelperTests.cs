/*
 * Checks that TreeListViewDataHelper returns group results in the view's node order.
 */
using DevExpress.Xpf.Grid;
using Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption;
using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter;
using Rendazo.MeinGeld.Services.GroupOptions;
using Rendazo.UI.Controls;
using Xunit;

namespace DevExpressUiOption.Tests
{
  public class TreeListViewDataHelperTests
  {
    private class Row : IGroupFlatStructure
    {
      public IGroupResult GroupResult { get; set; }
    }

    [Fact]
    public void SortedGroupResultsFollowTheNodesAndSkipOtherContent()
    {
      var view = new RendazoTreeListViewExt();
      var second = new GroupResult { Key = "b" };
      var first = new GroupResult { Key = "a" };
      // Nodes go in as b, then a string header, then a, so the expected b-then-a result shows that
      // node order wins over key order and that a node whose content is not an IGroupFlatStructure
      // is left out.
      view.Nodes.Add(new TreeListNode { Content = new Row { GroupResult = second } });
      view.Nodes.Add(new TreeListNode { Content = "header" });
      view.Nodes.Add(new TreeListNode { Content = new Row { GroupResult = first } });

      var results = new TreeListViewDataHelper(view).GetSortedGroupResults();

      Assert.Equal(new IGroupResult[] { second, first }, results);
    }
  }
}
