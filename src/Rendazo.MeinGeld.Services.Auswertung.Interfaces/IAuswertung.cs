/*
 * An evaluation over items of type T, supplying its grouping setup, parameters, UI options and a
 * title.
 */
namespace Rendazo.MeinGeld.Services.Auswertung.Interfaces
{
  using Rendazo.MeinGeld.Services.Auswertung.Interfaces.UiOptions;
  using Rendazo.MeinGeld.Services.GroupOptions;

  public interface IAuswertung<T>
  {
    GroupOptions GroupOptions { get; }

    AuswertungParameter AuswertungParameter { get; }

    IUiOptions UiOptions { get; }

    string GetTitle();
  }
}
