/*
 * Declares the public class AuswertungNeu, which has no members.
 */
namespace Rendazo.MeinGeld.Services.Auswertung
{
  public class AuswertungNeu
  {
  }
}
