/*
 * Checks how LastResult thins a run of balances: a result is expected to be added only when it
 * moves by at least the delta from the last remembered one.
 */
using System.Collections.Generic;
using Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption;
using Rendazo.MeinGeld.Services.GroupOptions;
using Xunit;

namespace DevExpressUiOption.Tests
{
  public class ReductionTests
  {
    /// <summary>
    /// Builds a group whose single calculated result holds the given value.
    /// </summary>
    private static GroupResult Saldo(decimal value)
    {
      return new GroupResult { Results = new List<CalculatedFieldResult> { new CalculatedFieldResult { ResultAsDecimal = value } } };
    }

    [Fact]
    public void BalanceThinningKeepsOnlyMovesOfDeltaOrMore()
    {
      var lastResult = new OptionToUi.LastResult(1);
      var first = Saldo(100m);
      Assert.True(lastResult.IsGroupResultToAdd(first, 10m));
      lastResult.Remember(first);

      var small = Saldo(95.01m);
      // 95.01 is 4.99 below 100, under the delta of 10, so it is expected to be skipped.
      Assert.False(lastResult.IsGroupResultToAdd(small, 10m));
      lastResult.Skip(small);
      Assert.Same(small, lastResult.LastSkippedGroupResult);

      var large = Saldo(90m);
      // 90 is measured against the remembered 100, not the skipped 95.01, so it moves exactly 10
      // and is expected to be added; remembering it clears the skipped slot.
      Assert.True(lastResult.IsGroupResultToAdd(large, 10m));
      lastResult.Remember(large);
      Assert.Null(lastResult.LastSkippedGroupResult);
      Assert.Same(large, lastResult.RememberedGroupResult);
    }
  }
}
