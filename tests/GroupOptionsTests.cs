/*
 * Checks GroupOptions.Group on bookings: one level grouped by booking type with a sum and a count
 * field, then a second level nested by account. Items are built from tuples and wrapped so
 * AuswertungData is typed only as the empty IAuswertungBuchung.
 */
using System.Collections.Generic;
using System.Linq;
using Rendazo.MeinGeld.Services.Auswertung.Interfaces.Filter.Base;
using Rendazo.MeinGeld.Services.Base.Enums;
using Rendazo.MeinGeld.Services.GroupOptions;
using Rendazo.MeinGeld.Services.Interfaces;
using Rendazo.MeinGeld.Services.PocoEntities.Interface;
using Xunit;

namespace DevExpressUiOption.Tests
{
  public class GroupOptionsTests
  {
    /// <summary>
    /// Its public properties are what GroupOptions finds by reflection on the runtime type.
    /// </summary>
    public class Buchung : IAuswertungBuchung
    {
      public BuchungsTyp BuchungsTyp { get; set; }

      public decimal Betrag { get; set; }

      public string Konto { get; set; }
    }

    private class Item : IAuswertungItem<IAuswertungBuchung>
    {
      public IAuswertungBuchung AuswertungData { get; set; }
    }

    private static IList<IAuswertungItem<IAuswertungBuchung>> Items(params (BuchungsTyp typ, decimal betrag, string konto)[] buchungen)
    {
      return buchungen.Select(b => (IAuswertungItem<IAuswertungBuchung>)new Item { AuswertungData = new Buchung { BuchungsTyp = b.typ, Betrag = b.betrag, Konto = b.konto } }).ToList();
    }

    // Set up as OptionToUi.DoVisualizeBookingType does.
    private static GroupOptions BookingTypeOptions()
    {
      var groupOptions = new GroupOptions();
      // PropertyName Betrag makes this field a sum of amounts.
      groupOptions.AddCalculatedFieldOption(new CalculatedFieldOption { Name = Filter_Group_Constants.SummeBetragHauswaehrung, PropertyName = "Betrag", Visible = true });
      // No PropertyName makes this field a count; Integer formats it with N0.
      groupOptions.AddCalculatedFieldOption(new CalculatedFieldOption { Name = Filter_Group_Constants.Anzahl, Visible = true, FieldType = CalculatedFieldType.Integer });
      groupOptions.Add(new GroupOptionBuchungsTyp { PropertyName = Filter_Group_Constants.GruppeBuchungstyp });
      return groupOptions;
    }

    [Fact]
    public void BookingTypeGroupsCarryTheSumAndTheCount()
    {
      var items = Items((BuchungsTyp.Einnahmen, 100m, "Giro"), (BuchungsTyp.Ausgaben, 30m, "Giro"), (BuchungsTyp.Einnahmen, 50.5m, "Bar"));

      var groups = BookingTypeOptions().Group<IAuswertungBuchung>(items, true);

      // Einnahmen comes first because it occurs first in the input, and the enum key displays as
      // its name.
      Assert.Equal(new object[] { "Einnahmen", "Ausgaben" }, groups.Select(g => g.DisplayKey));
      Assert.Equal(BuchungsTyp.Einnahmen, groups[0].Key);
      Assert.Equal(2, groups[0].Items.Count);
      // Einnahmen: 100 + 50.5 = 150.5 over 2 items; Ausgaben: 30 over 1 item.
      Assert.Equal(new[] { 150.5m, 2m }, groups[0].Results.Select(r => r.ResultAsDecimal));
      Assert.Equal(new[] { 30m, 1m }, groups[1].Results.Select(r => r.ResultAsDecimal));
      Assert.Equal("2", groups[0].Results[1].ResultDisplay);
      // With a single option no subgroups are built, so SubGroups stays null.
      Assert.Null(groups[0].SubGroups);
      // Without calculateResults the Results list is empty, not null.
      Assert.Empty(BookingTypeOptions().Group<IAuswertungBuchung>(items, false)[0].Results);
    }

    [Fact]
    public void AFurtherOptionNestsSubGroupsUnderTheirParent()
    {
      var groupOptions = BookingTypeOptions();
      groupOptions.Add(new GroupOption { PropertyName = "Konto" });
      // All three bookings are Einnahmen, so the top level holds exactly one group.
      var items = Items((BuchungsTyp.Einnahmen, 100m, "Giro"), (BuchungsTyp.Einnahmen, 20m, "Bar"), (BuchungsTyp.Einnahmen, 5m, "Giro"));

      var einnahmen = groupOptions.Group<IAuswertungBuchung>(items, true).Single();

      // Giro precedes Bar because it occurs first; Giro sums 100 + 5 = 105, while the parent
      // totals 125.
      Assert.Equal(new object[] { "Giro", "Bar" }, einnahmen.SubGroups.Select(g => g.DisplayKey));
      Assert.All(einnahmen.SubGroups, g => Assert.Same(einnahmen, g.Parent));
      Assert.Equal(105m, einnahmen.SubGroups[0].Results[0].ResultAsDecimal);
      Assert.Equal(125m, einnahmen.Results[0].ResultAsDecimal);
    }
  }
}
