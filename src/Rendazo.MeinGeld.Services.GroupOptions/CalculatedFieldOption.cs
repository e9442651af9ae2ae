namespace Rendazo.MeinGeld.Services.GroupOptions
{
  using Rendazo.MeinGeld.Services.Base.Enums;

  /// <summary>
  /// A result column: the sum of the decimal property PropertyName, or the item count when
  /// PropertyName is empty.
  /// </summary>
  public class CalculatedFieldOption
  {
    public string Name { get; set; }

    public string Header { get; set; }

    public bool Visible { get; set; }

    public CalculatedFieldType FieldType { get; set; }

    public string PropertyName { get; set; }
  }
}
