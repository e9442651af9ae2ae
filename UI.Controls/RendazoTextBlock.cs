using System.Windows.Controls;

namespace Rendazo.UI.Controls
{
  /// <summary>
  /// The program's text block, used by the axis label templates.
  /// </summary>
  public class RendazoTextBlock : TextBlock
  {
  }
}
