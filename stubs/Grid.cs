// Plain stand-in for the DevExpress WPF grid (DevExpress.Xpf.Grid), which is not available here
// and is not rebuilt: only the members this library calls, and nothing is drawn.
using System.Collections.Generic;

namespace DevExpress.Xpf.Grid
{
  public class TreeListNode
  {
    public object Content { get; set; }
  }

  public class TreeListView
  {
    public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
  }
}
