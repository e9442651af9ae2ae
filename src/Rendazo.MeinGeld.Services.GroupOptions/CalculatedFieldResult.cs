/*
 * One computed column of a group: the numeric value and its culture-formatted text.
 */
namespace Rendazo.MeinGeld.Services.GroupOptions
{
  public class CalculatedFieldResult
  {
    public CalculatedFieldOption Option { get; set; }

    public decimal ResultAsDecimal { get; set; }

    public string ResultDisplay { get; set; }
  }
}
