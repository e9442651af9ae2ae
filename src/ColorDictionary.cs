/*
 * Gives every chart series a lasting colour. The first LookupColor call with a chart builds the
 * dictionary. When results are grouped by booking type, that step also gives seven booking-type
 * names the first seven palette colours. Each key not yet known then takes the next palette colour
 * in turn, wrapping round, and keeps it for all later lookups. The dictionary and the palette
 * index persist for the life of the instance, so one instance colours a key the same way wherever
 * it is looked up.
 */
using System.Collections.Generic;
using DevExpress.Xpf.Charts;
using System.Windows.Media;
using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
    public class ColorDictionary
    {
        /// <summary>
        /// Stays null until the first lookup with a non-null chart, which marks the dictionary as
        /// not yet built.
        /// </summary>
        private Dictionary<object, Color?> _colorDictionary;
        /// <summary>
        /// Starts at -1 so that the first increment in NextColorFromPalette reads palette entry 0.
        /// </summary>
        private int _paletteIndex;
        private readonly bool _auswertungGroupedByBuchungstyp;


        public ColorDictionary(bool auswertungGroupedByBuchungstyp)
        {
            _auswertungGroupedByBuchungstyp = auswertungGroupedByBuchungstyp;
        }

        private void InitColorDictionary(ChartControl chart)
        {
            _colorDictionary = new Dictionary<object, Color?>(); // om allen Views deselbe Farbe zuzuweisen
            _paletteIndex = -1; // Farbindex Reset

            // Seeding needs both a palette and grouping by booking type; otherwise the dictionary
            // starts empty and every key is filled from the cycle.
            if (chart?.Palette != null && _auswertungGroupedByBuchungstyp)
            {
                _colorDictionary.Add(Base.Enums.BuchungsTyp.Einnahmen.ToString(), chart.Palette[0]);
                _colorDictionary.Add(Base.Enums.BuchungsTyp.Ausgaben.ToString(), chart.Palette[1]);
                _colorDictionary.Add(Base.Enums.BuchungsTyp.EinnahmenSplitSammler.ToString(), chart.Palette[2]);
                _colorDictionary.Add(Base.Enums.BuchungsTyp.AusgabenSplitSammler.ToString(), chart.Palette[3]);
                _colorDictionary.Add(Base.Enums.BuchungsTyp.EinnahmenAnspar.ToString(), chart.Palette[4]);
                _colorDictionary.Add(Base.Enums.BuchungsTyp.AusgabenBudgetLimit.ToString(), chart.Palette[5]);
                _colorDictionary.Add(Base.Enums.BuchungsTyp.AusgabenAnsparTankEntleeren.ToString(), chart.Palette[6]);
            }
        }

        public Color? LookupColor(ChartControl chart, string seriesKey, IGroupResult groupResult)
        {
            if (chart == null) return null;

            // The build runs once, so the palette of the first chart passed in decides the seeded
            // colours for all later calls.
            if (_colorDictionary == null)
            {
                InitColorDictionary(chart);
            }

            // eindeutige Identifikator der einzufärbenden Series
            var colorKey = seriesKey ?? groupResult?.Key ?? groupResult?.DisplayKey ?? "null";

            // The key falls back from seriesKey to the group key, then to the display key, and
            // finally to the literal "null", so series without any key share one colour.
            if (_colorDictionary.TryGetValue(colorKey, out Color? color))
            {
                // color wurde in den vorgegeben Paletten gefunden
                return color;
            }
            else
            {
                // suche nächsten Eintrag in der Palette
                color = NextColorFromPalette(chart);

                // der neuen Series die Farbe zuweisen
                _colorDictionary.Add(colorKey, color);

                // A null colour is stored too, so a key first seen without a palette stays null on
                // later lookups.
                return color;
            }
        }

        private Color? NextColorFromPalette(ChartControl chart)
        {
            // Farbe aus der Palette holen
            var palette = chart?.Palette;

            // The index is not advanced here, so the cycle does not skip an entry when no colour
            // is available.
            if (palette == null || palette.Count == 0) return null;

            _paletteIndex++;
            // With 18 colours, the index after 17 becomes 18 and wraps to 0, so the colours repeat
            // in the same order.
            if (_paletteIndex >= palette.Count)
            {
                _paletteIndex = 0;
            }
            return palette[_paletteIndex];
        }
    }
}
