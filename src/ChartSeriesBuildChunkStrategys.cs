/*
 * Gives chart data points chunk numbers so that ChartSeriesDatasourceUpdater can load series data
 * into the chart over several passes. The updater calls a strategy once per update through
 * BuildChunkStrategy and stores the returned chunk count as MaxChunks. When dispatching is off, or
 * there are at most ChunkHandlingMinimum points, each strategy returns 1 and numbers nothing.
 * Otherwise a strategy calls SetSortierung first and then writes ChunkNumber on the data sources.
 * The three strategies split the points left to right by series, give each series its own chunk,
 * or spread all points round robin.
 */
using System.Linq;
using Rendazo.MeinGeld.Services.Auswertung.Interfaces;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
  /// <summary>
  /// Chunk 0 is the first pass the updater loads, so SetChunk0 is how a strategy moves a point to
  /// the front; a null argument is ignored.
  /// </summary>
  public abstract class ChartSeriesBuildChunkStrategyBase
  {
    internal abstract int BuildChunkStrategy(ChartSeriesDatasourceUpdater updater);

    protected void SetChunk0(IAuswertungChartDataSource auswertungChartDataSource)
    {
      if (auswertungChartDataSource != null)
        auswertungChartDataSource.ChunkNumber = 0;
    }
  }

  public class ChartSeriesBuildChunkStrategySeriesLeftToRight : ChartSeriesBuildChunkStrategyBase
  {
    internal override int BuildChunkStrategy(ChartSeriesDatasourceUpdater updater)
    {
      // When 1 is returned, the updater assigns each series' full list in one go, so the
      // ChunkNumber values are left untouched.
      if (!updater.UseDispatcher || updater.CountSeriesPoints <= updater.ChunkHandlingMinimum)
        return 1;
      updater.SetSortierung();
      // actabschnitt counts the points already placed in the current chunk, and chunknr is the
      // chunk being filled.
      var actabschnitt = 0;
      var chunknr = 1; // erster Chunk wird in MainThread geladen, nr = 0
      foreach (var seriesDictionaryEntry in updater.SeriesDictionary)
      {
        foreach (var ausDataSource in seriesDictionaryEntry.AuswertungDataSources)
        {
          ausDataSource.ChunkNumber = chunknr;
          actabschnitt++;
          if (actabschnitt >= updater.Chunksize)
          {
            actabschnitt = 0;
            chunknr++;
          }
        }
      }
      // A partly filled last chunk adds one to the count: with 7 points and Chunksize 3 the
      // numbers are 1,1,1,2,2,2,3, which leaves chunknr 3 and actabschnitt 1, so 4 is returned.
      var anzChunks = chunknr + ((actabschnitt == 0) ? 0 : 1);

      // Min und Max in den 1. Chunk (0 wird ausgefiltert)
      foreach (var seriesEntry in updater.SeriesDictionary.Where(entry => entry.AuswertungDataSources != null && entry.AuswertungDataSources.Any()))
      {
        // Each series' first, last, largest and smallest points move to chunk 0, so the first pass
        // already spans that series' range; on ties the earliest matching point is taken.
        SetChunk0(seriesEntry.AuswertungDataSources.FirstOrDefault());
        SetChunk0(seriesEntry.AuswertungDataSources.LastOrDefault());
        var max = seriesEntry.AuswertungDataSources.Max(v => v.Value);
        SetChunk0(seriesEntry.AuswertungDataSources.FirstOrDefault(v => v.Value == max));
        var min = seriesEntry.AuswertungDataSources.Min(v => v.Value);
        SetChunk0(seriesEntry.AuswertungDataSources.FirstOrDefault(v => v.Value == min));
      }
      return anzChunks;
    }
  }

  public class ChartSeriesBuildChunkStrategyPerSeries : ChartSeriesBuildChunkStrategyBase
  {
    internal  override int BuildChunkStrategy(ChartSeriesDatasourceUpdater updater)
    {
      if (!updater.UseDispatcher || updater.CountSeriesPoints <= updater.ChunkHandlingMinimum)
        return 1;
      updater.SetSortierung();
      SeriesDictionaryEntry minSeries;
      SeriesDictionaryEntry maxSeries;
      GetMinMaxSeries(updater.SeriesDictionary, out minSeries, out maxSeries);

      // The count is the number of series. Chunks are numbered from 0: the series holding the
      // lowest value comes first, then the one with the highest, then the rest in dictionary
      // order. Example: series A, B and C with the minimum in B and the maximum in C give B 0, C
      // 1, A 2, and 3 is returned.
      var anzChunks = updater.SeriesDictionary.Count;
      var chunkNr = 0;
      if (minSeries != null)
      {
        SetChunkNr4Data(minSeries, chunkNr);
        chunkNr++;
      }
      // When one series holds both extremes, it gets a single chunk and the next series takes the
      // following number.
      if (maxSeries != null && maxSeries != minSeries)
      {
        SetChunkNr4Data(maxSeries, chunkNr);
        chunkNr++;
      }
      foreach (var entry in updater.SeriesDictionary)
      {
        if (entry == minSeries || entry == maxSeries) continue; // Min und Max schon bearbeitet
        SetChunkNr4Data(entry, chunkNr);
        chunkNr++;
      }
      return anzChunks;
    }

    private void SetChunkNr4Data(SeriesDictionaryEntry entry, int chunkNr)
    {
      foreach (var av in entry.AuswertungDataSources)
      {
        av.ChunkNumber = chunkNr;
      }
    }

    /// <summary>
    /// Entries without data sources are passed over. Because the comparisons are strict, the
    /// earlier series wins a tie.
    /// </summary>
    private void GetMinMaxSeries(SeriesDictionary seriesDictionary, out SeriesDictionaryEntry minSeries, out SeriesDictionaryEntry maxSeries)
    {
      minSeries = null;
      maxSeries = null;
      // Starting from the extreme decimal values lets the first non-empty series set both results.
      decimal minAll = decimal.MaxValue;
      decimal maxAll = decimal.MinValue;
      foreach (var entry in seriesDictionary.Where(entry => entry.AuswertungDataSources.Any()))
      {
        var min = entry.AuswertungDataSources.Min(v => v.Value);
        var max = entry.AuswertungDataSources.Max(v => v.Value);
        if (min < minAll)
        {
          minSeries = entry;
          minAll = min;
        }
        if (max > maxAll)
        {
          maxSeries = entry;
          maxAll = max;
        }
      }
    }
  }

  public class ChartSeriesBuildChunkStrategyDefault : ChartSeriesBuildChunkStrategyBase
  {
    internal override int BuildChunkStrategy(ChartSeriesDatasourceUpdater updater)
    {
      if (!updater.UseDispatcher || updater.CountSeriesPoints <= updater.ChunkHandlingMinimum)
        return 1;
      updater.SetSortierung();
      // Sortierung restarts at 1 in each series, so this ordering puts the first point of every
      // series first, then every second point, and so on.
      var allDataSources = updater.SeriesDictionary.SelectMany(entry => entry.AuswertungDataSources).OrderBy(item => item.Sortierung).ToList();
      var i = 0;
      // Ceiling division: 10 points with Chunksize 4 give (10 + 3) / 4 = 3 chunks.
      var chunkAnz = (updater.CountSeriesPoints + updater.Chunksize - 1) / updater.Chunksize;
      foreach (var dataSource in allDataSources)
      {
        // Points are dealt round robin into chunks 1..chunkAnz, so each pass adds a sample spread
        // over all positions instead of one contiguous stretch; i = 0, 1, 2, 3 gives chunks 1, 2,
        // 3, 1.
        dataSource.ChunkNumber = i % chunkAnz + 1;
        i++;
      }

      // As in the left-to-right strategy, the first, last, maximum and minimum points of each
      // series are moved to chunk 0.
      foreach (var serEntry in updater.SeriesDictionary.Where(entry => entry.AuswertungDataSources != null && entry.AuswertungDataSources.Any()))
      {
        SetChunk0(serEntry.AuswertungDataSources.FirstOrDefault());
        SetChunk0(serEntry.AuswertungDataSources.LastOrDefault());
        var max = serEntry.AuswertungDataSources.Max(v => v.Value);
        SetChunk0(serEntry.AuswertungDataSources.FirstOrDefault(v => v.Value == max));
        var min = serEntry.AuswertungDataSources.Min(v => v.Value);
        SetChunk0(serEntry.AuswertungDataSources.FirstOrDefault(v => v.Value == min));
      }

      return chunkAnz;
    }
  }
}
