using System;
using System.Windows.Forms;

namespace Norvator.BC1gui.Diagnostics
{
    /// <summary>
    /// The program's log and the radio's state. Closing only hides it, so it can be shown again.
    /// </summary>
    public partial class DebugWindow : Form
    {
        public DebugWindow()
        {
            InitializeComponent();
            logFileLabel.Text = "Log file: " + Program.LogFilePath;
        }

        private void DebugWindow_Load(object sender, EventArgs e)
        {
            Program.ListBoxLogger.Attach(logList);
            refreshTimer.Start();
        }

        /// <summary>
        /// The radio's properties change on its own threads, so the grid is read again each second.
        /// </summary>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            if (Program.radio == null || !Visible)
            {
                return;
            }
            if (radioGrid.SelectedObject != Program.radio.RadioInfo)
            {
                radioGrid.SelectedObject = Program.radio.RadioInfo;
            }
            radioGrid.Refresh();
        }

        private void DebugWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
