/*
 * Defines a named chart palette of fixed, fully opaque colours. The colours come in three groups
 * of six, 18 in all, each given as alpha 255 followed by red, green and blue. The palette takes
 * its colours in list order. Any code that picks colours by index, or cycles through the palette,
 * therefore gets them in this order and wraps after the eighteenth.
 */
using DevExpress.Xpf.Charts;
using System.Windows.Media;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
    /// <summary>
    /// Passes its whole colour list to the PredefinedPalette base constructor, so the class itself
    /// holds no state beyond the name.
    /// </summary>
    public class CustomColorPalette : PredefinedPalette
    {
        /// <summary>
        /// The palette is identified by this fixed name.
        /// </summary>
        public override string PaletteName { get; } = "MG Custom Colors";

        /// <summary>
        /// Changing the order of this array changes which colour each palette index gives.
        /// </summary>
        public CustomColorPalette() : base( new[] {
                                                            // Basic colours from Excel 2007
                                                            Color.FromArgb(255, 79, 129, 189),
                                                            Color.FromArgb(255, 192, 80, 77),
                                                            Color.FromArgb(255, 155, 187, 89),
                                                            Color.FromArgb(255, 128, 100, 162),
                                                            Color.FromArgb(255, 75, 172, 198),
                                                            Color.FromArgb(255, 247, 150, 70),
                                                            // Semitransparent color overlay
                                                            Color.FromArgb(255, 206, 146, 030),
                                                            Color.FromArgb(255, 102, 168, 009),
                                                            Color.FromArgb(255, 200, 076, 027),
                                                            Color.FromArgb(255, 058, 173, 200),
                                                            Color.FromArgb(255, 119, 199, 070),
                                                            Color.FromArgb(255, 152, 058, 023),
                                                            // HTML colors
                                                            Color.FromArgb(255, 000, 136, 000),
                                                            Color.FromArgb(255, 158, 161, 000),
                                                            Color.FromArgb(255, 000, 159, 113),
                                                            Color.FromArgb(255, 206, 172, 104),
                                                            Color.FromArgb(255, 115, 192, 192),
                                                            Color.FromArgb(255, 234, 147, 115)
                })
        { }
    }
}
