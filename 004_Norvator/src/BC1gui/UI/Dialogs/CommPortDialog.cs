using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace Norvator.BC1gui.UI.Dialogs
{
    /// <summary>
    /// Asks for the radio's serial port: the ports found, or any name typed in. The port used
    /// last is offered first.
    /// </summary>
    public partial class CommPortDialog : Form
    {
        public CommPortDialog()
        {
            InitializeComponent();

            portBox.Items.AddRange(SerialPort.GetPortNames());
            portBox.Text = Properties.Settings.Default.RadioPort;
        }

        public string SelectedPortName
        {
            get { return portBox.Text.Trim(); }
        }
    }
}
