/*
 * Builds a vertical stack of large flat buttons for program-level actions, all hidden at first by
 * SetupButton. ActionButton hides Button.Click with its own event, so adding a handler through an
 * ActionButton reference also makes that button visible. The update button is a plain Button, and
 * it appears only through ShowUpdate. ApplyTheme colours the menu and every button, then gives the
 * update button its own colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Norvator.Common.UI.Themes;

namespace Norvator.Common.UI.Forms
{
    /// <summary>
    /// The ☰ menu's content, shown in a CustomContextContainer. A program wires the buttons it
    /// needs; a button shows only once its Click has a handler, so programs that offer fewer actions
    /// show fewer buttons. Update shows only while ShowUpdate(true) is in force.
    /// </summary>
    public class ProgramActionsMenu : UserControl, IThemeable
    {
        /// <summary>
        /// A menu button that becomes visible when something subscribes to its Click.
        /// </summary>
        public class ActionButton : Button
        {
            /// <summary>
            /// This event hides the base event rather than overriding it. A handler added through a
            /// Button or Control reference reaches base.Click directly and leaves the button
            /// hidden.
            /// </summary>
            public new event EventHandler Click
            {
                add
                {
                    base.Click += value;
                    Visible = true;
                }
                // Removing a handler does not hide the button again, even when no handlers are
                // left.
                remove
                {
                    base.Click -= value;
                }
            }
        }

        private FlowLayoutPanel panel;
        public Button updateButton;
        public ActionButton connectionButton;
        public ActionButton aboutButton;
        public ActionButton exitAndConfigButton;
        public ActionButton exitButton;

        public ProgramActionsMenu()
        {
            InitializeComponent();
        }

        public bool ThemeExempt { get; set; }

        public void ShowUpdate(bool show)
        {
            updateButton.Visible = show;
        }

        public void ApplyTheme(Theme theme)
        {
            // An exempt menu keeps whatever colours it already has, such as the white and black
            // set in InitializeComponent.
            if (ThemeExempt)
            {
                return;
            }

            BackColor = theme.MenuBackColor;
            ForeColor = theme.MenuForeColor;
            foreach (Control c in panel.Controls)
            {
                c.BackColor = theme.MenuBackColor;
                c.ForeColor = theme.MenuForeColor;
            }
            // Set after the loop so the update button's own colours replace the menu colours it
            // has just received.
            updateButton.BackColor = theme.ProgramUpdateButtonBackColor;
            updateButton.ForeColor = theme.ProgramUpdateButtonForeColor;
        }

        /// <summary>
        /// The doubled ampersand in "Exit &amp;&amp; Config" displays as a single '&amp;', since a
        /// lone one would mark a keyboard mnemonic.
        /// </summary>
        private void InitializeComponent()
        {
            panel = new FlowLayoutPanel();
            updateButton = new Button();
            connectionButton = new ActionButton();
            aboutButton = new ActionButton();
            exitAndConfigButton = new ActionButton();
            exitButton = new ActionButton();
            panel.SuspendLayout();
            SuspendLayout();
            // 
            // panel
            // 
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.Controls.Add(updateButton);
            panel.Controls.Add(connectionButton);
            panel.Controls.Add(aboutButton);
            panel.Controls.Add(exitAndConfigButton);
            panel.Controls.Add(exitButton);
            panel.FlowDirection = FlowDirection.TopDown;
            panel.Location = new Point(0, 0);
            panel.Margin = new Padding(0);
            panel.Padding = new Padding(4);
            panel.WrapContents = false;
            // 
            // buttons
            // 
            SetupButton(updateButton, "Update");
            SetupButton(connectionButton, "Connection");
            SetupButton(aboutButton, "About");
            SetupButton(exitAndConfigButton, "Exit && Config");
            SetupButton(exitButton, "Exit");
            // 
            // ProgramActionsMenu
            // 
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.White;
            Controls.Add(panel);
            ForeColor = Color.Black;
            Margin = new Padding(0);
            Name = "ProgramActionsMenu";
            panel.ResumeLayout(false);
            panel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private static void SetupButton(Button button, string text)
        {
            button.FlatStyle = FlatStyle.Flat;
            button.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            button.Margin = new Padding(4);
            button.Size = new Size(260, 70);
            button.Text = text;
            button.TextAlign = ContentAlignment.MiddleLeft;
            // Every button starts hidden; it becomes visible later through an ActionButton handler
            // or through ShowUpdate.
            button.Visible = false;
        }
    }
}
