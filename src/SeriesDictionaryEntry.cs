/*
 * Holds one series' key and key name, an untyped series reference, and the data points that
 * SeriesDictionary scans for its minimum and maximum.
 */
using Rendazo.MeinGeld.Services.Auswertung.Interfaces;
using System.Collections.Generic;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
    public class SeriesDictionaryEntry
    {
        public SeriesDictionaryEntry(string keyName, object key)
        {
            KeyName = keyName;

            Key = key;

            AuswertungDataSources = new List<IAuswertungChartDataSource>();
        }

        public string KeyName { get; }
        public object Series { get; set; }
        public object Key { get; }

        /// <summary>
        /// The list starts empty. Only code within this assembly can replace it.
        /// </summary>
        public List<IAuswertungChartDataSource> AuswertungDataSources { get; internal set; }
    }
}
