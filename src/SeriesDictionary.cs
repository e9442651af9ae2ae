/*
 * Collects chart series entries and derives value-axis figures from all of their data points.
 * GetValuesMinMax scans every entry for the smallest and largest value. GetOptimizedRange and
 * GetValueRange both build on that scan. The class is enumerable, so callers can iterate the
 * entries in the order they were added.
 */
using System;
using DevExpress.Xpf.Charts;
using System.Collections.Generic;
using System.Linq;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
    public class SeriesDictionary : IEnumerable<SeriesDictionaryEntry>
    {
        private readonly List<SeriesDictionaryEntry> _liste = new List<SeriesDictionaryEntry>();
        public int MaxNumericArgumentValue { get; set; }

        public void Add(SeriesDictionaryEntry entry)
        {
            _liste.Add(entry);
        }

        public int Count => _liste.Count;


        /// <summary>
        /// For example, min -100 and max 300 span 400, and 5% of that is 20, giving -120 to 320. If
        /// min equals max, the range is a single point.
        /// </summary>
        public Range GetOptimizedRange()
        {
            GetValuesMinMax(out var nettoMin, out var nettoMax);

            return new Range
            {
                MinValue = nettoMin - (nettoMax - nettoMin) * 0.05M, // Unten 5%
                MaxValue = nettoMax + (nettoMax - nettoMin) * 0.05M // oben 5% für Summenlabels usw. 
            };
        }

        /// <summary>
        /// With no entries both values are 0. Otherwise the result is taken across the data points
        /// of every entry.
        /// </summary>
        internal void GetValuesMinMax(out decimal min, out decimal max)
        {
            // ohne Einträge max/min auf 0 setzen
            if (_liste.Count == 0)
            {
                min = 0;
                max = 0;
                return;
            }

            // Startwerte auf die Extremwerte setzen
            min = Decimal.MaxValue;
            max = Decimal.MinValue;
            
            // Von der Liste die kleinste und größte Werte von allen Series holen
            foreach (var item in _liste)
            {
                // Each entry adds its own minimum and maximum, so the result is the overall
                // extreme across all series.
                var minItem = item.AuswertungDataSources.Min(v => v.Value);
                if (minItem < min)
                {
                    min = minItem;
                }
                var maxItem = item.AuswertungDataSources.Max(v => v.Value);
                if (maxItem > max)
                {
                    max = maxItem;
                }
            }
        }

        /// <summary>
        /// If the minimum equals the maximum, the span becomes the absolute value: both 50 gives
        /// 50, and both -20 gives 20. No entries gives 0.
        /// </summary>
        public decimal GetValueRange()
        {
            GetValuesMinMax(out var nettoMin, out var nettoMax);
            
            if (nettoMin == nettoMax)
            {
                nettoMin = 0;
            }

            return Math.Abs(nettoMax - nettoMin);
        }

        #region IEnumerate Interface

        public IEnumerator<SeriesDictionaryEntry> GetEnumerator()
        {
            return _liste.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
