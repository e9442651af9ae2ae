// Plain stand-in for the DevExpress WPF controls (DevExpress.Xpf.Core), which are not available
// here and are not rebuilt: only the members this library calls, and nothing is drawn.
using System.Windows.Media;

namespace DevExpress.Xpf.Core
{
  public static class ColorHelper
  {
    public static Brush NormalizeGradients(Brush brush) => brush;

    public static Brush MixColors(Brush brush, Color color) => brush;
  }
}
