using System.Drawing;
using System.Windows.Forms;

namespace LOCALPOS.Helpers
{
    public static class InputStyleHelper
    {
        /// <summary>
        /// Gives an input box the screens' common look: Segoe UI at the given size, on white.
        /// </summary>
        public static void ApplyTextBox(TextBox textBox, float fontSize, bool bold)
        {
            textBox.Font = new Font("Segoe UI", fontSize, bold ? FontStyle.Bold : FontStyle.Regular);
            textBox.BackColor = Color.White;
            textBox.ForeColor = Color.FromArgb(1, 39, 103);
        }
    }
}
