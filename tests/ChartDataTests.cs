/*
 * Tests the sorted chart-point list and the Y-axis range helper, using a minimal
 * IAuswertungChartDataSource that P builds from a Sortierung, an argument and a value.
 */
using System.Collections.Generic;
using System.Linq;
using Rendazo.MeinGeld.Services.Auswertung;
using Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption;
using Rendazo.MeinGeld.Services.Auswertung.Interfaces;
using Rendazo.Utils.Classes;
using Rendazo.Utils.Interfaces;
using Xunit;

namespace DevExpressUiOption.Tests
{
  public class ChartDataTests
  {
    // AuswertungChartDataSource holds a WPF Color, which does not load under Mono.
    private class Point : IAuswertungChartDataSource
    {
      public string Argument { get; set; }

      public int NumericArgument { get; set; }

      public decimal Value { get; set; }

      public bool ValueIsDecimal { get; set; }

      public bool ArgumentIsDate { get; set; }

      public int ChunkNumber { get; set; }

      public int Sortierung { get; set; }
    }

    internal static IAuswertungChartDataSource P(int sortierung, string argument, decimal value = 0)
    {
      return new Point { Sortierung = sortierung, Argument = argument, Value = value };
    }

    [Fact]
    public void SortedListKeepsLaterChunksInOrder()
    {
      // AddDublicates lets points with equal Sortierung coexist, since the comparer sees only
      // Sortierung.
      var list = new RendazoSortedList<IAuswertungChartDataSource>(Duplicates.AddDublicates, AuswertungChartDataSourceComparer.Instance);
      var actions = new List<string>();
      list.CollectionChanged += (sender, e) => actions.Add(e.Action.ToString());

      // This first load, with both flags true, is expected to raise one Reset rather than one
      // event per point.
      list.Load(new[] { P(3, "c"), P(1, "a") }, true, true, 2);
      Assert.Equal(new[] { "Reset" }, actions);

      // With both flags false the points are merged in: a2 ties with a on Sortierung 1 and is
      // expected after it, each merged point raises its own Add, and the point with Sortierung 0
      // is expected to stay out.
      list.Load(new[] { P(2, "b"), P(1, "a2"), P(0, "not loaded") }, false, false, 2);
      Assert.Equal(new[] { "a", "a2", "b", "c" }, list.Select(p => p.Argument));
      Assert.Equal(new[] { "Reset", "Add", "Add" }, actions);

      // This load is expected to leave only x, dropping the four earlier points.
      list.Load(new[] { P(5, "x") }, true, false, 1);
      Assert.Equal(new[] { "x" }, list.Select(p => p.Argument));
    }

    [Fact]
    public void AxisRangePadsTheSpanByFivePercent()
    {
      var seriesDictionary = new SeriesDictionary();
      var entry = new SeriesDictionaryEntry("Summe", "Summe");
      entry.AuswertungDataSources.AddRange(new[] { P(1, "a", 100m), P(2, "b", 300m) });
      seriesDictionary.Add(entry);

      // Values 100 and 300 span 200; 5% of that is 10, so the range is expected to run from 90 to
      // 310.
      var range = seriesDictionary.GetOptimizedRange();

      Assert.Equal(90m, range.MinValue);
      Assert.Equal(310m, range.MaxValue);
      Assert.Equal(200m, seriesDictionary.GetValueRange());
      // With the 100 point removed the expected value range becomes 300, so the range is read from
      // the current points on each call.
      entry.AuswertungDataSources.RemoveAt(0);
      Assert.Equal(300m, seriesDictionary.GetValueRange());
    }
  }
}
