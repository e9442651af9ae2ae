namespace Rendazo.MeinGeld.Services.GroupOptions
{
  /// <summary>
  /// One grouping level: the items are grouped by the value of PropertyName.
  /// </summary>
  public class GroupOption
  {
    public string PropertyName { get; set; }

    public bool IsDateTimeOption { get; set; }

    public bool IsDateTimeOptionWithStandardPeriod { get; set; }
  }
}
