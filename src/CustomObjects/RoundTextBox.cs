using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LOCALPOS.CustomObjects
{
    /// <summary>
    /// A text box with a rounded (or underlined) border and a placeholder shown while it is empty.
    /// Texts holds what was typed; the placeholder is never part of it.
    /// </summary>
    public class RoundTextBox : UserControl
    {
        private readonly TextBox textBox = new TextBox();
        private Color borderColor = Color.MediumSlateBlue;
        private Color placeholderColor = Color.DarkGray;
        private string placeholderText = "";
        private bool isPlaceholder;
        private bool isPasswordChar;
        private bool isFocused;

        public event EventHandler _TextChanged;

        public RoundTextBox()
        {
            textBox.BorderStyle = BorderStyle.None;
            textBox.Dock = DockStyle.Fill;
            textBox.TextChanged += (s, e) => { if (!isPlaceholder) _TextChanged?.Invoke(this, e); };
            textBox.Enter += (s, e) => { isFocused = true; HidePlaceholder(); Invalidate(); };
            textBox.Leave += (s, e) => { isFocused = false; ShowPlaceholder(); Invalidate(); };
            textBox.KeyDown += (s, e) => OnKeyDown(e);
            textBox.KeyPress += (s, e) => OnKeyPress(e);
            Controls.Add(textBox);
            Padding = new Padding(10, 7, 10, 7);
            Size = new Size(250, 30);
        }

        public Color BorderColor { get => borderColor; set { borderColor = value; Invalidate(); } }
        public Color BorderFocusColor { get; set; } = Color.HotPink;
        public int BorderSize { get; set; } = 2;
        public int BorderRadius { get; set; }
        public bool UnderlinedStyle { get; set; }

        public bool PasswordChar
        {
            get => isPasswordChar;
            set { isPasswordChar = value; textBox.UseSystemPasswordChar = value && !isPlaceholder; }
        }

        public bool Multiline { get => textBox.Multiline; set => textBox.Multiline = value; }

        public string Texts
        {
            get => isPlaceholder ? "" : textBox.Text;
            set { HidePlaceholder(); textBox.Text = value; ShowPlaceholder(); }
        }

        public string PlaceholderText
        {
            get => placeholderText;
            set { HidePlaceholder(); placeholderText = value; ShowPlaceholder(); }
        }

        public Color PlaceholderColor
        {
            get => placeholderColor;
            set { placeholderColor = value; if (isPlaceholder) textBox.ForeColor = value; }
        }

        public override Color ForeColor
        {
            get => base.ForeColor;
            set { base.ForeColor = value; if (!isPlaceholder) textBox.ForeColor = value; }
        }

        public override Color BackColor
        {
            get => base.BackColor;
            set { base.BackColor = value; textBox.BackColor = value; }
        }

        public override Font Font
        {
            get => base.Font;
            set { base.Font = value; textBox.Font = value; }
        }

        private void ShowPlaceholder()
        {
            if (isFocused || textBox.Text.Length > 0 || string.IsNullOrEmpty(placeholderText))
                return;
            isPlaceholder = true;
            textBox.Text = placeholderText;
            textBox.ForeColor = placeholderColor;
            textBox.UseSystemPasswordChar = false;
        }

        private void HidePlaceholder()
        {
            if (!isPlaceholder)
                return;
            isPlaceholder = false;
            textBox.Text = "";
            textBox.ForeColor = ForeColor;
            textBox.UseSystemPasswordChar = isPasswordChar;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (BorderRadius > 1)
                Region = new Region(RoundButton.RoundedRectangle(ClientRectangle, BorderRadius));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(isFocused ? BorderFocusColor : borderColor, BorderSize))
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                if (UnderlinedStyle)
                    e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                else if (BorderRadius > 1)
                    e.Graphics.DrawPath(pen, RoundButton.RoundedRectangle(new Rectangle(0, 0, Width - 1, Height - 1), BorderRadius));
                else
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
