/*
 * Builds a WPF DataTemplate at runtime by parsing XAML text: a RendazoTextBlock shows the bound
 * Content formatted with the given StringFormat, and its foreground and font settings follow the
 * bound Label.
 */
using System.Windows;
using System.Windows.Markup;

namespace Rendazo.MeinGeld.Services.Auswertung.DevExpressUiOption
{
  public static class AxisLabelDataTemplate
  {
    public static DataTemplate GenerateTemplate(string stringFormat)
    {
      // stringFormat is pasted into the markup verbatim, so it must already be escaped for a XAML
      // binding, for example '\{0\} km'.
      return (DataTemplate)XamlReader.Parse(
        "<DataTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:UI=\"clr-namespace:Rendazo.UI.Controls;assembly=UI.Controls\">" +
        "<UI:RendazoTextBlock Text=\"{Binding Path=Content, StringFormat=" + stringFormat + "}\" Padding=\"1,0,1,3\" Background=\"Transparent\"" +
        " Foreground=\"{Binding Path=Label.Foreground}\" FontSize=\"{Binding Path=Label.FontSize}\"" +
        " FontFamily=\"{Binding Path=Label.FontFamily}\" FontStretch=\"{Binding Path=Label.FontStretch}\"" +
        " FontStyle=\"{Binding Path=Label.FontStyle}\" FontWeight=\"{Binding Path=Label.FontWeight}\"/>" +
        "</DataTemplate>");
    }
  }
}
