using System.Windows.Controls;

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
  /// <summary>
  /// Platzhalter
  /// Soll ersetzt werden an die eigentliche Stelle
  /// </summary>
  public class PlaceHolder : ContentControl
  {
    /// <summary>
    /// Gibt den Namen des Placeholder an.
    /// Der Übergabezeichenfolge wird ohne Schlüsselwert (:) Zeichen verwendet
    /// </summary>
    public string Value { get; set; }

    public PlaceHolder()
    {
      // Keyboard focus skips the placeholder.
      IsTabStop = false;
      // Derived types look up their default style by their own type, not by PlaceHolder.
      DefaultStyleKey = GetType();
    }
  }
}
