using DevExpress.Xpf.Grid;

namespace Rendazo.UI.Controls
{
  /// <summary>
  /// The program's tree list view, read by TreeListViewDataHelper.
  /// </summary>
  public class RendazoTreeListViewExt : TreeListView
  {
  }
}
