/*
 * One chart point; ChunkNumber and Sortierung are settable so loaders can tag and order points
 * after they are created.
 */
namespace Rendazo.MeinGeld.Services.Auswertung.Interfaces
{
  public interface IAuswertungChartDataSource
  {
    string Argument { get; }

    int NumericArgument { get; }

    decimal Value { get; }

    bool ValueIsDecimal { get; }

    bool ArgumentIsDate { get; }

    int ChunkNumber { get; set; }

    int Sortierung { get; set; }
  }
}
