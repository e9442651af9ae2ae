namespace Rendazo.Utils.Interfaces
{
  /// <summary>
  /// How a sorted list takes an item equal to one it holds.
  /// </summary>
  public enum Duplicates
  {
    /// <summary>
    /// The item is added after the equal items already present.
    /// </summary>
    AddDublicates
  }
}
