/*
 * Currency record with two strings, Symbol and Kuerzel; IWaehrungsCache returns one.
 */
namespace Rendazo.MeinGeld.Services.PocoEntities
{
  public class Waehrung
  {
    public string Symbol { get; set; }

    public string Kuerzel { get; set; }
  }
}
