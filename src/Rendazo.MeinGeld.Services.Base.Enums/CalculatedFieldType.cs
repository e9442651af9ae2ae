/*
 * Picks a calculated field's display format: Integer gives N0, anything else N2.
 */
namespace Rendazo.MeinGeld.Services.Base.Enums
{
  public enum CalculatedFieldType
  {
    Decimal,
    Integer
  }
}
