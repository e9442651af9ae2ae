/*
 * Compile-time switches; being const, their values are compiled into every caller.
 */
namespace Rendazo.MeinGeld.Services.Base
{
  public static class MeinGeldKonstanten
  {
    public const bool UseNumericArgumentOnAxisX = true;
  }
}
