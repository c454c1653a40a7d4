/*
 * Shows the single most severe active error from Program.Errors as centred text on a background
 * coloured by its severity, or a blank, transparent label when none is active. The constructor and
 * SetError both rebuild the sorted list and then redraw it, so the display follows the global
 * error collection rather than the arguments passed in.
 */
using Norvator.Common.Errors;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI.Controls
{
	public partial class MessageLabel : UserControl, IThemeable
	{
		private List<Error> activeErrors = new List<Error>();
		private int viewingIndex;

		public bool ThemeExempt { get; set; } = true;

		public MessageLabel()
		{
			InitializeComponent();
			RecomputeErrorList();
			DisplayErrors();
		}

		public void SetError(ErrorCollection collection, Error error)
		{
			if (InvokeRequired)
			{
				// Re-posts the call to the UI thread without waiting, because the list and the
				// label may only be touched from that thread.
				BeginInvoke(new MethodInvoker(delegate { SetError(collection, error); }));
				return;
			}
			RecomputeErrorList();
			DisplayErrors();
		}

		private void DisplayErrors()
		{
			if (activeErrors.Count == 0)
			{
				message.Text = string.Empty;
				message.BackColor = System.Drawing.Color.Transparent;
				return;
			}
			// viewingIndex starts at 0, so the first, most severe entry is the one shown.
			if (viewingIndex == 0)
			{
				message.Text = activeErrors[0].Condition.GetDescription();
				message.BackColor = SeverityColour(activeErrors[0].Severity);
			}
		}

		private System.Drawing.Color SeverityColour(ErrorLevel severity)
		{
			switch (severity)
			{
				case ErrorLevel.Debug:
					return System.Drawing.Color.Transparent;

				case ErrorLevel.Information:
					return System.Drawing.Color.CadetBlue;

				case ErrorLevel.Warning:
					return System.Drawing.Color.Yellow;

				case ErrorLevel.Error:
					return System.Drawing.Color.Red;

				default:
					return System.Drawing.Color.Transparent;
			}
		}

		private void RecomputeErrorList()
		{
			activeErrors.Clear();
			foreach (Error e in Program.Errors)
			{
				if (e.Active)
				{
					activeErrors.Add(e);
				}
			}
			activeErrors.Sort(Sort);
		}

		private int Sort(Error a, Error b)
		{
			// The arguments are swapped so that higher severity sorts first, and ties fall back to
			// ascending condition order.
			int result = b.Severity.CompareTo(a.Severity);
			if (result != 0)
			{
				return result;
			}
			return a.Condition.CompareTo(b.Condition);
		}

		public void ApplyTheme(Theme theme)
		{
		}
	}
}
