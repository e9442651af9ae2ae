/*
 * Chart kinds an IChartOption can request through DiagramType.
 */
namespace Rendazo.MeinGeld.Services.Base.Enums
{
  public enum DiagrammTyp
  {
    BalkenDiagramm,
    BalkenStackedDiagramm,
    BalkenGruppiertDiagramm,
    TortenDiagramm,
    LinienDiagramm,
    FlaecheBewegendesMitteDiagramm
  }
}
