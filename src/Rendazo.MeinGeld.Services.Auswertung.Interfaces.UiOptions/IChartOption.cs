/*
 * Read-only chart settings an evaluation hands to the UI: the diagram type and style flags,
 * decimal places, sort order, the names of data-source properties bound to the X axis, Y axis and
 * tooltips, and the axis unit.
 */
namespace Rendazo.MeinGeld.Services.Auswertung.Interfaces.UiOptions
{
  using System.ComponentModel;
  using Rendazo.MeinGeld.Services.Base.Enums;

  public interface IChartOption
  {
    DiagrammTyp DiagramType { get; }

    bool Dimension3D { get; }

    bool IsGroupedDiagram { get; }

    bool IsStackedDiagram { get; }

    bool IsSpecialDiagramType { get; }

    bool IsSaldenauswertung { get; }

    bool VisualizeBookingType { get; }

    bool ShowCumulatedInDiagram { get; }

    bool CreateGroupResultsForBookingsBeforeStartDate { get; }

    bool LegendActive { get; }

    bool HideDifference { get; }

    bool JahresGrundgebuehr { get; }

    bool LineStepSeries { get; }

    bool UseMinutesOnXAxis { get; }

    /// <summary>
    /// The only settable member, so chart code can change it after the options are built.
    /// </summary>
    bool AxisYLimitRangeToMinMax { get; set; }

    int Nachkommastellen { get; }

    int Zwischenstufen { get; }

    string SortMemberName { get; }

    ListSortDirection SortDirection { get; }

    string XProperty { get; }

    string XPropertyDate { get; }

    string YProperty { get; }

    string YPropertyAbsolute { get; }

    string ToolTipData { get; }

    string XAchsenDescription { get; }

    MeasurementUnit Einheit { get; }

    string EigeneEinheit { get; }
  }
}
