/*
 * Lets a touch user type a number into a given text box through a modal keypad. Each digit or
 * point key goes through Append, which builds the candidate text and keeps it only if it still
 * passes the limits. Back and Clear edit the display directly. OK and Cancel close the form
 * through their DialogResult, and only OK's click copies the display to the target box.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Norvator.Common.UI.Forms
{
    /// <summary>
    /// On-screen number entry for a text box. It opens with the box's text, the first key replaces
    /// it, and OK writes the entry back to the box; Cancel leaves the box alone. Keys that would
    /// make the number larger than the maximum are ignored; the decimal point key works only when
    /// decimals are allowed.
    /// </summary>
    public class NumberPad : Form
    {
        private readonly TextBox target;
        private readonly bool allowDecimal;
        private readonly int maximum;

        /// <summary>
        /// True until the first key, which then replaces the opening text.
        /// </summary>
        private bool replace = true;

        private TextBox display;
        private TableLayoutPanel keys;
        private Button okButton;
        private Button cancelButton;

        public NumberPad(TextBox target, bool allowDecimal, int maximum)
        {
            this.target = target;
            this.allowDecimal = allowDecimal;
            this.maximum = maximum;

            InitializeComponent();

            display.Text = target.Text;
        }

        private void Append(string key)
        {
            // While replace is true the candidate is just the key, so the opening text is dropped
            // rather than extended.
            string text = (replace ? string.Empty : display.Text) + key;

            // A lone or trailing point is accepted as typed; the digits after it are checked.
            bool accepted = key == "."
                ? allowDecimal && text.IndexOf('.') == text.Length - 1
                : decimal.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal value) && value <= maximum;

            // With maximum 100 and display "10", key "0" gives "100" and is kept, while a further
            // "0" gives "1000" and is ignored. A second point, as in "1.5.", fails because the
            // first '.' is no longer the last character. A rejected key leaves replace unchanged.
            if (accepted)
            {
                display.Text = text;
                replace = false;
            }
        }

        private void Key_Click(object sender, EventArgs e)
        {
            Append(((Button)sender).Text);
        }

        private void Back_Click(object sender, EventArgs e)
        {
            // Backspace counts as the first key, so later digits append to what it leaves instead
            // of replacing it.
            replace = false;
            if (display.Text.Length > 0)
            {
                display.Text = display.Text.Substring(0, display.Text.Length - 1);
            }
        }

        private void Clear_Click(object sender, EventArgs e)
        {
            // Clearing also ends replace mode, so the next key appends to the empty display.
            replace = false;
            display.Text = string.Empty;
        }

        /// <summary>
        /// Runs before the form closes with OK through the button's DialogResult. Cancel has no
        /// handler, so the target box is left untouched.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            target.Text = display.Text;
        }

        /// <summary>
        /// Adds the button to the next free cell of the keys table; a null handler attaches no
        /// click action, as for Cancel.
        /// </summary>
        private Button AddKey(string text, EventHandler click)
        {
            var button = new Button();
            button.Dock = DockStyle.Fill;
            button.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            button.Text = text;
            button.Click += click;
            keys.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// The 3-by-5 table holds exactly the fifteen keys, filled row by row: 7 8 9, 4 5 6, 1 2 3,
        /// then point, 0 and back, then C, Cancel and OK. The point key is disabled when decimals
        /// are not allowed, matching the check in Append.
        /// </summary>
        private void InitializeComponent()
        {
            display = new TextBox();
            keys = new TableLayoutPanel();
            keys.SuspendLayout();
            SuspendLayout();
            // 
            // display
            // 
            display.Dock = DockStyle.Top;
            display.Font = new Font("Segoe UI", 20.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            display.ReadOnly = true;
            display.TabStop = false;
            display.TextAlign = HorizontalAlignment.Right;
            // 
            // keys
            // 
            keys.ColumnCount = 3;
            keys.RowCount = 5;
            for (int i = 0; i < keys.ColumnCount; i++)
            {
                keys.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / keys.ColumnCount));
            }
            for (int i = 0; i < keys.RowCount; i++)
            {
                keys.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / keys.RowCount));
            }
            keys.Dock = DockStyle.Fill;
            foreach (string digit in new[] { "7", "8", "9", "4", "5", "6", "1", "2", "3" })
            {
                AddKey(digit, Key_Click);
            }
            AddKey(".", Key_Click).Enabled = allowDecimal;
            AddKey("0", Key_Click);
            AddKey("←", Back_Click);
            AddKey("C", Clear_Click);
            cancelButton = AddKey("Cancel", null);
            cancelButton.DialogResult = DialogResult.Cancel;
            okButton = AddKey("OK", Ok_Click);
            okButton.DialogResult = DialogResult.OK;
            // 
            // NumberPad
            // 
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(300, 400);
            Controls.Add(keys);
            Controls.Add(display);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NumberPad";
            ShowInTaskbar = false;
            Text = "Enter a number";
            keys.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
