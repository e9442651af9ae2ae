// Plain stand-in for the DevExpress WPF charts (DevExpress.Xpf.Charts), which are not available
// here and are not rebuilt: only the types and members this library calls. The objects hold what
// is set on them; nothing is drawn, laid out or hit-tested.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Charts
{
  public enum ScaleType { Qualitative, Numerical, DateTime }

  public enum CrosshairLabelMode { ShowCommonForAllSeries }

  public enum ResolveOverlappingMode { Default }

  public enum PieSweepDirection { Clockwise }

  public enum Bar2DLabelPosition { Outside }

  public enum DateTimeMeasureUnit { Minute, Day }

  public enum DateTimeGridAlignment { Minute, Day }

  public class ChartControl : Control
  {
    public CrosshairOptions CrosshairOptions { get; set; }

    public PredefinedPalette Palette { get; set; }

    public Diagram Diagram { get; set; }

    public bool ToolTipEnabled { get; set; }

    public Legend Legend { get; set; }

    public List<Title> Titles { get; } = new List<Title>();

    /// <summary>
    /// Returns a new ChartHitInfo whose SeriesPoint is null for any point, so callers never see a
    /// series point under the cursor in this stub; the DevExpress ChartControl fills the hit info
    /// from the chart elements at that point.
    /// </summary>
    public ChartHitInfo CalcHitInfo(Point point) => new ChartHitInfo();
  }

  public class ChartHitInfo
  {
    public SeriesPoint SeriesPoint { get; set; }
  }

  public class CrosshairOptions
  {
    public bool ShowGroupHeaders { get; set; }

    public CrosshairLabelMode CrosshairLabelMode { get; set; }

    public bool ShowArgumentLine { get; set; }
  }

  public class Legend : Control
  {
    public bool ReverseItems { get; set; }
  }

  public class Title : ContentControl
  {
    public Dock Dock { get; set; }
  }

  public abstract class PredefinedPalette : List<Color>
  {
    protected PredefinedPalette(IEnumerable<Color> colors) : base(colors)
    {
    }

    public abstract string PaletteName { get; }
  }

  public class SeriesCollection : List<Series>
  {
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }

  public abstract class Diagram
  {
    public SeriesCollection Series { get; } = new SeriesCollection();
  }

  public class SimpleDiagram2D : Diagram
  {
  }

  public class SimpleDiagram3D : Diagram
  {
  }

  public class XYDiagram2D : Diagram
  {
    public int LabelsResolveOverlappingMinIndent { get; set; }

    public double BarDistance { get; set; }

    public Pane DefaultPane { get; set; }

    public AxisX2D AxisX { get; set; }

    public AxisY2D AxisY { get; set; }
  }

  public class Pane
  {
    public double MirrorHeight { get; set; }
  }

  public class Range
  {
    public object MinValue { get; set; }

    public object MaxValue { get; set; }

    public object ActualMinValue { get; set; }

    public object ActualMaxValue { get; set; }
  }

  public class AxisLabel
  {
    public bool Staggered { get; set; }

    public string TextPattern { get; set; }

    public DataTemplate ElementTemplate { get; set; }
  }

  public class AxisTitle
  {
    public object Content { get; set; }
  }

  public class AxisLabelResolveOverlappingOptions
  {
    public bool AllowRotate { get; set; }

    public bool AllowStagger { get; set; }

    public bool AllowHide { get; set; }
  }

  public class CustomAxisLabel
  {
    public CustomAxisLabel(object value, object content)
    {
      Value = value;
      Content = content;
    }

    public object Value { get; }

    public object Content { get; }
  }

  public class ManualDateTimeScaleOptions
  {
    public DateTimeGridAlignment GridAlignment { get; set; }

    public DateTimeMeasureUnit MeasureUnit { get; set; }
  }

  public class ContinuousNumericScaleOptions
  {
    public bool AutoGrid { get; set; } = true;

    public double GridSpacing { get; set; }
  }

  public abstract class Axis2D
  {
    public AxisLabel Label { get; set; } = new AxisLabel();

    public Range WholeRange { get; set; }

    /// <summary>Layout only: nothing is laid out here.</summary>
    public static void SetResolveOverlappingOptions(AxisLabel label, AxisLabelResolveOverlappingOptions options)
    {
    }
  }

  public class AxisX2D : Axis2D
  {
    public bool TickmarksMinorVisible { get; set; }

    public int TickmarksLength { get; set; }

    public AxisTitle Title { get; set; }

    public List<CustomAxisLabel> CustomLabels { get; } = new List<CustomAxisLabel>();

    public ManualDateTimeScaleOptions DateTimeScaleOptions { get; set; }
  }

  public class AxisY2D : Axis2D
  {
    public ContinuousNumericScaleOptions NumericScaleOptions { get; set; }
  }

  public class SeriesPoint
  {
    public SeriesPoint(DateTime argument, double value)
    {
      DateTimeArgument = argument;
      Value = value;
    }

    public DateTime DateTimeArgument { get; }

    public double Value { get; }

    public object Tag { get; set; }
  }

  public class SeriesLabel
  {
    public ResolveOverlappingMode ResolveOverlappingMode { get; set; }

    public string TextPattern { get; set; }
  }

  public abstract class Series
  {
    public string Name { get; set; } = string.Empty;

    public string DisplayName { get; set; }

    public object DataSource { get; set; }

    public string ArgumentDataMember { get; set; }

    public string ValueDataMember { get; set; }

    public string ColorDataMember { get; set; }

    public string ToolTipHintDataMember { get; set; }

    public ScaleType ArgumentScaleType { get; set; }

    public ScaleType ValueScaleType { get; set; }

    public List<SeriesPoint> Points { get; } = new List<SeriesPoint>();

    public SeriesLabel Label { get; set; }

    public bool LabelsVisibility { get; set; }

    public bool ShowInLegend { get; set; } = true;

    public string LegendTextPattern { get; set; }

    public bool ToolTipEnabled { get; set; }

    public string ToolTipPointPattern { get; set; }

    public bool CrosshairEnabled { get; set; } = true;

    public string CrosshairLabelPattern { get; set; }

    public Brush Brush { get; set; }
  }

  public abstract class Bar2DModel
  {
  }

  public class BorderlessSimpleBar2DModel : Bar2DModel
  {
  }

  public class Quasi3DBar2DModel : Bar2DModel
  {
  }

  public abstract class OutsetBar2DModel : Bar2DModel
  {
    protected abstract Brush CreateMaskBrush();

    protected abstract Brush[] CreateBrushSet(Color color);
  }

  public abstract class BarSeries2D : Series
  {
    public Bar2DModel Model { get; set; }

    public bool ColorEach { get; set; }

    public double BarWidth { get; set; }
  }

  public class BarSideBySideSeries2D : BarSeries2D
  {
    /// <summary>Layout only: nothing is laid out here.</summary>
    public static void SetLabelPosition(SeriesLabel label, Bar2DLabelPosition position)
    {
    }
  }

  public class BarStackedSeries2D : BarSeries2D
  {
  }

  public class LineSeries2D : Series
  {
  }

  public class LineStepSeries2D : LineSeries2D
  {
  }

  public class AreaStepSeries2D : Series
  {
    public double Transparency { get; set; }
  }

  public abstract class Marker2DModel
  {
  }

  public class TriangleMarker2DModel : Marker2DModel
  {
  }

  public class PointSeries2D : Series
  {
    public Marker2DModel MarkerModel { get; set; }

    public int MarkerSize { get; set; }
  }

  public abstract class PieSeries : Series
  {
    public int LabelsResolveOverlappingMinIndent { get; set; }

    public double HoleRadiusPercent { get; set; }
  }

  public class PieSeries2D : PieSeries
  {
    public PieSweepDirection SweepDirection { get; set; }
  }

  public abstract class Pie3DModel
  {
  }

  public class RectanglePie3DModel : Pie3DModel
  {
  }

  public class PieSeries3D : PieSeries
  {
    public Pie3DModel Model { get; set; }
  }
}
