/*
 * Sets up the look of a 2D bar. Each bar has a grey vertical mask and three frozen gradient
 * overlays: a dark left edge, a darker right edge and a light top band. CreateBrushSet builds new
 * overlays on each call and passes each one through DevExpress ColorHelper.NormalizeGradients and
 * MixColors with the series colour.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Media;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
    public class RendazoBar2DModel : OutsetBar2DModel
    {
        /// <summary>
        /// The mask runs from grey 160 at the top to grey 128 at the bottom, in coordinates
        /// relative to the bar.
        /// </summary>
        protected override Brush CreateMaskBrush()
        {
            return new LinearGradientBrush
            {
                StartPoint = new Point(0.5, 0.015625),
                EndPoint = new Point(0.5, 1.0),
                GradientStops = { new GradientStop(Color.FromArgb(255, 160, 160, 160), 0.0), new GradientStop(Color.FromArgb(255, 128, 128, 128), 1.0) }
            };
        }

        /// <summary>
        /// Black fades from alpha 26 at the left edge to fully transparent at the right edge.
        /// </summary>
        private Brush CreateBrushLeft()
        {
            var linearGradientBrush = new LinearGradientBrush
            {
                StartPoint = new Point(0.0, 0.5),
                EndPoint = new Point(1.0, 0.5),
                GradientStops = { new GradientStop(Color.FromArgb(26, 0, 0, 0), 0.0), new GradientStop(Color.FromArgb(0, 0, 0, 0), 1.0) }
            };
            // Freezing makes the brush immutable, so it can no longer be changed and may be used
            // off the UI thread.
            linearGradientBrush.Freeze();
            return linearGradientBrush;
        }

        /// <summary>
        /// This is the mirror of the left brush but stronger: black rises from transparent on the
        /// left to alpha 67 on the right.
        /// </summary>
        private Brush CreateBrushRight()
        {
            var linearGradientBrush = new LinearGradientBrush
            {
                StartPoint = new Point(0.0, 0.5),
                EndPoint = new Point(1.0, 0.5),
                GradientStops = { new GradientStop(Color.FromArgb(0, 0, 0, 0), 0.0), new GradientStop(Color.FromArgb(67, 0, 0, 0), 1.0) }
            };
            linearGradientBrush.Freeze();
            return linearGradientBrush;
        }

        /// <summary>
        /// White fades from alpha 95 to 26 across only the top tenth of the bar height, because
        /// EndPoint y is 0.1.
        /// </summary>
        private Brush CreateBrushTop()
        {
            var linearGradientBrush = new LinearGradientBrush
            {
                StartPoint = new Point(0.470832, 0.0),
                EndPoint = new Point(0.470832, 0.1),
                GradientStops =
                {
                    new GradientStop(Color.FromArgb(95, 255, 255, 255), 0.0),
                    new GradientStop(Color.FromArgb(26, 255, 255, 255), 1)
                }
            };
            linearGradientBrush.Freeze();
            return linearGradientBrush;
        }

        /// <summary>
        /// The array order is left, right, top.
        /// </summary>
        protected override Brush[] CreateBrushSet(Color color)
        {
            return new[]
            {
                ColorHelper.MixColors(ColorHelper.NormalizeGradients(CreateBrushLeft()), color),
                ColorHelper.MixColors(ColorHelper.NormalizeGradients(CreateBrushRight()), color),
                ColorHelper.MixColors(ColorHelper.NormalizeGradients(CreateBrushTop()), color)
            };
        }
    }
}
