using System.Windows.Forms;

namespace dalvilio.IOEx.Controller.MouseKeyboardActivity
{
    /// <summary>
    /// Tastendruck aus dem globalen Hook oder aus einem Aufruf (z.B. PlayerUseKey). Handled ist
    /// vorbelegt: ein behandelter Tastendruck erreicht andere Anwendungen nicht.
    /// </summary>
    public class KeyEventArgsExt : KeyEventArgs
    {
        public KeyEventArgsExt(Keys keyData) : base(keyData)
        {
            Handled = true;
        }
    }
}
