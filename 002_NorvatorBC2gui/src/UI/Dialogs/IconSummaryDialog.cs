/*
 * Builds a scrollable, top-down list that explains an icon's states from an IIconSummarizable. The
 * list shows a heading, the current state, another heading, then every state not marked
 * SkipSummary. Each entry is a row with a 48×42 picture and a label; the label holds the
 * description followed by bulleted tips and is wrapped at TEXT_WIDTH. The entry is bold when
 * highlighted. OnLoad then places the window relative to the mouse, which is why StartPosition is
 * Manual.
 */
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Forms;
using Norvator.Common.UI.Themes;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI.Dialogs
{
    /// <summary>
    /// Explains a status icon: its current state first, then every state it can show, each with
    /// what to check. Opens under the mouse.
    /// </summary>
    public class IconSummaryDialog : ShadowForm
    {
        /// <summary>
        /// The largest width of an entry's label, in pixels. Because MaximumSize has height 0, a
        /// long text wraps and grows downward instead of getting wider than this.
        /// </summary>
        private const int TEXT_WIDTH = 440;

        private Label titleLabel;
        private FlowLayoutPanel itemsPanel;
        private FlowLayoutPanel buttonPanel;
        private Button closeButton;

        public IconSummaryDialog(IIconSummarizable item)
        {
            InitializeComponent();

            // The icon type name serves as both the window caption and the visible title.
            Text = item.IconTypeName;
            titleLabel.Text = item.IconTypeName;

            AddHeading("Current state");
            AddItem(item.CurrentIconSummary);
            AddHeading("All states");
            foreach (IconSummaryItem summary in item.IconSummaries)
            {
                if (!summary.SkipSummary)
                {
                    AddItem(summary);
                }
            }

            Theme theme = ThemeCollection.CurrentTheme;
            SetDialogColors(theme, theme.DialogBorderColor, closeButton);
        }

        private void AddHeading(string text)
        {
            itemsPanel.Controls.Add(new Label
            {
                AutoSize = true,
                Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0),
                Margin = new Padding(0, 8, 0, 4),
                Text = text
            });
        }

        private void AddItem(IconSummaryItem summary)
        {
            string text = summary.Description;
            // Each tip goes on a new line with a bullet. For example, a description and two tips
            // give three lines.
            foreach (string tip in summary.Tips)
            {
                text += Environment.NewLine + "\u2022 " + tip;
            }

            // WrapContents false keeps the picture and the text side by side even when the text is
            // long.
            FlowLayoutPanel row = new FlowLayoutPanel
            {
                AutoSize = true,
                Margin = new Padding(0, 0, 0, 8),
                WrapContents = false
            };
            row.Controls.Add(new PictureBox
            {
                Image = summary.Image,
                Size = new Size(48, 42),
                SizeMode = PictureBoxSizeMode.StretchImage
            });
            row.Controls.Add(new Label
            {
                AutoSize = true,
                Font = summary.Highlighted ? new Font(Font, FontStyle.Bold) : Font,
                MaximumSize = new Size(TEXT_WIDTH, 0),
                Text = text
            });
            itemsPanel.Controls.Add(row);
        }

        /// <summary>
        /// Centred under the mouse, kept inside the screen the mouse is on.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Point mouse = Cursor.Position;
            Rectangle area = Screen.FromPoint(mouse).WorkingArea;
            // Centres the window on the mouse horizontally, clamped to the working area. For
            // example, with an area spanning 0 to 1920, Width 564 and mouse X 1800: 1800−282=1518
            // is more than 1920−564=1356, so left becomes 1356.
            int left = Math.Max(area.Left, Math.Min(mouse.X - Width / 2, area.Right - Width));
            // The top edge sits at the mouse Y. It is pushed up when the bottom would leave the
            // working area, but never above the area's top.
            int top = Math.Max(area.Top, Math.Min(mouse.Y, area.Bottom - Height));
            Location = new Point(left, top);
        }

        private void InitializeComponent()
        {
            titleLabel = new Label();
            itemsPanel = new FlowLayoutPanel();
            buttonPanel = new FlowLayoutPanel();
            closeButton = new Button();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // titleLabel
            // 
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            titleLabel.Height = 48;
            titleLabel.Padding = new Padding(12, 0, 12, 0);
            titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // itemsPanel
            // 
            itemsPanel.AutoScroll = true;
            itemsPanel.Dock = DockStyle.Fill;
            itemsPanel.FlowDirection = FlowDirection.TopDown;
            itemsPanel.Padding = new Padding(12, 0, 12, 0);
            itemsPanel.WrapContents = false;
            // 
            // buttonPanel
            // 
            buttonPanel.Controls.Add(closeButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 72;
            buttonPanel.Padding = new Padding(8);
            // 
            // closeButton
            // 
            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.FlatStyle = FlatStyle.Flat;
            closeButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            closeButton.Size = new Size(130, 48);
            closeButton.Text = "Close";
            // 
            // IconSummaryDialog
            // 
            CancelButton = closeButton;
            ClientSize = new Size(560, 520);
            Controls.Add(itemsPanel);
            Controls.Add(buttonPanel);
            Controls.Add(titleLabel);
            Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Padding = new Padding(2);
            Name = "IconSummaryDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
