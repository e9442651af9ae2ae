/*
 * Turns a flat list of evaluation items into a tree of GroupResult nodes. Group starts GroupLevel
 * at level 0; each level groups its items by the property named in the option at that level, read
 * by reflection on each item's data, and recurses with each group's items into the next option.
 * Per-group results come from Calculate, which counts or sums. Options must be added before Group
 * runs, and GroupCollection must hold at least one option.
 */
namespace Rendazo.MeinGeld.Services.GroupOptions
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter;
  using Rendazo.MeinGeld.Services.Base.Enums;
  using Rendazo.MeinGeld.Services.Interfaces;

  /// <summary>
  /// The grouping levels and result columns of an evaluation.
  /// </summary>
  public class GroupOptions
  {
    public List<CalculatedFieldOption> CalculatedFieldOptions { get; } = new List<CalculatedFieldOption>();

    public List<GroupOption> GroupCollection { get; } = new List<GroupOption>();

    public void AddCalculatedFieldOption(CalculatedFieldOption calculatedFieldOption)
    {
      CalculatedFieldOptions.Add(calculatedFieldOption);
    }

    public void Add(GroupOption groupOption)
    {
      GroupCollection.Add(groupOption);
    }

    /// <summary>
    /// Groups the items by the first group option, in the order the keys first occur; each further
    /// option nests SubGroups. With calculateResults each group gets one result per calculated
    /// field.
    /// </summary>
    public IList<IGroupResult> Group<T>(IList<IAuswertungItem<T>> items, bool calculateResults)
    {
      return GroupLevel(items, 0, null, calculateResults);
    }

    private IList<IGroupResult> GroupLevel<T>(IEnumerable<IAuswertungItem<T>> items, int level, IGroupResult parent, bool calculateResults)
    {
      // Throws ArgumentOutOfRangeException when no option exists at this level, which at level 0
      // means GroupCollection is empty.
      var option = GroupCollection[level];
      var groupResults = new List<IGroupResult>();
      // Items whose data is null, or whose data lacks the property, get a null key and all land in
      // one group.
      foreach (var itemGroup in items.GroupBy(item => ReadProperty(item.AuswertungData, option.PropertyName)))
      {
        var groupResult = new GroupResult
        {
          Key = itemGroup.Key,
          DisplayKey = Convert.ToString(itemGroup.Key, CultureInfo.CurrentCulture),
          SortKey = itemGroup.Key,
          Option = option,
          Parent = parent,
          Items = itemGroup.Cast<object>().ToList()
        };
        // Without calculateResults, Results stays the empty list GroupResult initialises, never
        // null.
        if (calculateResults)
          groupResult.Results = CalculatedFieldOptions.Select(field => Calculate(field, itemGroup)).ToList();
        // The last level never calls SetSubGroups, so leaf groups keep SubGroups null rather than
        // an empty list.
        if (level + 1 < GroupCollection.Count)
          groupResult.SetSubGroups(GroupLevel(itemGroup, level + 1, groupResult, calculateResults));
        groupResults.Add(groupResult);
      }

      return groupResults;
    }

    private static CalculatedFieldResult Calculate<T>(CalculatedFieldOption field, IEnumerable<IAuswertungItem<T>> items)
    {
      // An empty PropertyName counts the items; otherwise each item's property is converted to
      // decimal with the current culture and summed, so a null or missing property adds 0 and a
      // non-numeric string throws FormatException.
      var value = string.IsNullOrEmpty(field.PropertyName)
                    ? items.Count()
                    : items.Sum(item => Convert.ToDecimal(ReadProperty(item.AuswertungData, field.PropertyName), CultureInfo.CurrentCulture));
      // A count of 2 as Integer displays "2"; 150.5 as Decimal displays "150.50" under en-US.
      var format = field.FieldType == CalculatedFieldType.Integer ? "N0" : "N2";
      return new CalculatedFieldResult { Option = field, ResultAsDecimal = value, ResultDisplay = value.ToString(format, CultureInfo.CurrentCulture) };
    }

    private static object ReadProperty(object data, string propertyName)
    {
      // Reads a public property of the data's runtime type, so data typed only as the empty
      // IAuswertungBuchung still yields Betrag; null data or an unknown name gives null.
      return data?.GetType().GetProperty(propertyName)?.GetValue(data);
    }
  }
}
