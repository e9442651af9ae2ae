/*
 * Loads the points of a SeriesDictionary into the series of a DevExpress ChartControl, either all
 * at once or chunk by chunk on the chart's dispatcher. StartUpdate raises an update counter and
 * queues Run. The first Run asks the strategy object for chunk numbers and MaxChunks; each Run
 * then loads the current chunk, advances _chunkNumber and requeues itself until the counter passes
 * MaxChunks. SeriesDictionary and UseDispatcher must therefore be set before StartUpdate. When the
 * update ends or is stopped, Chart and SeriesDictionary are cleared, and the updater no longer
 * refers to the chart or the data.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Rendazo.MeinGeld.Services.Auswertung.Interfaces;
using DevExpress.Xpf.Charts;
using Rendazo.Utils.Classes;
using Rendazo.Utils.Interfaces;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
  public delegate void ChartSeriesDatasourceUpdaterRunningChanged(ChartSeriesDatasourceUpdater updater);

  public class ChartSeriesDatasourceUpdater
  {
    /// <summary>
    /// Captured once from the chart, so that queued passes are posted to the chart's UI thread.
    /// </summary>
    private readonly System.Windows.Threading.Dispatcher _myDispatcher;

    private int _chunkNumber;
    /// <summary>
    /// Raised by each StartUpdate. A queued pass carries the value that was current when it was
    /// queued and compares it in Run.
    /// </summary>
    private int _updateNumber;
    private readonly System.Windows.Media.Brush _defaultBrush;
    private SeriesDictionary _seriesDictionary;
    private string _displayName;
    private bool _running;

    /// <summary>
    /// chunksize is the number of points per chunk for the left-to-right and round-robin
    /// strategies; without a strategy argument, each series becomes its own chunk.
    /// </summary>
    public ChartSeriesDatasourceUpdater(ChartControl chart, int chunksize, int chunkHandlingMinimum, int msToSleepBetweenChunks, ChartSeriesBuildChunkStrategyBase strategy = null)
    {
      if (chart == null) throw new ArgumentNullException("chart");
      Chart = chart;
      Chunksize = chunksize;
      ChunkHandlingMinimum = chunkHandlingMinimum;
      MsToSleepBetweenChunks = msToSleepBetweenChunks;
      Running = false;
      UseDispatcher = false;
      // Remembered so that SignalState can restore the background once an update stops running.
      _defaultBrush = Chart.Background;
      _myDispatcher = Chart.Dispatcher;
      BuildChunkStrategyObject = strategy ?? new ChartSeriesBuildChunkStrategyPerSeries();
    }

    public ChartSeriesBuildChunkStrategyBase BuildChunkStrategyObject { get; private set; }

    public SeriesDictionary SeriesDictionary
    {
      get { return _seriesDictionary; }
      set
      {
        if (value == _seriesDictionary)
          return;
        // Replacing the data stops any update in progress, because queued passes see Running false
        // and end.
        Running = false;
        _seriesDictionary = value;
        CountSeriesPoints = CalculateSeriesPointsCount(_seriesDictionary);
      }
    }

    public string DisplayName
    {
      get { return _displayName; }
      set { _displayName = value; }
    }

    public int MaxChunks { get; private set; }

    public ChartControl Chart { get; private set; }

    public int MsToSleepBetweenChunks { get; private set; }

    public event ChartSeriesDatasourceUpdaterRunningChanged ChartSeriesDatasourceUpdaterRunningChanged;

    public bool Running
    {
      get { return _running; }
      private set
      {
        if (value == _running) return;
        _running = value;
        RaiseRunningChanged();
      }
    }

    /// <summary>
    /// A subscriber replaces the built-in signal: the chart background changes only when no handler
    /// is attached.
    /// </summary>
    private void RaiseRunningChanged()
    {
      if (ChartSeriesDatasourceUpdaterRunningChanged != null)
        ChartSeriesDatasourceUpdaterRunningChanged(this);
      else
        SignalState();
    }

    private void SignalState()
    {
      if (Chart != null)
        Chart.Background = Running && (MaxChunks > 1 || CountSeriesPoints > 2 * Chunksize) ? Brushes.LightGray : _defaultBrush;
    }

    public int CountSeriesPoints { get; private set; }

    public int Chunksize { get; private set; }

    public int ChunkHandlingMinimum { get; private set; }

    /// <summary>
    /// False by default. In that case the strategies return a single chunk and Run executes
    /// synchronously inside StartUpdate.
    /// </summary>
    public bool UseDispatcher { get; set; }

    public void StopUpdate()
    {
      Running = false;
      CleanupReferences();
    }

    public void StartUpdate()
    {
      _updateNumber++;
      Running = true;
      BeginInvoke(true);
    }

    private void Run(bool first, int updateNumber)
    {
      // A call already queued when StopUpdate ran, or when a later StartUpdate began a new update,
      // ends here.
      if (!Running || updateNumber != _updateNumber)
        return;
      if (first)
      {
        BuildChunkStrategy();
        // No chunks means there is nothing to load, so the update ends without touching the chart.
        if (MaxChunks == 0)
        {
          Running = false;
          CleanupReferences();
          return;
        }
      }
      RunChunk();
      // Chunks run from 0 through MaxChunks inclusive, because CheckNextChunk stops only once the
      // counter exceeds MaxChunks.
      CheckNextChunk();

      if (Running)
        BeginInvoke(false);
      else
      {
        CleanupReferences();
      }
    }

    private void CleanupReferences()
    {
      Chart = null;
      SeriesDictionary = null;
    }

    private void CheckNextChunk()
    {
      _chunkNumber++;
      if (_chunkNumber > MaxChunks)
      {
        Running = false;
      }
    }

    private void BuildChunkStrategy()
    {
      _chunkNumber = 0;
      MaxChunks = BuildChunkStrategyObject.BuildChunkStrategy(this);
    }

    private void RunChunk()
    {
      if (_seriesDictionary == null || Chart == null)
        return;
      // BeginInit and EndInit batch one pass's series changes; the finally block makes sure
      // EndInit runs even if a step throws.
      Chart.Diagram.Series.BeginInit();
      try
      {
        foreach (var seriesDictionaryEntry in _seriesDictionary)
        {
          var series = seriesDictionaryEntry.Series as Series;
          if (series == null)
            continue;
          CheckSeriesIsInChart(series);
          // In the single-chunk case every pass assigns the whole list, whatever the ChunkNumber
          // values are.
          if (MaxChunks == 1)
          {
            try
            {
              series.DataSource = seriesDictionaryEntry.AuswertungDataSources;
            }
            catch (Exception ex)
            {
              DefaultLogging.Log(ex);
            }
            continue;
          }
          try
          {
            var datasourceList =
              seriesDictionaryEntry.AuswertungDataSources.Where(v => v.ChunkNumber == _chunkNumber).OrderBy(v => v.Sortierung).ToList();
            if (datasourceList.Any())
            {
              var datasource = series.DataSource as RendazoSortedList<IAuswertungChartDataSource>;
              // A series' first loaded chunk creates the sorted list with
              // AuswertungChartDataSourceComparer and the Duplicates.AddDublicates option; later
              // chunks load into that same list.
              if (datasource == null)
              {
                datasource = new RendazoSortedList<IAuswertungChartDataSource>(Duplicates.AddDublicates, AuswertungChartDataSourceComparer.Instance);
                series.DataSource = datasource;
                datasource.Load(datasourceList, true, true, datasourceList.Count);
              }
              else
              {
                datasource.Load(datasourceList, false, false, datasourceList.Count);
              }
            }
          }
          catch (Exception ex)
          {
            // Errors are logged per series, so the remaining series still receive their chunk.
            DefaultLogging.Log(ex);
          }
        }
      }
      finally
      {
        Chart.Diagram.Series.EndInit();
      }
    }

    private void CheckSeriesIsInChart(Series series)
    {
      // The series is added only if no diagram series equals it, so repeated passes do not add it
      // twice.
      if (Chart.Diagram.Series.All(s => !Equals(s, series)))
        Chart.Diagram.Series.Add(series);
    }

    private void BeginInvoke(bool first)
    {
      // The update number is captured when the pass is queued, not when it runs, so a later
      // StartUpdate invalidates this pass.
      var updateNumber = _updateNumber;
      if (UseDispatcher)
        if (first || MsToSleepBetweenChunks <= 0)
          _myDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() => Run(first, updateNumber)));
        else
        {
          Task.Run(() => Thread.Sleep(MsToSleepBetweenChunks)).ContinueWith(x => _myDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() => Run(first, updateNumber))));
        }
      else
        Run(first, updateNumber);
    }

    private int CalculateSeriesPointsCount(SeriesDictionary seriesDictionary)
    {
      if ((seriesDictionary == null) || !seriesDictionary.Any())
        return 0;
      // Entries with a null list are skipped, and a null or empty dictionary counts as 0.
      return seriesDictionary.Where(entry => entry.AuswertungDataSources != null).Sum(entry => entry.AuswertungDataSources.Count);
    }

    /// <summary>
    /// Numbers each series' points 1, 2, 3 and so on in list order; the numbering restarts per
    /// series, so the same values occur in several series.
    /// </summary>
    internal void SetSortierung()
    {
      foreach (var entry in SeriesDictionary)
      {
        var i = 0;
        foreach (var dataSource in entry.AuswertungDataSources)
        {
          i++;
          dataSource.Sortierung = i;
        }
      }
    }
  }
}
