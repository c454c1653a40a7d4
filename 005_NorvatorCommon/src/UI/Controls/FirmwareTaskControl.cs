/*
 * Shows one firmware task as a row: an on/off slider bound to the task's Enabled property, the
 * task name, and a progress bar. SetTask has to run before any handler fires, since every handler
 * reads the task it stores. It subscribes to the task's progress and property changes and to its
 * sequence's state changes. Each handler re-runs itself on the UI thread through Invoke when
 * raised on another thread. The slider is usable only while the sequence is inactive, and the bar
 * resets when the task becomes inactive or fails.
 */
using Norvator.Common.Firmware.Tasks;
using Norvator.Common.Utils;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    public partial class FirmwareTaskControl : UserControl
    {
        /// <summary>
        /// Raised on the UI thread after the slider has been updated to match a change of the
        /// task's Enabled property.
        /// </summary>
        public event EventHandler TaskEnabledChanged;

        private IFirmwareTask task;

        public FirmwareTaskControl()
        {
            InitializeComponent();
        }

        internal void SetTask(IFirmwareTask task)
        {
            this.task = task;
            label.Text = task.Name;
            enabledCheck.BindCheckBox(task, "Enabled");
            task.Progress += Task_Progress;
            task.PropertyChanged += Task_PropertyChanged;
            task.Sequence.PropertyChanged += Sequence_PropertyChanged;
        }

        private void Sequence_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the raising thread until this call finishes on the UI thread.
                Invoke((MethodInvoker)delegate
                {
                    Sequence_PropertyChanged(sender, e);
                });
            }
            else
            {
                if (e.PropertyName == nameof(FirmwareTaskSequence.State))
                {
                    bool enabled = (task.Sequence.State == FirmwareTaskSequence.SequenceState.Inactive);
                    if (enabled != enabledCheck.Enabled)
                    {
                        enabledCheck.Enabled = enabled;
                    }
                }
            }
        }

        private void Task_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate
                {
                    Task_PropertyChanged(sender, e);
                });
            }
            else
            {
                if (e.PropertyName == nameof(IFirmwareTask.Enabled))
                {
                    enabledCheck.Checked = task.Enabled;
                    TaskEnabledChanged?.Invoke(this, new EventArgs());
                }
                else if (e.PropertyName == nameof(IFirmwareTask.State))
                {
                    // Only the inactive and error states reset the bar; other states leave it for
                    // Task_Progress to drive.
                    if ((task.State == FirmwareTaskState.Inactive) || (task.State == FirmwareTaskState.Error))
                    {
                        progressBar.Value = 0;
                        progressBar.Style = ProgressBarStyle.Continuous;
                    }
                }
            }
        }

        private void Task_Progress(object sender, FirmwareTaskProgressEventArgs args)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate
                {
                    Task_Progress(sender, args);
                });
            }
            else
            {
                if (args.Indeterminate)
                {
                    progressBar.Style = ProgressBarStyle.Marquee;
                }
                else
                {
                    // Progress is rounded, then clamped to the bar's range, because setting Value
                    // outside that range throws. For example, 100.6 rounds to 101 and becomes 100
                    // with the default 0–100 range.
                    int progress = (int) Math.Round(args.Progress);
                    if (progress > progressBar.Maximum)
                    {
                        progress = progressBar.Maximum;
                    }
                    else if (progress < progressBar.Minimum)
                    {
                        progress = progressBar.Minimum;
                    }
                    progressBar.Value = progress;
                    progressBar.Style = ProgressBarStyle.Continuous;
                }
            }
        }
    }
}
