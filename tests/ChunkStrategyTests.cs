using System.Reflection;
using Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption;
using Xunit;

namespace DevExpressUiOption.Tests
{
  public class ChunkStrategyTests
  {
    // BuildChunkStrategy needs the updater, whose chart and brush are WPF types that do not load
    // under Mono, so the per-series search for the extremes is called directly.
    [Fact]
    public void PerSeriesStrategyPassesOverASeriesWithoutPoints()
    {
      var seriesDictionary = new SeriesDictionary();
      seriesDictionary.Add(new SeriesDictionaryEntry("Leer", "Leer"));
      var entry = new SeriesDictionaryEntry("Summe", "Summe");
      entry.AuswertungDataSources.Add(ChartDataTests.P(1, "a", 5m));
      seriesDictionary.Add(entry);
      var arguments = new object[] { seriesDictionary, null, null };

      typeof(ChartSeriesBuildChunkStrategyPerSeries).GetMethod("GetMinMaxSeries", BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(new ChartSeriesBuildChunkStrategyPerSeries(), arguments);

      Assert.Same(entry, arguments[1]);
      Assert.Same(entry, arguments[2]);
    }
  }
}
