/*
 * Fixed-size, non-clickable canvas that marks a line break in rich text.
 */
using System.Windows.Controls;

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
  public class Newline : Canvas
  {
    public Newline()
    {
      Width = 4;
      Height = 8;
      IsHitTestVisible = false;
    }
  }
}
