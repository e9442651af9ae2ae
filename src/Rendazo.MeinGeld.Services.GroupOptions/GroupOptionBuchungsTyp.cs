namespace Rendazo.MeinGeld.Services.GroupOptions
{
  /// <summary>
  /// Groups bookings by their booking type.
  /// </summary>
  public class GroupOptionBuchungsTyp : GroupOption
  {
  }
}
