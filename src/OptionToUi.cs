/*
 * Turns a report's chart options and grouped results into a DevExpress chart. MakeDevExpressChart
 * builds the empty chart, diagram, legend and title from UiOption. GetChartWithSeries, or one of
 * its Fahrzeuge and Nebenkosten variants, then turns the group results into a SeriesDictionary and
 * creates one series per entry. Several steps share instance state: UiOption, the current report,
 * the colour dictionary, the key of the series being built, and the ViewingAnzahlOrTage and
 * IsFinanzPrognose flags, which are set again at the start of each public entry point. For long
 * date-based balance line charts, group results whose values barely change are thinned out first.
 * Static helpers set the Y grid spacing and add or remove triangle marker series on date points.
 */
namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption.Helper;
    using Base.Enums;
    using DatabaseAccess.UnitOfWorkInterfaces;
    using Rendazo.MeinGeld.Services.Auswertung;
    using Rendazo.MeinGeld.Services.Auswertung.Interfaces;
    using Rendazo.MeinGeld.Services.Auswertung.Interfaces.UiOptions;
    using Rendazo.MeinGeld.Services.Base;
    using Rendazo.MeinGeld.Services.GroupOptions;
    using Rendazo.MeinGeld.Services.Interfaces;
    using Rendazo.MeinGeld.Services.PocoEntities;
    using Rendazo.Utils.Classes;

    using DevExpress.Xpf.Charts;

    using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter;
    using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter.Base;
    using Rendazo.MeinGeld.Services.PocoEntities.Interface;

    using CrosshairOptions = DevExpress.Xpf.Charts.CrosshairOptions;
    using Legend = DevExpress.Xpf.Charts.Legend;
    using Range = DevExpress.Xpf.Charts.Range;
    using Title = DevExpress.Xpf.Charts.Title;

    /// <summary>
    /// Converter der die Optionen (UiOptions) in Ui-Objekte umwandelt/legt.
    /// </summary>
    public class OptionToUi
    {
        #region Constants

        /// <summary>
        /// Crosshair text for whole-number values. DevExpress replaces {S} with the series name and
        /// {V} with the point value. GetCrossHairLabelPattern may later put the series key in place
        /// of {S} and append a unit.
        /// </summary>
        private const string DefaultCrosshairPattern = "{S}: {V}";

        /// <summary>
        /// Same as the default pattern, but the value is shown with two decimals (n2). It is used
        /// when all of a series' data sources are decimal.
        /// </summary>
        private const string DecimalCrosshairPattern = "{S}: {V:n2}";

        #endregion

        #region Fields

        /// <summary>
        /// Report of the current call. Each public entry point overwrites it, and the private
        /// helpers read grouping, calculated fields and chart options from it.
        /// </summary>
        private IAuswertung<AuswertungNeu> _auswertung;

        /// <summary>
        /// Colour lookup used by AddDataSourceToList to give each data point a colour. It may be
        /// null, and then points get no colour.
        /// </summary>
        private ColorDictionary _colorDict;

        /// <summary>
        /// Key of the series being created in GetSeries. GetCrossHairLabelPattern reads it, so it
        /// has to be set before CreateSeries runs. For IsFinanzPrognose it is emptied, which leaves
        /// {S} in place and adds no unit.
        /// </summary>
        private string _currentKey;

        /// <summary>
        /// Point-count threshold. Above it, bar series switch to the borderless simple model, and
        /// custom X-axis labels are thinned out instead of one label per point.
        /// </summary>
        private const int LimitForSimpleModelAndCustomLabels = 500;

        /// <summary>
        /// Format for the Y-axis text pattern. The doubled braces come out as literal braces, so ""
        /// gives "{V:#,##0}" and ".00" gives "{V:#,##0.00}".
        /// </summary>
        private const string XyDiagramYAxisTextPatternFormat = "{{V:#,##0{0}}}";

        /// <summary>
        /// Grid step multipliers, indexed by the leading digit of the Y-axis span in
        /// CalcGridSpacing. For example, span 300 has leading digit 3, so the step is 0.75 × 100 =
        /// 75.
        /// </summary>
        private static readonly double[] Spacings = { 0.2, 0.25, 0.5, 0.75, 1, 1.25, 1.25, 1.50, 1.75, 2, 2 };

        /// <summary>
        /// Name prefix of marker series. RemoveMarkerSeries matches names by this prefix, so any
        /// other series whose name starts with it would also be removed.
        /// </summary>
        public const string DefaultMarkerSeriesName = "MarkerSeries";

        #endregion

        #region Properties

        /// <summary>
        /// Chart settings that drive every build step. They must be assigned before
        /// MakeDevExpressChart or any GetChartWithSeries method is called.
        /// </summary>
        public IChartOption UiOption { get; set; }

        /// <summary>
        /// Series data from the last GetChartWithSeries call. GetSeries, the Y-axis scaling and
        /// CalcRangeAndGridSpacing all read it.
        /// </summary>
        public SeriesDictionary SeriesDictionary { get; private set; }

        /// <summary>
        /// True when a visible calculated field named "Anzahl" or "Tage" exists. In that case the
        /// currency symbol is dropped from labels, tooltips and the Y-axis template.
        /// </summary>
        private bool ViewingAnzahlOrTage { get; set; }

        /// <summary>
        /// Set when the report model id equals one fixed Guid. It forces the fixed 0.01 thinning
        /// delta and empties _currentKey, so crosshair patterns get no series key and no unit.
        /// </summary>
        private bool IsFinanzPrognose { get; set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Builds an empty chart whose diagram type, crosshair, legend and title follow UiOption.
        /// Series are added later by GetChartWithSeries, which needs the Diagram set here. An
        /// unsupported diagram type is only logged, and the chart is returned without a diagram.
        /// </summary>
        public ChartControl MakeDevExpressChart(IAuswertung<AuswertungNeu> report)
        {
            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            _auswertung = report;
            // Both flags are recomputed from this report, because later helpers such as GetEinheit
            // and GetCrossHairLabelPattern read them and not the report.
            this.ViewingAnzahlOrTage = _auswertung.GroupOptions.CalculatedFieldOptions.Any(p => (p.Name == "Anzahl" || p.Name == "Tage") && p.Visible);
            this.IsFinanzPrognose = _auswertung.AuswertungParameter.ModelId == new Guid("F628935C-CB5C-4430-89F8-B31D72626908");

            // Group headers in the shared crosshair label are only useful when several series
            // share one argument: grouped, stacked or booking-type bars. The custom palette starts
            // empty, and bar colours come from the data points' Color member or from ColorEach.
            var chartControl = new ChartControl
            {
                CrosshairOptions = new CrosshairOptions
                {
                    ShowGroupHeaders = this.UiOption.IsGroupedDiagram || UiOption.IsStackedDiagram
                                       || UiOption.VisualizeBookingType,

                    CrosshairLabelMode = CrosshairLabelMode.ShowCommonForAllSeries,
                    ShowArgumentLine = false
                },
                
                BorderThickness = new Thickness(0),
                Palette = new CustomColorPalette()
            };
            


            if (this.UiOption != null)
            {
                switch (this.UiOption.DiagramType)
                {
                    case DiagrammTyp.BalkenDiagramm:
                    case DiagrammTyp.BalkenStackedDiagramm:
                    case DiagrammTyp.BalkenGruppiertDiagramm:
                        // All three bar kinds, and line charts below, share the same XY diagram.
                        // The bar layout itself is chosen per series in CreateSeries.
                        chartControl.Diagram = (this.CreateXyDiagram2D(this.UiOption, this.ViewingAnzahlOrTage, _auswertung.UiOptions.ChartOption.Nachkommastellen));
                        break;
                    case DiagrammTyp.TortenDiagramm:
                        // Pie charts use a simple diagram without axes. Tooltips are enabled only
                        // for the 2D pie, and CreatePieSeries2D fills their hint from ToolTipData.
                        chartControl.Diagram = (this.UiOption.Dimension3D ? this.CreateSimpleDiagram3D() : this.CreateSimpleDiagram2D());
                        chartControl.ToolTipEnabled = !this.UiOption.Dimension3D;
                        break;
                    case DiagrammTyp.LinienDiagramm:
                        chartControl.Diagram = (this.CreateXyDiagram2D(this.UiOption, this.ViewingAnzahlOrTage, _auswertung.UiOptions.ChartOption.Nachkommastellen));
                        break;
                    default:
                        DefaultLogging.LogExceptionMessage($"Diagrammtyp '{this.UiOption.DiagramType}' wurde noch nicht implementiert");
                        break;
                }

                // ReverseItems lists legend entries in the opposite order to the series, so the
                // first added series appears last.
                chartControl.Legend = new Legend { ReverseItems = true };
                if (!UiOption.LegendActive)
                {
                    chartControl.Legend.Visibility = Visibility.Collapsed;
                }
                else
                {
                    chartControl.Legend.Visibility = Visibility.Visible;
                }
                chartControl.Titles.Add(new Title { Dock = Dock.Top, HorizontalAlignment = HorizontalAlignment.Center, Content = _auswertung.GetTitle() });
            }

            return chartControl;
        }

        /// <summary>
        /// Gibt den angeklickten GroupResult zurück.
        /// </summary>
        /// <param name="sender">
        /// </param>
        /// <param name="e">
        /// </param>
        /// <returns>
        /// </returns>
        public IGroupResult SelectedKey(object sender, MouseButtonEventArgs e)
        {
            if (sender is ChartControl chartControl)
            {
                var seriesPoint = GetSeriesPointFromPosition(e, chartControl);
                return (seriesPoint?.Tag as AuswertungChartDataSource)?.GroupResult;
            }

            return null;
        }

        /// <summary>
        /// Converts the mouse position to chart coordinates and asks the chart which series point
        /// lies there. It returns null for a null chart or an empty spot.
        /// </summary>
        private static SeriesPoint GetSeriesPointFromPosition(MouseButtonEventArgs e, ChartControl chartControl)
        {
            if (chartControl != null)
            {
                // Get the mouse position relative to the chart.
                var chartPosition = e.GetPosition(chartControl);

                // Determine whether there is a series point under the mouse.
                var hitInfo = chartControl.CalcHitInfo(chartPosition);
                return hitInfo.SeriesPoint;
            }

            return null;
        }
        /// <summary>
        /// Drills down one level. When the clicked point's group result has subgroups, the chart's
        /// series are rebuilt from those subgroups. Whether or not a rebuild took place, it returns
        /// the group result behind the first point of the first series, so a click on empty space
        /// still yields the current first group.
        /// </summary>
        public IGroupResult ChangeChartSeries(ChartControl chartControl, MouseButtonEventArgs e, IAuswertung<AuswertungNeu> report, ColorDictionary colorDict)
        {
            if (report == null || chartControl == null)
            {
                return null;
            }

            _auswertung = report;
            _colorDict = colorDict;
            var seriesPoint = GetSeriesPointFromPosition(e, chartControl);

            if (seriesPoint != null)
            {
                var tag = seriesPoint.Tag as AuswertungChartDataSource;

                if (tag?.GroupResult?.SubGroups != null)
                {
                    this.GetChartWithSeries(chartControl, tag.GroupResult.SubGroups, _auswertung, _colorDict);
                }
            }

            // Every part of the chain is checked because an empty rebuild leaves no series or no
            // points, and indexing would then throw.
            if (chartControl.Diagram.Series != null && chartControl.Diagram.Series.Count > 0
                                                                       && chartControl.Diagram.Series[0].Points != null
                                                                       && chartControl.Diagram.Series[0].Points.Count > 0)
            {
                var result = chartControl.Diagram.Series[0].Points[0]?.Tag as AuswertungChartDataSource;
                return result?.GroupResult;
            }

            return null;
        }

        /// <summary>
        /// Collects the names of visible calculated fields, in their configured order.
        /// "DifferenzVergleich" is left out when HideDifference is set. Only fields named here
        /// become series in GetSeriesDictionary. It returns an empty list when grouping or
        /// calculated field options are missing.
        /// </summary>
        private List<string> MakeHeaderList()
        {
            var result = new List<string>();
            if (_auswertung?.GroupOptions?.GroupCollection != null && _auswertung.GroupOptions.CalculatedFieldOptions != null)
            {
                result.AddRange(
                    _auswertung.GroupOptions.CalculatedFieldOptions.Where(calcField
                                                                              => calcField.Visible
                                                                                 && (!UiOption.HideDifference
                                                                                     || calcField.Name
                                                                                     != "DifferenzVergleich")).Select(
                        calcField => calcField.Name));
            }

            return result;
        }

        /// <summary>
        /// Replaces all series of an existing chart with series built from the given group results.
        /// The steps run in order: clear, thin out for line charts, sort, build the
        /// SeriesDictionary, create the series, then scale the Y axis and set the grid. The work
        /// runs between BeginInit and EndInit. Any exception is logged and the chart is returned as
        /// it stands, so a failure can leave it half filled.
        /// </summary>
        public ChartControl GetChartWithSeries(ChartControl chartControl, IEnumerable<IGroupResult> groupResults, IAuswertung<AuswertungNeu> report, ColorDictionary colorDict)
        {
            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            _auswertung = report;
            _colorDict = colorDict;
            this.ViewingAnzahlOrTage = _auswertung.GroupOptions.CalculatedFieldOptions.Any(p => (p.Name == "Anzahl" || p.Name == "Tage") && p.Visible);
            this.IsFinanzPrognose = _auswertung.AuswertungParameter.ModelId == new Guid("F628935C-CB5C-4430-89F8-B31D72626908");
            // Without a diagram there is nothing to hold series, and the chart is returned
            // unchanged.
            if (chartControl?.Diagram != null)
            {
                try
                {
                    chartControl.BeginInit();
                    try
                    {
                        try
                        {
                            // Series are removed one at a time at index 0. A failure here is
                            // logged and the rebuild continues with whatever is left.
                            while (chartControl.Diagram.Series.Count > 0)
                            {
                                chartControl.Diagram.Series.RemoveAt(0);
                            }
                        }
                        catch (Exception ex)
                        {
                            DefaultLogging.Log(ex);
                        }

                        IEnumerable<IGroupResult> groupResultsLimited;

                        if (_auswertung.UiOptions.ChartOption.DiagramType == DiagrammTyp.LinienDiagramm)
                        {
                            // Only line charts are thinned, with delta factor 200.
                            // RemoveRedundantGroupResults returns the list unchanged unless it is
                            // a date-based balance report with at least 400 entries.
                            groupResultsLimited = this.RemoveRedundantGroupResults(groupResults.ToList(), 200);
                        }
                        else
                        {
                            groupResultsLimited = groupResults.ToList();
                        }

                        var sortedGroupResults = this.SortGroupResult(groupResultsLimited, this.UiOption);

                        this.SeriesDictionary = this.GetSeriesDictionary(chartControl, sortedGroupResults, this.MakeHeaderList());

                        // forDateTime needs a date option with a standard period on the first
                        // group and a special diagram type. The date flag alone is also passed on,
                        // and there it only stops the switch to numeric X arguments.
                        var containsDateTimeOption = sortedGroupResults.FirstOrDefault()?.Option?.IsDateTimeOptionWithStandardPeriod == true;
                        var forDateTime = containsDateTimeOption && this.UiOption.IsSpecialDiagramType;

                        chartControl.Diagram.Series.AddRange(this.GetSeries(this.UiOption, forDateTime, chartControl, sortedGroupResults.FirstOrDefault()?.Option?.IsDateTimeOptionWithStandardPeriod == true));

                        this.ScaleXyDiagramAxisYLabel(chartControl, _auswertung.UiOptions.ChartOption.Nachkommastellen);

                        if (chartControl.Diagram is XYDiagram2D xyDiagram2D)
                        {
                            // Date line charts get short-date argument labels. All other XY charts
                            // have the pattern cleared, so labels left over from an earlier build
                            // do not remain.
                            xyDiagram2D.AxisX.Label.TextPattern = forDateTime && this.UiOption.DiagramType == DiagrammTyp.LinienDiagramm ? "{A:d}" : "";
                            CalcRangeAndGridSpacing(xyDiagram2D, this.UiOption, this.SeriesDictionary);
                        }
                    }
                    finally
                    {
                        // EndInit sits in finally so the chart leaves init mode even when building
                        // the series throws.
                        chartControl.EndInit();
                    }
                }
                catch (Exception ex)
                {
                    DefaultLogging.Log(ex);
                }
            }

            return chartControl;
        }

        /// <summary>
        /// Berechnet und Setzt das Range und die Zwischenstufen des XY-Diagramms
        /// </summary>
        public static void CalcRangeAndGridSpacing(XYDiagram2D xyDiagram2D, IChartOption uiOption, SeriesDictionary seriesDictionary)
        {
            if (xyDiagram2D == null || uiOption == null || seriesDictionary == null)
            {
                return;
            }

            Range range;

            if (uiOption.AxisYLimitRangeToMinMax)
            {
                range = seriesDictionary.GetOptimizedRange();
                xyDiagram2D.AxisY.WholeRange = range;
            }
            else
            {
                seriesDictionary.GetValuesMinMax(out var min, out var max);

                // Forcing zero into the range keeps the zero line inside the span. For
                // all-positive values min becomes 0, and for all-negative values max becomes 0.
                if (min > 0)
                {
                    min = 0;
                }

                if (max < 0)
                {
                    max = 0;
                }

                range = new Range { MinValue = min, MaxValue = max };
            }

            AdjustGridSpacingForAxisY(xyDiagram2D, range);
        }

        /// <summary>
        /// Turns off automatic grid spacing and sets the step from CalcGridSpacing for the range
        /// span. The range values are turned into text and parsed back with the current culture.
        /// Any exception, including a parse failure, is swallowed, and the axis keeps its previous
        /// grid.
        /// </summary>
        private static void AdjustGridSpacingForAxisY(XYDiagram2D diagram, Range range)
        {
            try
            {
                var axisY = diagram?.AxisY;
                if (axisY == null)
                {
                    return;
                }

                var max = double.Parse((range.ActualMaxValue ?? range.MaxValue).ToString(), CultureInfo.CurrentCulture);
                var min = double.Parse((range.ActualMinValue ?? range.MinValue).ToString(), CultureInfo.CurrentCulture);
                var spacingGrid = CalcGridSpacing(Math.Abs(max - min));

                // CalcGridSpacing returns 0 for spans up to 0.01. This check leaves automatic
                // gridding in place in that case.
                if (Math.Abs(spacingGrid) > 0.009) // Dont process spacingGrid with default values or to small values
                {
                    if (axisY.NumericScaleOptions == null)
                    {
                        axisY.NumericScaleOptions = new ContinuousNumericScaleOptions();
                    }

                    axisY.NumericScaleOptions.AutoGrid = false;
                    axisY.NumericScaleOptions.GridSpacing = spacingGrid;
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Picks a grid step from the order of magnitude and leading digit of the span. For 4300,
        /// the exponent is 3 and the leading digit is 4, so the step is Spacings[4] × 1000 = 1000.
        /// For 0.05, the exponent is -2 and the leading digit is 5, so the step is 1.25 × 0.01 =
        /// 0.0125. Spans of 0.01 or less, by absolute value, return 0.
        /// </summary>
        public static double CalcGridSpacing(double value)
        {
            var abs = Math.Abs(value);
            if (abs <= 0.01)
            {
                return 0;
            }

            var exponent = (int)Math.Floor(Math.Log10(abs));
            var leadingDigit = (int)Math.Truncate(abs / Math.Pow(10, exponent));
            return Spacings[leadingDigit] * Math.Pow(10, exponent);
        }

        /// <summary>
        /// Holt das Chart anhand der Gruppierung
        /// </summary>
        /// <param name="chartControl">
        /// </param>
        /// <param name="data">
        /// </param>
        /// <param name="report">
        /// </param>
        /// <returns>
        /// </returns>
        public ChartControl GetChartWithSeriesForFahrzeuge(ChartControl chartControl, IEnumerable<IGroupResult> data, IAuswertung<AuswertungNeu> report)
        {
            if (chartControl?.Diagram != null)
            {
                if (report == null)
                {
                    throw new ArgumentNullException(nameof(report));
                }

                _auswertung = report;

                chartControl.BeginInit();
                // The cleared series are replaced by one series per dictionary entry. Bar charts
                // use the qualitative "MMM yyyy" argument, while line charts use the date argument
                // because forDateTime is true.
                chartControl.Diagram.Series.Clear();

                var bothSeries = this.UiOption.JahresGrundgebuehr;
                this.SeriesDictionary = GetSeriesDictionaryForFahrzeuge(data, bothSeries);

                this.ScaleXyDiagramAxisYLabel(chartControl, _auswertung.UiOptions.ChartOption.Nachkommastellen);

                var forDateTime = this.UiOption.DiagramType == DiagrammTyp.LinienDiagramm;
                chartControl.Diagram.Series.AddRange(this.GetSeries(this.UiOption, forDateTime, null, false));

                if (!forDateTime)
                {
                    foreach (var seriesBase in chartControl.Diagram.Series)
                    {
                        if (seriesBase is BarSideBySideSeries2D barSideBySideSeries2D)
                        {
                            // ColorEach is turned off so all bars of a series share one colour
                            // instead of one palette colour per bar.
                            barSideBySideSeries2D.ColorEach = false;
                        }
                    }
                }
                else
                {
                    foreach (var series in chartControl.Diagram.Series)
                    {
                        if (series is LineStepSeries2D lineStepSeries2D)
                        {
                            lineStepSeries2D.LabelsVisibility = false;
                        }

                        if (series is LineSeries2D lineSeries2D)
                        {
                            lineSeries2D.LabelsVisibility = false;
                            if (chartControl.Diagram is XYDiagram2D xyDiagram2D)
                            {
                                xyDiagram2D.AxisX.Label.TextPattern = "{A:dd.MM.yyyy}";

                                // With more than two decimal places, the Y axis is fixed to the
                                // optimised data range. The flag is written back into the report's
                                // chart options, so later CalcRangeAndGridSpacing calls also use
                                // the min/max range.
                                if (_auswertung.UiOptions.ChartOption.Nachkommastellen > 2)
                                {
                                    xyDiagram2D.AxisY.WholeRange = this.SeriesDictionary.GetOptimizedRange();
                                    _auswertung.UiOptions.ChartOption.AxisYLimitRangeToMinMax = true;
                                }
                            }
                        }
                    }
                }

                chartControl.EndInit();
            }

            return chartControl;
        }
        /// <summary>
        /// Ancillary-cost variant of GetChartWithSeries. It takes dated points from
        /// NebenkostenAuswertungItem entries of the first group result. With JahresGrundgebuehr
        /// set, the second amount is added as a second set of points. It shares the vehicle
        /// variant's bar colouring and date label settings, but never changes the Y range.
        /// </summary>
        public ChartControl GetChartWithSeriesForNebenKosten(ChartControl chartControl, IList<IGroupResult> data, IAuswertung<AuswertungNeu> report)
        {
            if (chartControl?.Diagram != null)
            {
                if (report == null)
                {
                    throw new ArgumentNullException(nameof(report));
                }

                _auswertung = report;

                chartControl.BeginInit();
                chartControl.Diagram.Series.Clear();

                // When true, both amounts are written into the same " Gesamt" entry. The second
                // pass marks its data sources with SecondSerie.
                var bothSeries = this.UiOption.JahresGrundgebuehr;
                this.SeriesDictionary = GetSeriesDictionaryForNebenkosten(data, bothSeries);

                var forDateTime = this.UiOption.DiagramType == DiagrammTyp.LinienDiagramm;
                chartControl.Diagram.Series.AddRange(this.GetSeries(this.UiOption, forDateTime, null, false));

                this.ScaleXyDiagramAxisYLabel(chartControl, _auswertung.UiOptions.ChartOption.Nachkommastellen);

                if (!forDateTime)
                {
                    foreach (var seriesBase in chartControl.Diagram.Series)
                    {
                        if (seriesBase is BarSideBySideSeries2D barSideBySideSeries2D)
                        {
                            barSideBySideSeries2D.ColorEach = false;
                        }
                    }
                }
                else
                {
                    foreach (var series in chartControl.Diagram.Series)
                    {
                        if (series is LineStepSeries2D lineStepSeries2D)
                        {
                            lineStepSeries2D.LabelsVisibility = false;
                        }

                        if (series is LineSeries2D lineSeries2D)
                        {
                            lineSeries2D.LabelsVisibility = false;
                            if (chartControl.Diagram is XYDiagram2D xyDiagram2D)
                            {
                                xyDiagram2D.AxisX.Label.TextPattern = "{A:dd.MM.yyyy}";
                            }
                        }
                    }
                }

                chartControl.EndInit();
            }

            return chartControl;
        }

        /// <summary>
        /// With zero configured decimal places and a value span under 10, the Y-axis pattern is
        /// switched to two decimals, so the few labels in such a small span can show different
        /// values. Other cases keep the pattern set in CreateXyDiagram2D.
        /// </summary>
        private void ScaleXyDiagramAxisYLabel(ChartControl chartControl, int axisYNachkommaStellen)
        {
            if (chartControl.Diagram is XYDiagram2D xyDiagram2D)
            {
                if (axisYNachkommaStellen == 0)
                {
                    if (Math.Abs(this.SeriesDictionary.GetValueRange()) < 10)
                    {
                        xyDiagram2D.AxisY.Label.TextPattern = GetXYDiagramYAxisTextPattern(2);
                    }
                }
            }
        }
        /// <summary>
        /// True only for a balance report whose date-grouped result is the opening-balance header
        /// row. ReduceGroupResults keeps such a row at all times.
        /// </summary>
        private bool IsAnfangssaldo(IGroupResult groupResult)
        {
            if (groupResult != null && this.UiOption.IsSaldenauswertung && groupResult.Option.IsDateTimeOption && groupResult.DisplayKey.ToString() == Filter_Group_Constants.HeaderAnfangssaldo)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Sorts group results by the calculated field named in SortMemberName, matched by name
        /// first and then by header. When that name is empty or unknown, it sorts by SortKey. The
        /// field index is taken from the first group, so every group is assumed to have the same
        /// result layout. If sorting throws, the unsorted list is returned.
        /// </summary>
        private IList<IGroupResult> SortGroupResult(IEnumerable<IGroupResult> groupResults, IChartOption chartOption)
        {
            var result = groupResults as IList<IGroupResult> ?? groupResults.ToList();

            if (!result.Any())
            {
                return result;
            }

            var retVal = result;

            try
            {
                // erstmal hier den Index noch ermitteln, wenn verschachtelt später die Group noch ermitteln und in Index immer ändern, dann muss hier kein
                // IsLoading mehr geprüft werden
                var results = result.First().Results.ToList();
                var i = results.FindIndex(r => r.Option.Name == chartOption.SortMemberName);
                if (i < 0)
                {
                    i = results.FindIndex(r => r.Option.Header == chartOption.SortMemberName);
                }

                if (string.IsNullOrEmpty(chartOption.SortMemberName) || i < 0)
                {
                    retVal = (chartOption.SortDirection == ListSortDirection.Ascending
                                  ? result.OrderBy(e => e.SortKey)
                                  : result.OrderByDescending(e => e.SortKey)).ToList();
                }
                else
                {
                    // Sorting by ResultAsDecimal at index i. For example, with "Betrag" at index
                    // 1, each group's Results[1] value decides its place, ascending or descending
                    // as configured.
                    retVal = (chartOption.SortDirection == ListSortDirection.Ascending
                                  ? result.OrderBy(e => e.Results[i].ResultAsDecimal)
                                  : result.OrderByDescending(e => e.Results[i].ResultAsDecimal)).ToList();
                }

                return retVal;
            }
            catch (Exception)
            {
                return retVal;
            }
        }

        /// <summary>
        /// True only when SubGroups is non-null and has at least one entry.
        /// </summary>
        private bool IsGroupWithSubGroups(IGroupResult groupResult)
        {
            if (groupResult.SubGroups != null)
            {
                if (groupResult.SubGroups.Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the ancillary-cost series data. The amount is always added, and the second amount
        /// as well when bothSeries is set. All points go into the single " Gesamt" entry.
        /// </summary>
        public SeriesDictionary GetSeriesDictionaryForNebenkosten(IList<IGroupResult> data, bool bothSeries)
        {
            var retValue = new SeriesDictionary();
            if (bothSeries)
            {
                retValue = this.BuildSeriesForNebenkosten(data, " Gesamt", retValue, false);
                retValue = this.BuildSeriesForNebenkosten(data, " Gesamt", retValue, true);
            }
            else
            {
                retValue = this.BuildSeriesForNebenkosten(data, " Gesamt", retValue, false);
            }

            return retValue;
        }

        /// <summary>
        /// Builds the vehicle series data: one " Gesamt" entry with the amounts of the first group
        /// result. The bothSeries argument does not change the result.
        /// </summary>
        public SeriesDictionary GetSeriesDictionaryForFahrzeuge(IEnumerable<IGroupResult> data, bool bothSeries)
        {
            var retValue = new SeriesDictionary();
            retValue = this.BuildSeriesForFahrzeuge(data, " Gesamt", retValue, false);
            return retValue;
        }

        /// <summary>
        /// Adds one data source per NebenkostenAuswertungItem of the first group only, because the
        /// break ends the outer loop after one pass. The entry named serieName is created on first
        /// use and reused by later calls with the same name.
        /// </summary>
        private SeriesDictionary BuildSeriesForNebenkosten(IEnumerable<IGroupResult> data, string serieName, SeriesDictionary seriesDictionary, bool secondSerie)
        {
            foreach (var groupResult in data)
            {
                foreach (var item in groupResult.Items)
                {
                    if (item is NebenkostenAuswertungItem nebenkostenAuswertungItem)
                    {
                        DateTime key = nebenkostenAuswertungItem.AuswertungData.AbrechungsTag;
                        decimal value;

                        if (secondSerie)
                        {
                            value = nebenkostenAuswertungItem.AuswertungData.ZweiterBetrag;
                        }
                        else
                        {
                            value = nebenkostenAuswertungItem.AuswertungData.Betrag;
                        }

                        var seriesEntry = seriesDictionary.FirstOrDefault(e => e.KeyName == serieName);

                        if (seriesEntry == null)
                        {
                            seriesEntry = new SeriesDictionaryEntry(serieName, serieName);
                            seriesDictionary.Add(seriesEntry);
                        }

                        this.AddDataSourceToListForNebenkosten(key, value, seriesEntry.AuswertungDataSources, value.ToString("N2", CultureInfo.CurrentCulture), serieName, secondSerie);
                    }
                }

                break;
            }

            return seriesDictionary;
        }

        /// <summary>
        /// Adds one dated data source per FahrzeugeAuswertungItem of the first group result, into
        /// the entry named serieName. An empty input leaves the dictionary unchanged.
        /// </summary>
        private SeriesDictionary BuildSeriesForFahrzeuge(IEnumerable<IGroupResult> data, string serieName, SeriesDictionary seriesDictionary, bool secondSerie)
        {
            var localData = data.FirstOrDefault();
            if (localData != null)
            {
                foreach (var item in localData.Items)
                {
                    if (item is FahrzeugeAuswertungItem fahrzeugeAuswertungItem)
                    {
                        DateTime key = fahrzeugeAuswertungItem.AuswertungData.AbrechungsTag;
                        decimal value = fahrzeugeAuswertungItem.AuswertungData.Betrag;

                        var seriesEntry = seriesDictionary.FirstOrDefault(e => e.KeyName == serieName);

                        if (seriesEntry == null)
                        {
                            seriesEntry = new SeriesDictionaryEntry(serieName, serieName);
                            seriesDictionary.Add(seriesEntry);
                        }

                        this.AddDataSourceToListForNebenkosten(key, value, seriesEntry.AuswertungDataSources, value.ToString("N2", CultureInfo.CurrentCulture), serieName, secondSerie);
                    }
                }
            }

            return seriesDictionary;
        }
        /// <summary>
        /// Turns sorted group results into series entries, one per visible calculated field, or per
        /// subgroup key for special and booking-type diagrams. Each added point gets the next value
        /// of a running counter shared across all entries. For two fields and three groups, the
        /// points get numeric arguments 1 to 6, and the final count is stored as
        /// MaxNumericArgumentValue.
        /// </summary>
        private SeriesDictionary GetSeriesDictionary(ChartControl chart, IEnumerable<IGroupResult> groupResults, List<string> header)
        {
            if (groupResults == null)
            {
                throw new ArgumentNullException(nameof(groupResults));
            }

            int numericArgument = 0;

            var retValue = new SeriesDictionary();

            foreach (var groupResult in groupResults)
            {
                // Rows added for bookings before the start date carry the opening-balance header
                // instead of a date, so they cannot be placed on a date axis and are skipped.
                if (this.UiOption.CreateGroupResultsForBookingsBeforeStartDate && groupResult.Option.IsDateTimeOption && groupResult.DisplayKey != null
                    && groupResult.DisplayKey.ToString() == Filter_Group_Constants.HeaderAnfangssaldo)
                {
                    // Der DisplayKey "Anfangssaldo" entspricht nicht dem Startdatum, deshalb ist diese GroupResult nicht im Diagramm darstellbar
                    // GroupResult muss überprungen werden. Beim Datagrid übernimmt Ui.InCongruencyCorrector.AddDates(IList<IGroupResult> groupResults, DateTime? startDate, DateTime? endDate)
                    continue;
                }

                // Special handling applies to groups that have subgroups in a special diagram type
                // without booking-type display. Their totals go into a " Gesamt" series, and each
                // subgroup gets its own series.
                var specialSubGroupHandling = !this.UiOption.VisualizeBookingType && this.UiOption.IsSpecialDiagramType && this.IsGroupWithSubGroups(groupResult);

                var calculateValue = !this.UiOption.IsSpecialDiagramType || this.UiOption.ShowCumulatedInDiagram;
                if (!this.UiOption.VisualizeBookingType && !specialSubGroupHandling)
                {
                    /*
                     * Wenn der ShowCumulatedInDiagram nicht gecheckt ist, dann wird keine Spalte angezeigt... Ausnahmen: Bankbuchungen und Neue Special Subgroups
                     * Z.B. Umsatzsteuer nach Steuertabelle
                     */
                    calculateValue = true;
                }

                var key = string.Empty;
                if (groupResult.DisplayKey != null)
                {
                    key = groupResult.DisplayKey.ToString();
                }

                if (calculateValue)
                {
                    foreach (var calcField in groupResult.Results)
                    {
                        if (header == null)
                        {
                            throw new ArgumentNullException(nameof(header));
                        }

                        foreach (var headerItem in header)
                        {
                            if (calcField.Option.Name == headerItem)
                            {
                                // Each calculated field becomes its own series named after the
                                // field. Under special handling all fields fall into " Gesamt".
                                // The break stops once the field is matched, so a field listed
                                // twice in the header adds only one point.
                                var seriesKey = specialSubGroupHandling ? " Gesamt" : headerItem;
                                var value = calcField.ResultAsDecimal;
                                var seriesEntry = retValue.FirstOrDefault(e => e.KeyName == seriesKey);

                                if (seriesEntry == null)
                                {
                                    seriesEntry = new SeriesDictionaryEntry(seriesKey, seriesKey);
                                    retValue.Add(seriesEntry);
                                }

                                this.AddDataSourceToList(chart, key, value, ++numericArgument, seriesEntry.AuswertungDataSources, groupResult, calcField.ResultDisplay, seriesKey);

                                break;
                            }
                        }
                    }
                }

                // The subgroup and booking-type series are added after the group's own totals. The
                // returned counter keeps the numeric arguments unique across all entries.
                if (specialSubGroupHandling)
                {
                    numericArgument = this.MakeSpecialSubGroupHandling(chart, groupResult, retValue, key, numericArgument);
                }
                else
                {
                    if (this.UiOption.VisualizeBookingType)
                    {
                        numericArgument = this.DoVisualizeBookingType(chart, groupResult, retValue, key, numericArgument);
                    }
                }
            }

            retValue.MaxNumericArgumentValue = numericArgument;

            return retValue;
        }

        /// <summary>
        /// Adds the group's subgroups as series points under the parent's argument key.
        /// </summary>
        private int MakeSpecialSubGroupHandling(ChartControl chart, IGroupResult groupResult, SeriesDictionary seriesDictionary, string key, int numericArgument)
        {
            return this.InternalSubGroupHandling(chart, groupResult, seriesDictionary, key, numericArgument, groupResult.SubGroups);
        }

        /// <summary>
        /// Adds one point per distinct subgroup to the series named after its display key, using
        /// the first calculated value (Results[0]). Duplicates with the same Key collapse onto the
        /// first match. A null Key is overwritten with "n/a" on the subgroup itself, so the
        /// equality check in the lookup works.
        /// </summary>
        private int InternalSubGroupHandling(ChartControl chart, IGroupResult groupResult, SeriesDictionary seriesDictionary, string key, int numericArgument, IList<IGroupResult> groupResults)
        {
            foreach (var result in groupResults.Distinct())
            {
                // wenn der key null ist, dann muss beim linq extra auf null geprüft werden
                // geht aber nicht mit ??=, dieses funktioniert nur beim Assignment, nicht beim Vergleich im linq
                if (result.Key == null)
                {
                    result.Key = "n/a";
                }

                // Der Key kann jedoch auch "N/A" sein, dann geht ==
                var detailed = groupResults.FirstOrDefault(
                    sg => sg.Key == result.Key);
                if (detailed != null)
                {
                    var seriesKey = result.DisplayKey.ToString();
                    var seriesEntry = seriesDictionary.FirstOrDefault(e => e.KeyName == seriesKey);

                    if (seriesEntry == null)
                    {
                        seriesEntry = new SeriesDictionaryEntry(seriesKey, result.Key);
                        seriesDictionary.Add(seriesEntry);
                    }

                    this.AddDataSourceToList(chart, key, detailed.Results[0].ResultAsDecimal, ++numericArgument, seriesEntry.AuswertungDataSources, groupResult, detailed.Results[0].ResultDisplay, seriesKey);
                }
            }

            return numericArgument;
        }

        /// <summary>
        /// Groups the items of a group result by booking type once, using the report's visible
        /// calculated fields, and stores the result as SpecialSubGroups so later calls reuse it.
        /// Each booking type then becomes its own series. Groups without items add no points and
        /// return the counter unchanged.
        /// </summary>
        private int DoVisualizeBookingType(ChartControl chart, IGroupResult groupResult, SeriesDictionary seriesDictionary, string key, int numericArgument)
        {
            if (groupResult.SpecialSubGroups == null)
            {
                var auswertungItems = groupResult.Items?.Cast<IAuswertungItem<IAuswertungBuchung>>().ToList();
                if (auswertungItems != null)
                {
                    var groupOptions = new GroupOptions();

                    foreach (var cField in this._auswertung.GroupOptions.CalculatedFieldOptions.Where(o => o.Visible))
                    {
                        groupOptions.AddCalculatedFieldOption(cField);
                    }

                    var specialGroupOption = new GroupOptionBuchungsTyp { PropertyName = Filter_Group_Constants.GruppeBuchungstyp };
                    groupOptions.Add(specialGroupOption);
                    groupResult.SetSpecialSubGroups(groupOptions.Group<IAuswertungBuchung>(auswertungItems, true));
                }
            }

            return groupResult.SpecialSubGroups == null ? numericArgument : this.InternalSubGroupHandling(chart, groupResult, seriesDictionary, key, numericArgument, groupResult.SpecialSubGroups);
        }

        /// <summary>
        /// Decides whether the crosshair pattern gets a unit suffix. Empty keys and the listed sum,
        /// comparison, count and day field names, compared case-insensitively, get none. Any other
        /// key, such as a subgroup name, does.
        /// </summary>
        private bool MustAddUnit(string item)
        {
            if (string.IsNullOrEmpty(item))
            {
                return false;
            }

            if (string.Compare(item, Filter_Group_Constants.SummeBetragHauswaehrung, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            if (string.Compare(item, Filter_Group_Constants.SummeSoll, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            if (string.Compare(item, Filter_Group_Constants.SummeHaben, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            if (string.Compare(item, Filter_Group_Constants.SummeMwStHauswaehrung, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            if (string.Compare(item, Filter_Group_Constants.SummeNettoHauswaehrung, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            if (string.Compare(item, Filter_Group_Constants.SummeBetragVergleich, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            if (string.Compare(item, Filter_Group_Constants.DifferenzVergleich, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            if (string.Compare(item, Filter_Group_Constants.Anzahl, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            if (string.Compare(item, Filter_Group_Constants.Tage, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates one series per SeriesDictionary entry and links each entry to its series. An
        /// empty dictionary yields a single series named "Default". Numeric X arguments are used
        /// only with a chart, no date grouping, no stacked or booking-type display, the global
        /// switch on, and at least 100 points in total. Custom axis labels then replace the numeric
        /// values.
        /// </summary>
        internal IEnumerable<Series> GetSeries(IChartOption chartOption, SeriesDictionary seriesDictionary, bool forDateTime, ChartControl chart, bool isDateTimeGroup)
        {
            var useNumericArgument = (chart != null && !isDateTimeGroup && !this.UiOption.IsStackedDiagram && !this.UiOption.VisualizeBookingType && MeinGeldKonstanten.UseNumericArgumentOnAxisX && seriesDictionary?.MaxNumericArgumentValue >= 100);

            var retValue = new List<Series>();
            if (seriesDictionary == null || !seriesDictionary.Any())
            {
                var seriesTmp = this.CreateSeries(chartOption.DiagramType, forDateTime, chartOption.Dimension3D, true, chartOption.LineStepSeries, 0, useNumericArgument);

                if (seriesTmp != null)
                {
                    seriesTmp.DisplayName = "Default";
                }

                retValue.Add(seriesTmp);
            }
            else
            {
                var count = 0;
                // The middle entry by one-based position supplies the custom axis labels. With 3
                // entries that is the second, with 4 it is the second, with 1 it is the first.
                var propTotalNumericArgument = (seriesDictionary.Count + 1) / 2;
                var firstSerie = true;
                foreach (var seriesDictionaryEntry in seriesDictionary)
                {
                    count++;
                    // _currentKey has to be set before CreateSeries, because the crosshair pattern
                    // built there puts it in place of {S}.
                    this._currentKey = seriesDictionaryEntry.KeyName;
                    if (this.IsFinanzPrognose)
                    {
                        this._currentKey = "";
                    }

                    var valueIsDecimal = seriesDictionaryEntry.AuswertungDataSources.All(v => v.ValueIsDecimal);
                    Series series;

                    // For a balance report with cumulated values, the first series is drawn as a
                    // semi-transparent stepped area and the rest use the configured type.
                    if (firstSerie && this.UiOption.IsSaldenauswertung && this.UiOption.ShowCumulatedInDiagram)
                    {
                        series = this.CreateSeries(DiagrammTyp.FlaecheBewegendesMitteDiagramm, forDateTime, chartOption.Dimension3D, valueIsDecimal, chartOption.LineStepSeries, seriesDictionaryEntry.AuswertungDataSources.Count, useNumericArgument);
                    }
                    else
                    {
                        series = this.CreateSeries(chartOption.DiagramType, forDateTime, chartOption.Dimension3D, valueIsDecimal, chartOption.LineStepSeries, seriesDictionaryEntry.AuswertungDataSources.Count, useNumericArgument);
                    }

                    if (series != null)
                    {
                        // Pie slices use the absolute-value member, because a pie cannot show
                        // negative sizes. They also get tooltips with the hint from ToolTipData.
                        if (series is PieSeries2D)
                        {
                            series.ValueDataMember = chartOption.YPropertyAbsolute;
                            series.ToolTipEnabled = true;
                            series.ToolTipHintDataMember = chartOption.ToolTipData;
                        }
                        else
                        {
                            series.ValueDataMember = chartOption.YProperty;
                        }

                        if (this.UiOption.IsSpecialDiagramType)
                        {
                            // Dated arguments use the date property only when every point of the
                            // entry has a date. Otherwise one undated point switches the whole
                            // series to the text or numeric argument.
                            if (seriesDictionaryEntry.AuswertungDataSources.All(v => v.ArgumentIsDate))
                            {
                                series.ArgumentDataMember = chartOption.XPropertyDate;
                            }
                            else
                            {
                                series.ArgumentDataMember = useNumericArgument ? "NumericArgument" : chartOption.XProperty;
                            }
                        }
                        else
                        {
                            series.ArgumentDataMember = useNumericArgument ? "NumericArgument" : chartOption.XProperty;
                        }

                        series.DisplayName = seriesDictionaryEntry.KeyName;
                        seriesDictionaryEntry.Series = series;
                        retValue.Add(series);

                        if (useNumericArgument)
                        {
                            // Labels come from the entry whose one-based position equals (Count +
                            // 1) / 2; with 3 entries that is the second, with a single entry the
                            // first.
                            if (count == propTotalNumericArgument)
                            {
                                CreateCustomAxisLabels(chart, seriesDictionaryEntry);
                            }
                        }

                        firstSerie = false;
                    }
                }

                if (useNumericArgument)
                {
                    if (seriesDictionary.MaxNumericArgumentValue >= 100)
                    {
                        // Extra Bereich für die Labels machen.
                        if (chart.Diagram is XYDiagram2D xyDiagram2D)
                        {
                            // The X range is trimmed to 5%–97% of the highest numeric argument.
                            // For 400 points it runs from 20 to 388.
                            xyDiagram2D.AxisX.WholeRange = new Range { MinValue = seriesDictionary.MaxNumericArgumentValue * 0.05, MaxValue = seriesDictionary.MaxNumericArgumentValue * 0.97 };
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Replaces the X-axis custom labels with the text arguments of one entry's points, placed
        /// at their numeric arguments. From 500 points on, only the first, the last and every
        /// factor-th point get a label, where factor = count / 500 in integer division. For 1200
        /// points the factor is 2, which gives about 600 labels.
        /// </summary>
        private static void CreateCustomAxisLabels(ChartControl chart, SeriesDictionaryEntry entry)
        {
            var axisLabels = (chart.Diagram as XYDiagram2D)?.AxisX?.CustomLabels;

            if (axisLabels != null)
            {
                axisLabels.Clear();

                int totalCount = entry.AuswertungDataSources.Count;

                if (totalCount < OptionToUi.LimitForSimpleModelAndCustomLabels)
                {
                    axisLabels.AddRange(
                        entry.AuswertungDataSources.Select
                        (
                            e => new CustomAxisLabel(e.NumericArgument, e.Argument))
                    );
                }
                else
                {
                    var axisLabelFactor = entry.AuswertungDataSources.Count / OptionToUi.LimitForSimpleModelAndCustomLabels;

                    var labels = new List<CustomAxisLabel>();
                    for (var i = 1; i <= totalCount; i++)
                    {
                        if (i == 1 || i == totalCount || axisLabelFactor == 0 || i % axisLabelFactor == 0)
                        {
                            var dataSource = entry.AuswertungDataSources[i - 1];
                            labels.Add(new CustomAxisLabel(dataSource.NumericArgument, dataSource.Argument));
                        }
                    }

                    axisLabels.AddRange(labels);
                }
            }
        }

        /// <summary>
        /// Uses the SeriesDictionary built by the last GetChartWithSeries variant.
        /// </summary>
        internal IEnumerable<Series> GetSeries(IChartOption chartOption, bool forDateTime, ChartControl chart, bool isDateTimeGroup)
        {
            return this.GetSeries(chartOption, this.SeriesDictionary, forDateTime, chart, isDateTimeGroup);
        }

        /// <summary>
        /// Outside entry point for a single series. Line charts get steps enabled, and the count is
        /// 0, so bars keep the detailed model.
        /// </summary>
        internal Series CreateSeries(DiagrammTyp diagramTyp, bool forDateTime, bool dimension3D, bool valueIsdecimal, bool useNumericArgument)
        {
            return this.CreateSeries(diagramTyp, forDateTime, dimension3D, valueIsdecimal, diagramTyp == DiagrammTyp.LinienDiagramm, 0, useNumericArgument);
        }

        /// <summary>
        /// Picks the series class for the diagram type. Plain bars become stacked when booking
        /// types are shown, so each type stacks within one bar. Dimension3D only changes the bar
        /// model or pie kind, and lines stay 2D. Types without a case return null.
        /// </summary>
        private Series CreateSeries(DiagrammTyp diagramTyp, bool forDateTime, bool dimension3D, bool valueIsdecimal, bool steps, int count, bool useNumericArgument)
        {
            Series series = null;
            switch (diagramTyp)
            {
                case DiagrammTyp.BalkenDiagramm:
                    {
                        if (this.UiOption.VisualizeBookingType)
                        {
                            series = this.CreateBarStackedSeries2D(forDateTime, valueIsdecimal, count, useNumericArgument);
                        }
                        else
                        {
                            series = dimension3D ? this.CreateBarSideBySideSeries3D(forDateTime, valueIsdecimal, count, useNumericArgument) : this.CreateBarSideBySideSeries2D(forDateTime, valueIsdecimal, count, useNumericArgument);
                        }

                        break;
                    }

                case DiagrammTyp.BalkenGruppiertDiagramm:
                    {
                        series = dimension3D ? this.CreateBarSideBySideSeries3D(forDateTime, valueIsdecimal, count, useNumericArgument) : this.CreateBarSideBySideSeries2D(forDateTime, valueIsdecimal, count, useNumericArgument);
                        break;
                    }

                case DiagrammTyp.BalkenStackedDiagramm:
                    {
                        series = dimension3D ? this.CreateBarStackedSeries3D(forDateTime, valueIsdecimal, count, useNumericArgument) : this.CreateBarStackedSeries2D(forDateTime, valueIsdecimal, count, useNumericArgument);
                        break;
                    }

                case DiagrammTyp.TortenDiagramm:
                    series = dimension3D ? this.CreatePieSeries3D(forDateTime) : this.CreatePieSeries2D(forDateTime);
                    break;
                case DiagrammTyp.LinienDiagramm:

                    series = dimension3D ? this.CreateLineSeries3D(forDateTime, valueIsdecimal, steps, useNumericArgument) : this.CreateLineSeries2D(forDateTime, valueIsdecimal, steps, useNumericArgument);
                    break;
                case DiagrammTyp.FlaecheBewegendesMitteDiagramm:

                    series = this.CreateAreaSeries2D(forDateTime, valueIsdecimal, useNumericArgument);
                    break;
            }

            return series;
        }

        /// <summary>
        /// Builds one dated data source. The label reads like "MMM yyyy" in the current culture,
        /// and the tooltip is made of the raw date text, the formatted amount and the unit. No
        /// group result or numeric argument is set, so clicks on such points give no group result.
        /// </summary>
        internal void AddDataSourceToListForNebenkosten(DateTime key, decimal value, List<IAuswertungChartDataSource> auswertungDataSourcesList, string valueDisplayString, string seriesKey, bool secondSerie)
        {
            var einheit = this.GetEinheit();
            var displayString = key + " " + valueDisplayString + " " + einheit;
            var dataSource = new AuswertungChartDataSource
            {
                Argument = key.ToString("MMM yyyy", CultureInfo.CurrentCulture),
                ArgumentDateValue = key,
                Value = value,
                AbsoluteValue = Math.Abs(value),
                ToolTipString = displayString,
                SecondSerie = secondSerie,
                ValueIsDecimal = true,
                Unit = einheit,
                ArgumentIsDate = true
            };
            auswertungDataSourcesList.Add(dataSource);
        }

        /// <summary>
        /// Builds one data source for a group result and appends it to the entry's list.
        /// ValueIsDecimal starts as true and is replaced by the field type of the result whose
        /// option name equals seriesKey, with the last match winning. Date-grouped results with a
        /// DateTime key also get the day as a date argument. The colour is looked up last, from the
        /// series key and the group result.
        /// </summary>
        internal void AddDataSourceToList(ChartControl chart, string key, decimal value, int numericArgument, List<IAuswertungChartDataSource> auswertungDataSourcesList, IGroupResult groupResult, string valueDisplayString, string seriesKey)
        {
            var einheit = this.GetEinheit();

            var displayString = string.IsNullOrEmpty(einheit) ? $"{key} {valueDisplayString}" : $"{key} {valueDisplayString} {einheit}";
            var dataSource = new AuswertungChartDataSource
            {
                Argument = key,
                Value = value,
                NumericArgument = numericArgument,
                GroupResult = groupResult,
                AbsoluteValue = Math.Abs(value),
                ToolTipString = displayString,
                Unit = einheit
            };

            if (groupResult.Option != null
                && groupResult.Option.IsDateTimeOptionWithStandardPeriod)
            {
                if (groupResult.Key is DateTime date)
                {
                    dataSource.ArgumentIsDate = true;
                    dataSource.ArgumentDateValue = date.Date;
                }
            }

            dataSource.ValueIsDecimal = true;

            if (groupResult.Results != null && groupResult.Results.Count > 0 && !string.IsNullOrEmpty(seriesKey))
            {
                for (var i = 0; i < groupResult.Results.Count; i++)
                {
                    if (groupResult.Results[i].Option.Name == seriesKey)
                    {
                        dataSource.ValueIsDecimal = groupResult.Results[i].Option.FieldType == CalculatedFieldType.Decimal;
                    }
                }
            }

            auswertungDataSourcesList.Add(dataSource);
            dataSource.Color = this._colorDict?.LookupColor(chart, seriesKey, dataSource.GroupResult);
        }

        internal void SetDefaultSeriesOptions(Series series)
        {
            // "{VP:C2}" shows the point's value as a currency-formatted value with two decimals.
            series.Label = new SeriesLabel { ResolveOverlappingMode = ResolveOverlappingMode.Default, TextPattern = "{VP:C2}" };
            series.LabelsVisibility = true;
        }

        /// <summary>
        /// A full pie with no hole, drawn clockwise. The legend shows argument, value and unit, and
        /// the tooltip adds the percentage.
        /// </summary>
        internal PieSeries2D CreatePieSeries2D(bool forDateTime)
        {
            var series = new PieSeries2D
            {
                LabelsResolveOverlappingMinIndent = 2,
                HoleRadiusPercent = 0,
                SweepDirection = PieSweepDirection.Clockwise,
                Label = new SeriesLabel { ResolveOverlappingMode = ResolveOverlappingMode.Default },
                ValueScaleType = ScaleType.Numerical,
                LegendTextPattern = "{A}: {V} " + this.GetEinheit(),
                ToolTipPointPattern = " ({VP:P2})"
            };
            this.SetDefaultSeriesOptions(series);
            return series;
        }

        /// <summary>
        /// A ring-shaped 3D pie with a 50% hole. Unlike the 2D pie, the legend shows no unit.
        /// </summary>
        internal Series CreatePieSeries3D(bool forDateTime)
        {
            var series = new PieSeries3D
            {
                LabelsResolveOverlappingMinIndent = 2,
                HoleRadiusPercent = 50,
                Model = new RectanglePie3DModel(),
                Label = new SeriesLabel { ResolveOverlappingMode = ResolveOverlappingMode.Default },
                LegendTextPattern = "{A}: {V}",
                ToolTipPointPattern = " ({VP:P2})"
            };
            this.SetDefaultSeriesOptions(series);
            return series;
        }

        internal BarSideBySideSeries2D CreateBarSideBySideSeries2D(bool forDateTime, bool valueIsdecimal, bool useNumericArgument)
        {
            return this.CreateBarSideBySideSeries2D(forDateTime, valueIsdecimal, 0, useNumericArgument);
        }

        /// <summary>
        /// Argument scale is DateTime for date charts, numeric for numbered points, and qualitative
        /// otherwise. Single bar charts colour each bar from the palette. Grouped and stacked bars
        /// take their colour from each data source's Color member. Above 500 points a borderless
        /// simple model is used.
        /// </summary>
        private BarSideBySideSeries2D CreateBarSideBySideSeries2D(bool forDateTime, bool valueIsdecimal, int count, bool useNumericArgument)
        {
            var series = new BarSideBySideSeries2D
            {
                ArgumentScaleType = forDateTime ? ScaleType.DateTime : useNumericArgument ? ScaleType.Numerical : ScaleType.Qualitative,
                ColorEach = !this.UiOption.IsStackedDiagram && !this.UiOption.IsGroupedDiagram,
                CrosshairLabelPattern = this.GetCrossHairLabelPattern(valueIsdecimal)
            };
            if (this.UiOption.IsStackedDiagram || this.UiOption.IsGroupedDiagram)
            {
                series.ColorDataMember = "Color";
            }

            if (count > LimitForSimpleModelAndCustomLabels)
            {
                series.Model = new BorderlessSimpleBar2DModel();
            }
            else
            {
                series.Model = new RendazoBar2DModel();
            }

            this.SetDefaultSeriesOptions(series);
            BarSideBySideSeries2D.SetLabelPosition(series.Label, Bar2DLabelPosition.Outside);
            return series;
        }

        /// <summary>
        /// Stacked bars always take colours from the data sources. Date charts get a fixed bar
        /// width of 20. Labels are placed outside the bars.
        /// </summary>
        private BarStackedSeries2D CreateBarStackedSeries2D(bool forDateTime, bool valueIsdecimal, int count, bool useNumericArgument)
        {
            var series = new BarStackedSeries2D
            {
                ArgumentScaleType = forDateTime ? ScaleType.DateTime : useNumericArgument ? ScaleType.Numerical : ScaleType.Qualitative,
                ColorEach = false,
                CrosshairLabelPattern = this.GetCrossHairLabelPattern(valueIsdecimal)
            };

            series.ColorDataMember = "Color";
            if (forDateTime)
            {
                series.BarWidth = 20;
            }

            if (count > LimitForSimpleModelAndCustomLabels)
            {
                series.Model = new BorderlessSimpleBar2DModel();
            }
            else
            {
                series.Model = new RendazoBar2DModel();
            }

            this.SetDefaultSeriesOptions(series);

            BarSideBySideSeries2D.SetLabelPosition(series.Label, Bar2DLabelPosition.Outside);
            return series;
        }

        /// <summary>
        /// Uses the stacked 2D series and swaps in a quasi-3D bar model, except above 500 points,
        /// where the borderless model stays.
        /// </summary>
        private BarStackedSeries2D CreateBarStackedSeries3D(bool forDateTime, bool valueIsdecimal, int count, bool useNumericArgument)
        {
            var series = this.CreateBarStackedSeries2D(forDateTime, valueIsdecimal, count, useNumericArgument);
            if (series.Model == null || count <= LimitForSimpleModelAndCustomLabels)
            {
                series.Model = new Quasi3DBar2DModel();
            }

            return series;
        }

        /// <summary>
        /// Builds the crosshair label text from the decimal or default pattern. For grouped,
        /// stacked or booking-type charts, {S} is replaced by the current series key. A unit is
        /// appended when MustAddUnit allows it. For example, key "Miete" in a grouped chart with
        /// decimals gives "Miete: {V:n2} €". Balance reports with cumulated values keep the plain
        /// pattern.
        /// </summary>
        private string GetCrossHairLabelPattern(bool valueIsdecimal)
        {
            string result = valueIsdecimal ? DecimalCrosshairPattern : DefaultCrosshairPattern;

            // Bei Saldenauswertung muss nichts weiter gemacht werden, dann bleiben die vorgegebenen Pattern, Obacht! ShowCumulatedInDiagram muss
            // natürlich aktiviert sein, sonst wird keine separate Spalte angezeigt
            if (this.UiOption.IsSaldenauswertung && this.UiOption.ShowCumulatedInDiagram)
            {
                return result;
            }

            if (!string.IsNullOrEmpty(this._currentKey))
            {
                if (this.UiOption.IsGroupedDiagram || this.UiOption.IsStackedDiagram || UiOption.VisualizeBookingType)
                {
                    result = result.Replace("{S}", this._currentKey);
                }
            }

            if (this.MustAddUnit(this._currentKey))
            {
                var einheit = this.GetEinheit();
                if (!string.IsNullOrEmpty(einheit))
                {
                    result = $"{result} {einheit}";
                }
            }

            return result;
        }

        /// <summary>
        /// Currency gives the home-currency symbol, or nothing while counts or days are shown. Any
        /// other unit gives the user's own unit text, or an empty string.
        /// </summary>
        private string GetEinheit()
        {
            if (this.UiOption.Einheit == MeasurementUnit.Currency)
            {
                if (this.ViewingAnzahlOrTage)
                {
                    return string.Empty;
                }

                return GetWaehrungsSymbol();
            }

            if (!string.IsNullOrEmpty(this.UiOption.EigeneEinheit))
            {
                return this.UiOption.EigeneEinheit;
            }

            return string.Empty;
        }

        internal BarSideBySideSeries2D CreateBarSideBySideSeries3D(bool forDateTime, bool valueIsdecimal, bool useNumericArgument)
        {
            return this.CreateBarSideBySideSeries3D(forDateTime, valueIsdecimal, 0, useNumericArgument);
        }

        /// <summary>
        /// Side-by-side bars with a quasi-3D model. Above 500 points the borderless 2D model is
        /// kept.
        /// </summary>
        private BarSideBySideSeries2D CreateBarSideBySideSeries3D(bool forDateTime, bool valueIsdecimal, int count, bool useNumericArgument)
        {
            var series = this.CreateBarSideBySideSeries2D(forDateTime, valueIsdecimal, count, useNumericArgument);
            if (series.Model == null || count <= LimitForSimpleModelAndCustomLabels)
            {
                series.Model = new Quasi3DBar2DModel();
            }

            return series;
        }

        /// <summary>
        /// A step line when steps is set, otherwise a straight line. The 3D variant also returns
        /// this 2D series.
        /// </summary>
        internal LineSeries2D CreateLineSeries2D(bool forDateTime, bool valueIsdecimal, bool steps, bool useNumericArgument)
        {
            var series = steps ? new LineStepSeries2D() : new LineSeries2D();
            series.ArgumentScaleType = forDateTime ? ScaleType.DateTime : useNumericArgument ? ScaleType.Numerical : ScaleType.Qualitative;
            series.CrosshairLabelPattern = this.GetCrossHairLabelPattern(valueIsdecimal);

            this.SetDefaultSeriesOptions(series);
            return series;
        }

        internal LineSeries2D CreateLineSeries3D(bool forDateTime, bool valueIsdecimal, bool steps, bool useNumericArgument)
        {
            return this.CreateLineSeries2D(forDateTime, valueIsdecimal, steps, useNumericArgument);
        }

        /// <summary>
        /// Always a stepped area with 70% transparency, so series drawn over it stay visible.
        /// </summary>
        private Series CreateAreaSeries2D(bool forDateTime, bool valueIsdecimal, bool useNumericArgument)
        {
            var series = new AreaStepSeries2D();
            series.Transparency = 0.7;
            series.ArgumentScaleType = forDateTime ? ScaleType.DateTime : useNumericArgument ? ScaleType.Numerical : ScaleType.Qualitative;

            series.CrosshairLabelPattern = this.GetCrossHairLabelPattern(valueIsdecimal);

            this.SetDefaultSeriesOptions(series);
            return series;
        }

        /// <summary>
        /// For 2 decimals, ".".PadRight(3, '0') gives ".00", so the pattern is "{V:#,##0.00}". Zero
        /// or negative counts give "{V:#,##0}".
        /// </summary>
        private string GetXYDiagramYAxisTextPattern(int axisYNachkommaStellen)
        {
            if (axisYNachkommaStellen < 1)
            {
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, XyDiagramYAxisTextPatternFormat, "");
            }
            else
            {
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, XyDiagramYAxisTextPatternFormat, ".".PadRight(axisYNachkommaStellen + 1, '0'));
            }
        }

        /// <summary>
        /// Creates the XY diagram with date steps in days, or in minutes when UseMinutesOnXAxis is
        /// set. The Y-axis label template shows the unit: the currency symbol, nothing for counts
        /// or days, or the user's own unit. The number format comes from the decimal places. X
        /// labels may be staggered or hidden on overlap but are never rotated.
        /// </summary>
        internal XYDiagram2D CreateXyDiagram2D(IChartOption chartOption, bool viewingAnzahlOrTage, int axisYNachkommaStellen)
        {
            var datetimeMeasure = DateTimeMeasureUnit.Day;
            var overlapGridAlignment = DateTimeGridAlignment.Day;
            if (UiOption.UseMinutesOnXAxis)
            {
                datetimeMeasure = DateTimeMeasureUnit.Minute;
                overlapGridAlignment = DateTimeGridAlignment.Minute;
            }

            string einheit;
            if (viewingAnzahlOrTage)
            {
                einheit = "";
            }
            else
            {
                einheit = GetWaehrungsSymbol();
            }

            DataTemplate labelTemplateYAxis;
            switch (UiOption.Einheit)
            {
                case MeasurementUnit.Currency:
                    labelTemplateYAxis = AxisLabelDataTemplate.GenerateTemplate(MeasurementUnitHandler.GetAxisLabelStringFormat(UiOption.Einheit, einheit));
                    break;
                case MeasurementUnit.Custom:
                    labelTemplateYAxis = AxisLabelDataTemplate.GenerateTemplate(MeasurementUnitHandler.GetAxisLabelStringFormat(UiOption.Einheit, UiOption.EigeneEinheit));
                    break;
                default:
                    labelTemplateYAxis = AxisLabelDataTemplate.GenerateTemplate(MeasurementUnitHandler.GetAxisLabelStringFormat(UiOption.Einheit, UiOption.EigeneEinheit));
                    break;
            }

            var diagram = new XYDiagram2D
            {
                LabelsResolveOverlappingMinIndent = 2,
                BarDistance = 0.04,
                DefaultPane = new Pane { MirrorHeight = 0.0 },
                AxisX = new AxisX2D
                {
                    TickmarksMinorVisible = false,
                    TickmarksLength = chartOption.Zwischenstufen,
                    Title = new AxisTitle { Content = chartOption.XAchsenDescription },
                    Label = new AxisLabel { Staggered = false }
                },
                AxisY = new AxisY2D
                {
                    Label = new AxisLabel { ElementTemplate = labelTemplateYAxis, TextPattern = this.GetXYDiagramYAxisTextPattern(axisYNachkommaStellen) }
                }
            };

            diagram.AxisX.DateTimeScaleOptions = new ManualDateTimeScaleOptions { GridAlignment = overlapGridAlignment, MeasureUnit = datetimeMeasure };
            Axis2D.SetResolveOverlappingOptions(diagram.AxisX.Label, new AxisLabelResolveOverlappingOptions { AllowRotate = false, AllowStagger = true, AllowHide = true });
            return diagram;
        }

        /// <summary>
        /// Takes the home currency's symbol from the resolved cache, falling back to its short code
        /// and then to "€" when both are empty or the cache has no home currency.
        /// </summary>
        private static string GetWaehrungsSymbol()
        {
            var cacheWaehrung = DataProviderContainer.Resolve<IWaehrungsCache>();
            string retValue = string.Empty;

            if (cacheWaehrung?.Hauswaehrung != null)
            {
                retValue = !string.IsNullOrEmpty(cacheWaehrung.Hauswaehrung.Symbol) ? cacheWaehrung.Hauswaehrung.Symbol : cacheWaehrung.Hauswaehrung.Kuerzel;
            }

            if (string.IsNullOrEmpty(retValue))
            {
                retValue = "€";
            }

            return retValue;
        }

        internal SimpleDiagram2D CreateSimpleDiagram2D()
        {
            return new SimpleDiagram2D();
        }

        internal Diagram CreateSimpleDiagram3D()
        {
            return new SimpleDiagram3D();
        }
        
        /// <summary>
        /// Removes every series whose name starts with the marker prefix, ignoring case. The
        /// matches are copied to a list first, so the collection is not changed while it is being
        /// enumerated.
        /// </summary>
        public static void RemoveMarkerSeries(ChartControl chart)
        {
            if (chart == null)
            {
                throw new ArgumentNullException(nameof(chart));
            }

            foreach (var series in chart.Diagram.Series.Where(s => s.Name.StartsWith(DefaultMarkerSeriesName, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                chart.Diagram.Series.Remove(series);
            }
        }

        /// <summary>
        /// Creates a hidden-from-legend series of size-15 triangles at the given points' dates and
        /// values, in one solid colour, with the crosshair off. The points are copied into new
        /// SeriesPoints. The idx becomes the name suffix, so RemoveMarkerSeries can find the series
        /// again. It returns null for a null or empty list.
        /// </summary>
        public static Series CreateMarkerSeries(List<SeriesPoint> points, int idx, Color color)
        {
            if (points == null || !points.Any())
            {
                return null;
            }

            var series = new PointSeries2D
            {
                Name = MarkerSeriesName(idx),
                MarkerModel = new TriangleMarker2DModel(),
                MarkerSize = 15,
                ArgumentScaleType = ScaleType.DateTime,
                LabelsVisibility = false,
                ShowInLegend = false,
                Brush = new SolidColorBrush(color),                
                CrosshairEnabled = false
            };

            foreach (var p in points)
            {
                series.Points.Add(new SeriesPoint(p.DateTimeArgument, p.Value));
            }

            return series;
        }

        private static string MarkerSeriesName(int idx)
        {
            return OptionToUi.DefaultMarkerSeriesName + idx;
        }

        /// <summary>
        /// Picks the chart's first series, or null when there is none, and returns its points on
        /// the given dates.
        /// </summary>
        public static List<SeriesPoint> PointsFromFirstSeries(ChartControl chart, List<DateTime> dates)
        {
            if (chart == null)
            {
                throw new ArgumentNullException(nameof(chart));
            }

            return PointsFromSeries(chart.Diagram.Series.FirstOrDefault(), dates);
        }

        /// <summary>
        /// Works only for DateTime-scaled series and returns null otherwise. Points match only when
        /// their DateTime equals a listed date exactly, time of day included.
        /// </summary>
        public static List<SeriesPoint> PointsFromSeries(Series series, List<DateTime> dates)
        {
            if (series == null || series.ArgumentScaleType != ScaleType.DateTime || dates == null)
            {
                return null;
            }

            return series.Points.Where(p => dates.Contains(p.DateTimeArgument)).ToList();
        }

        /// <summary>
        /// Thins long date-based balance charts. With fewer than 400 entries, no date option, or a
        /// report that is not a balance report, the list comes back unchanged. Otherwise a point is
        /// kept only once one of its values has moved by at least delta since the last kept point.
        /// Delta is a 200th of the value span, or a fixed 0.01 for IsFinanzPrognose.
        /// </summary>
        private IEnumerable<IGroupResult> RemoveRedundantGroupResults(IList<IGroupResult> groupResults, int deltaFaktor)
        {
            if (!this.UiOption.IsSaldenauswertung || !groupResults.Any() || !groupResults.First().Option.IsDateTimeOption)
            {
                return groupResults;
            }

            if (groupResults.Count < 400)
            {
                return groupResults;
            }

            var countResult = groupResults.First().Results.Count;

            var delta = this.IsFinanzPrognose ? 0.01m : this.GetDelta(groupResults, deltaFaktor, countResult);

            var lastResultsDict = new Dictionary<object, LastResult>();

            // Top-level results are tracked under this instance as the key, and subgroups under
            // their own group key, so each subgroup line is thinned on its own.
            return this.ReduceGroupResults(groupResults, lastResultsDict, countResult, delta);
        }

        /// <summary>
        /// Walks the results in order. The opening balance is always kept, and every other result
        /// goes through the delta test. At the end, the last skipped result of each line is added
        /// back, so the final value of every line still shows.
        /// </summary>
        private List<IGroupResult> ReduceGroupResults(IEnumerable<IGroupResult> groupResults, Dictionary<object, LastResult> lastResultsDict, int countResultFields, decimal deltaResult)
        {
            var result = new List<IGroupResult>();

            foreach (var groupResult in groupResults)
            {
                if (this.IsAnfangssaldo(groupResult))
                {
                    // Anfangssaldo immer als erstes Point in diesem Diagramm
                    result.Add(groupResult);
                }
                else
                {
                    var addIt = false;
                    this.CheckAddNeededGroupResult(lastResultsDict, countResultFields, deltaResult, ref addIt, groupResult, result, this);
                }
            }

            // überprüfen ob bereits hinzugefügt, also z.B. <Kategorie>-Start
            this.CheckAddLastGroupResult(result, lastResultsDict);
            return result;
        }

        /// <summary>
        /// Gets or creates the tracking state for a key, with null mapped to the empty string. With
        /// countResultFields of 0 a missing entry is neither created nor stored, and null is
        /// returned.
        /// </summary>
        private LastResult GetLastResult(Dictionary<object, LastResult> dict, object key, int countResultFields = 0)
        {
            if (key == null)
            {
                key = string.Empty;
            }

            if (dict.TryGetValue(key, out LastResult ergebnisse))
            {
                return ergebnisse;
            }

            if (countResultFields > 0)
            {
                ergebnisse = new LastResult(countResultFields);
                dict[key] = ergebnisse;
            }

            return ergebnisse;
        }

        /// <summary>
        /// Überprüft ob übersprunge, noch nicht berücksichtigte GroupResult am Ende hinzugefügt werden müssen.
        /// </summary>
        /// <param name="result">
        /// </param>
        /// <param name="lastResultsDict">
        /// </param>
        private void CheckAddLastGroupResult(List<IGroupResult> result, Dictionary<object, LastResult> lastResultsDict)
        {
            // Each key contributes at most its last skipped entry. Entries of the shown list, filed
            // under this, go to the result list, while nested entries are re-added to their
            // parent's subgroups.
            foreach (var lastResult in lastResultsDict)
            {
                var lastResultValue = lastResult.Value;
                if (lastResultValue == null)
                {
                    return;
                }

                var lastGroupResult = lastResultValue.LastSkippedGroupResult;
                if (lastGroupResult != null)
                {
                    if (ReferenceEquals(lastResult.Key, this))
                    {
                        result.Add(lastGroupResult);
                    }
                    else
                    {
                        // IGroupResult gleich bei Parent einfügen.
                        lastGroupResult.Parent.SubGroups.Add(lastGroupResult);
                    }
                }
            }
        }

        /// <summary>
        /// Thins a subgroup list. If the parent is already kept, the list is returned as is.
        /// Otherwise each subgroup is tested under its own key, and any kept subgroup sets addIt,
        /// which then forces the parent to be kept too.
        /// </summary>
        private IList<IGroupResult> CheckAddNeededGroupResults(IList<IGroupResult> groupResults, Dictionary<object, LastResult> lastResultsDict, int countResults, decimal deltaResult, ref bool addIt)
        {
            if (addIt)
            {
                return groupResults;
            }

            List<IGroupResult> retValue = new List<IGroupResult>();
            foreach (var groupResult in groupResults)
            {
                this.CheckAddNeededGroupResult(lastResultsDict, countResults, deltaResult, ref addIt, groupResult, retValue, groupResult.Key);
            }

            return retValue;
        }

        /// <summary>
        /// Keeps a result when its own values moved by at least deltaResult, or when one of its
        /// subgroups did. Subgroups are thinned in place before the decision. A kept result becomes
        /// the new reference for its key, while a skipped one is remembered as the last skipped.
        /// </summary>
        private void CheckAddNeededGroupResult(Dictionary<object, LastResult> lastResultsDict, int countResultFields, decimal deltaResult, ref bool addIt, IGroupResult groupResult, List<IGroupResult> result, object key)
        {
            var lastResults = this.GetLastResult(lastResultsDict, key, countResultFields);

            var addThisGroupResult = lastResults.IsGroupResultToAdd(groupResult, deltaResult);

            if (groupResult.SubGroups != null && groupResult.SubGroups.Any())
            {
                groupResult.SetSubGroups(this.CheckAddNeededGroupResults(groupResult.SubGroups, lastResultsDict, countResultFields, deltaResult, ref addThisGroupResult));
            }

            if (addThisGroupResult)
            {
                addIt = true;
                result.Add(groupResult);

                lastResults.Remember(groupResult);
            }
            else
            {
                lastResults.Skip(groupResult);
            }
        }

        /// <summary>
        /// Delta = |max - min| / deltaFaktor, with a floor of 0.01. For values from -1000 to 3000
        /// and factor 200 this gives 4000 / 200 = 20.
        /// </summary>
        private decimal GetDelta(IList<IGroupResult> groupResults, int deltaFaktor, int countResults)
        {
            // The extremes are seeds, so that any real value replaces them in GetMinMax.
            var max = decimal.MinValue;
            // The extreme starting values are replaced by the first real value GetMinMax reads.
            var min = decimal.MaxValue;

            this.GetMinMax(groupResults, countResults, ref min, ref max);

            var retValue = Math.Abs((max - min) / deltaFaktor);

            if (retValue < 0.01m)
            {
                retValue = 0.01m;
            }

            return retValue;
        }

        /// <summary>
        /// Scans the first countResults calculated values of every group and, recursively, of their
        /// subgroups, widening min and max. Each group is assumed to have at least countResults
        /// results.
        /// </summary>
        private void GetMinMax(IList<IGroupResult> groupResults, int countResults, ref decimal min, ref decimal max)
        {
            if (groupResults == null || !groupResults.Any())
            {
                return;
            }

            for (var i = 0; i < countResults; i++)
            {
                foreach (var groupResult in groupResults)
                {
                    var result = groupResult.Results[i].ResultAsDecimal;
                    if (result > max)
                    {
                        max = result;
                    }

                    if (result < min)
                    {
                        min = result;
                    }

                    if (groupResult.SubGroups != null)
                    {
                        this.GetMinMax(groupResult.SubGroups, countResults, ref min, ref max);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// State of the thinning for one line: the values of the last kept result and the last
        /// result skipped since then.
        /// </summary>
        internal class LastResult
        {
            public LastResult(int countResults)
            {
                this.CountResults = countResults;
                // One nullable slot per calculated field. Null means nothing has been kept yet,
                // and IsGroupResultToAdd then always keeps the next result.
                this.LastResults = new decimal?[this.CountResults];

                for (var i = 0; i < this.CountResults; i++)
                {
                    this.LastResults[i] = null;
                }
            }

            public int CountResults { get; }

            /// <summary>
            /// Div. Results im GroupResult
            /// </summary>
            public decimal?[] LastResults { get; }

            public IGroupResult RememberedGroupResult { get; private set; }

            public IGroupResult LastSkippedGroupResult { get; private set; }

            /// <summary>
            /// Records a kept result's values as the new reference. The last skipped result is
            /// cleared, because a kept point already ends the stretch of skipped ones.
            /// </summary>
            internal void Remember(IGroupResult groupResult)
            {
                this.RememberedGroupResult = groupResult;
                this.LastSkippedGroupResult = null;

                for (var i = 0; i < this.CountResults; i++)
                {
                    this.LastResults[i] = groupResult.Results[i].ResultAsDecimal;
                }
            }

            internal void Skip(IGroupResult groupResult)
            {
                this.LastSkippedGroupResult = groupResult;
            }

            /// <summary>
            /// Returns true when any field has no reference yet, or differs from the last kept
            /// value by at least deltaResult. With reference 100 and delta 20, a value of 115 is
            /// skipped and 121 is kept. Because the test compares against the last kept value,
            /// small steps add up until one passes.
            /// </summary>
            internal bool IsGroupResultToAdd(IGroupResult groupResult, decimal deltaResult)
            {
                for (var i = 0; i < this.CountResults; i++)
                {
                    var result = groupResult.Results[i].ResultAsDecimal;

                    if (!this.LastResults[i].HasValue || Math.Abs(result - this.LastResults[i].Value) >= deltaResult)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
