/*
 * Pins the axis label format strings and the Y-axis grid spacing that the chart option code
 * produces.
 */
using Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption;
using Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption.Helper;
using Rendazo.MeinGeld.Services.Base.Enums;
using Xunit;

namespace DevExpressUiOption.Tests
{
  public class AxisTests
  {
    [Fact]
    public void AxisLabelFormatCarriesTheUnitInEscapedXamlForm()
    {
      // The test expects Kilometer to ignore the unit text and yield km, while Currency, Custom
      // and Own use the text passed in; the braces are backslash-escaped and the whole pattern is
      // single-quoted.
      Assert.Equal("'\\{0\\} km'", MeasurementUnitHandler.GetAxisLabelStringFormat(MeasurementUnit.Kilometer, "ignored"));
      Assert.Equal("'\\{0\\} €'", MeasurementUnitHandler.GetAxisLabelStringFormat(MeasurementUnit.Currency, "€"));
      Assert.Equal("'\\{0\\} Stück'", MeasurementUnitHandler.GetAxisLabelStringFormat(MeasurementUnit.Custom, "Stück"));
      Assert.Equal("'\\{0\\} Std'", MeasurementUnitHandler.GetAxisLabelStringFormat(MeasurementUnit.Own, "Std"));
    }

    [Fact]
    public void GridSpacingFollowsTheLeadingDigitOfTheSpan()
    {
      // Compared to six decimal places; a negative span of -0.05 is still expected to give a
      // positive spacing, and 0.01 to give 0.
      Assert.Equal(750, OptionToUi.CalcGridSpacing(3400), 6);
      Assert.Equal(0.0125, OptionToUi.CalcGridSpacing(-0.05), 6);
      Assert.Equal(0, OptionToUi.CalcGridSpacing(0.01));
    }
  }
}
