/*
 * Provides four stacked buttons, FAV 1 to FAV 4, as public fields for the host to wire, and
 * colours them from the theme current at construction.
 */
using System.Drawing;
using System.Windows.Forms;
using Norvator.Common.UI.Themes;

namespace Norvator.Common.UI.Forms
{
    /// <summary>
    /// Drop-down content of the output dialog's "Save Preset..." button: one button per favourite
    /// slot. The host handles the clicks.
    /// </summary>
    public class SaveOutputPresetMenu : UserControl
    {
        public Button fav1Button;
        public Button fav2Button;
        public Button fav3Button;
        public Button fav4Button;

        public SaveOutputPresetMenu()
        {
            InitializeComponent();

            // The theme is read only once, here, so a later theme change does not recolour a menu
            // that already exists.
            var theme = ThemeCollection.CurrentTheme;
            BackColor = theme.DialogBackColor;
            foreach (Button button in new[] { fav1Button, fav2Button, fav3Button, fav4Button })
            {
                button.ForeColor = theme.ForeColor;
                button.BackColor = theme.BackColor;
            }
        }

        /// <summary>
        /// Buttons are 50 high with 4 between them, so their tops run 4, 58, 112 and 166. The
        /// 148-wide, 220-high size leaves a 4-pixel margin around the stack.
        /// </summary>
        private void InitializeComponent()
        {
            fav1Button = new Button();
            fav2Button = new Button();
            fav3Button = new Button();
            fav4Button = new Button();
            SuspendLayout();
            // 
            // fav1Button
            // 
            fav1Button.FlatStyle = FlatStyle.Flat;
            fav1Button.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            fav1Button.Location = new Point(4, 4);
            fav1Button.Name = "fav1Button";
            fav1Button.Size = new Size(140, 50);
            fav1Button.TabIndex = 0;
            fav1Button.Text = "FAV 1";
            // 
            // fav2Button
            // 
            fav2Button.FlatStyle = FlatStyle.Flat;
            fav2Button.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            fav2Button.Location = new Point(4, 58);
            fav2Button.Name = "fav2Button";
            fav2Button.Size = new Size(140, 50);
            fav2Button.TabIndex = 1;
            fav2Button.Text = "FAV 2";
            // 
            // fav3Button
            // 
            fav3Button.FlatStyle = FlatStyle.Flat;
            fav3Button.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            fav3Button.Location = new Point(4, 112);
            fav3Button.Name = "fav3Button";
            fav3Button.Size = new Size(140, 50);
            fav3Button.TabIndex = 2;
            fav3Button.Text = "FAV 3";
            // 
            // fav4Button
            // 
            fav4Button.FlatStyle = FlatStyle.Flat;
            fav4Button.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            fav4Button.Location = new Point(4, 166);
            fav4Button.Name = "fav4Button";
            fav4Button.Size = new Size(140, 50);
            fav4Button.TabIndex = 3;
            fav4Button.Text = "FAV 4";
            // 
            // SaveOutputPresetMenu
            // 
            Controls.Add(fav1Button);
            Controls.Add(fav2Button);
            Controls.Add(fav3Button);
            Controls.Add(fav4Button);
            Name = "SaveOutputPresetMenu";
            Size = new Size(148, 220);
            ResumeLayout(false);
        }
    }
}
