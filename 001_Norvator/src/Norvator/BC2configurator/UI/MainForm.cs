using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Norvator.BC2configurator.UI.Controls;
using Norvator.Common.Data;
using Norvator.Common.Utils;

namespace Norvator.BC2configurator.UI
{
	/// <summary>
	/// The configurator's window: the collection's own settings, the pumps with their data points
	/// and display rules, and the computations, plus Save, Import, Export and Exit. All edits go
	/// straight into Program.PumpCollection; only Save writes it to disk.
	/// </summary>
	public partial class MainForm : Form
	{
		/// <summary>
		/// The collection as last loaded or saved, so closing can tell whether there are changes.
		/// Null after an import at start, which counts as unsaved.
		/// </summary>
		private string savedSnapshot;

		/// <summary>
		/// Set while Program.ImportConfig runs: on a file it cannot load it calls Application.Exit,
		/// and this form refuses that close so the program goes on with the previous configuration.
		/// </summary>
		private bool importing;

		/// <summary>
		/// Set while a list item is re-assigned to refresh its text, which raises the list's
		/// SelectedIndexChanged without a new selection.
		/// </summary>
		private bool refreshing;

		public MainForm()
		{
			InitializeComponent();

			// Full screen covers the screen itself rather than maximizing, as BC2gui does, since
			// maximizing a borderless window is left to the window manager.
			if (!Program.WindowedMode)
			{
				FormBorderStyle = FormBorderStyle.None;
				StartPosition = FormStartPosition.Manual;
				Bounds = Screen.PrimaryScreen.Bounds;
			}

			ruleList.SubscribeToEvents(Program.MouseFilter);

			// The boxes write to the selected data point themselves: under Mono a binding taken out
			// by DataBindings.Clear still writes, so each data point shown would take the boxes' state.
			showInMainCheck.CheckedChanged += (s, e) => { if (SelectedDataPoint != null) SelectedDataPoint.ShowInMain = showInMainCheck.Checked; };
			showInSidebarCheck.CheckedChanged += (s, e) => { if (SelectedDataPoint != null) SelectedDataPoint.ShowInSidebar = showInSidebarCheck.Checked; };
			showInSummaryCheck.CheckedChanged += (s, e) => { if (SelectedDataPoint != null) SelectedDataPoint.ShowInSummary = showInSummaryCheck.Checked; };

			savedSnapshot = Program.ImportSuccess ? null : Snapshot();
			ShowCollection();
		}

		private Pump SelectedPump
		{
			get { return pumpList.SelectedItem as Pump; }
		}

		private DataPoint SelectedDataPoint
		{
			get { return SelectedPump == null || dataPointList.SelectedIndex < 0 ? null : SelectedPump.AllDataPoints[dataPointList.SelectedIndex]; }
		}

		private CompositeDataPoint SelectedComputation
		{
			get { return computationList.SelectedItem as CompositeDataPoint; }
		}

		private static string Snapshot()
		{
			using (var stream = new MemoryStream())
			{
				Program.PumpCollection.Write(stream);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		#region Showing the collection

		private void ShowCollection()
		{
			settingsGrid.SelectedObject = new StoredSettingsView(Program.PumpCollection);
			ShowPumps(Program.PumpCollection.Pumps.Count > 0 ? Program.PumpCollection.Pumps[0] : null);
			ShowComputations(Program.PumpCollection.Computations.Count > 0 ? Program.PumpCollection.Computations[0] : null);
		}

		private void ShowPumps(Pump selected)
		{
			pumpList.Items.Clear();
			foreach (Pump pump in Program.PumpCollection.Pumps)
			{
				pumpList.Items.Add(pump);
			}
			pumpList.SelectedItem = selected;
			if (selected == null)
			{
				ShowPump(null);
			}
		}

		private void ShowPump(Pump pump)
		{
			pumpGrid.SelectedObject = pump == null ? null : new StoredSettingsView(pump);
			copyPumpButton.Enabled = removePumpButton.Enabled = pump != null;

			dataPointList.Items.Clear();
			if (pump != null)
			{
				foreach (DataPoint dp in pump.AllDataPoints)
				{
					dataPointList.Items.Add(dp.ID.GetDescription());
				}
			}
			if (dataPointList.Items.Count > 0)
			{
				dataPointList.SelectedIndex = 0;
			}
			else
			{
				ShowDataPoint(null);
			}
		}

		private void ShowDataPoint(DataPoint dp)
		{
			foreach (CheckBox box in new[] { showInMainCheck, showInSidebarCheck, showInSummaryCheck })
			{
				box.Enabled = dp != null;
			}
			addRuleButton.Enabled = dp != null;

			ruleList.SuspendLayout();
			while (ruleList.Controls.Count > 0)
			{
				ruleList.Controls[0].Dispose();
			}

			if (dp != null)
			{
				showInMainCheck.Checked = dp.ShowInMain;
				showInSidebarCheck.Checked = dp.ShowInSidebar;
				showInSummaryCheck.Checked = dp.ShowInSummary;
				foreach (DisplayRule rule in dp.Rules)
				{
					AddRuleRow(dp, rule);
				}
			}
			ruleList.ResumeLayout();
		}

		/// <summary>
		/// The row joins the form before Bind, since its drop-downs fill only once they have a
		/// binding context.
		/// </summary>
		private void AddRuleRow(DataPoint dp, DisplayRule rule)
		{
			var row = new DataPointDisplayConditionControl();
			ruleList.Controls.Add(row);
			row.Bind(Program.PumpCollection, dp, rule);
			row.OnDelete += RuleRow_OnDelete;
		}

		private void ShowComputations(CompositeDataPoint selected)
		{
			computationList.Items.Clear();
			foreach (CompositeDataPoint comp in Program.PumpCollection.Computations)
			{
				computationList.Items.Add(comp);
			}
			computationList.SelectedItem = selected;
			if (selected == null)
			{
				ShowComputation(null);
			}
		}

		private void ShowComputation(CompositeDataPoint comp)
		{
			computationGrid.SelectedObject = comp == null ? null : new StoredSettingsView(comp);
			removeComputationButton.Enabled = computationPumps.Enabled = comp != null;

			refreshing = true;
			computationPumps.Items.Clear();
			if (comp != null)
			{
				foreach (Pump pump in Program.PumpCollection.Pumps)
				{
					computationPumps.Items.Add(pump, comp.PumpUniqueIDs.Contains(pump.UniqueID));
				}
			}
			refreshing = false;
		}

		/// <summary>
		/// Re-assigns the selected item so the list shows its changed name.
		/// </summary>
		private void RefreshSelectedText(ListBox list)
		{
			if (list.SelectedIndex >= 0)
			{
				refreshing = true;
				list.Items[list.SelectedIndex] = list.SelectedItem;
				refreshing = false;
			}
		}

		#endregion

		#region Pumps, data points and rules

		private void PumpList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!refreshing)
			{
				ShowPump(SelectedPump);
			}
		}

		private void PumpGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			RefreshSelectedText(pumpList);
		}

		private void AddPumpButton_Click(object sender, EventArgs e)
		{
			AddPump(Program.PumpCollection.CreateNew());
		}

		private void CopyPumpButton_Click(object sender, EventArgs e)
		{
			AddPump(Program.PumpCollection.CreateCopy(SelectedPump));
		}

		private void AddPump(Pump pump)
		{
			Program.PumpCollection.Add(pump);
			ShowPumps(pump);
			ShowComputation(SelectedComputation);
		}

		private void RemovePumpButton_Click(object sender, EventArgs e)
		{
			Pump pump = SelectedPump;
			if (Program.ParticipatesInCompositeData(pump))
			{
				MessageBox.Show(this, pump.Name + " is used by a computation. Take it out of the computation before removing it.",
					"Remove Pump", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			ShowPumps(Program.PumpCollection.Remove(pump));
			ShowComputation(SelectedComputation);
		}

		private void DataPointList_SelectedIndexChanged(object sender, EventArgs e)
		{
			ShowDataPoint(SelectedDataPoint);
		}

		private void AddRuleButton_Click(object sender, EventArgs e)
		{
			DataPoint dp = SelectedDataPoint;
			var rule = new DisplayRule(dp.Units);
			dp.Rules.Add(rule);
			AddRuleRow(dp, rule);
		}

		private void RuleRow_OnDelete(object sender, DataPointDisplayConditionControlDeletedEventArgs e)
		{
			e.DataPoint.Rules.Remove(e.Rule);
			((Control)sender).Dispose();
		}

		/// <summary>
		/// Computations may have changed on their tab, and a rule row offers Calc only for those
		/// present when it was bound, so the rows are rebuilt.
		/// </summary>
		private void Tabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (tabs.SelectedTab == pumpsTab)
			{
				ShowDataPoint(SelectedDataPoint);
			}
		}

		#endregion

		#region Computations

		private void ComputationList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!refreshing)
			{
				ShowComputation(SelectedComputation);
			}
		}

		/// <summary>
		/// A computation's result is in its data type's primary unit, so choosing the type sets the
		/// unit too.
		/// </summary>
		private void ComputationGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			CompositeDataPoint comp = SelectedComputation;
			if (e.ChangedItem.PropertyDescriptor.Name == "ID")
			{
				DataUnits[] allowed = DataPoint.AllowedUnits(comp.ID);
				comp.Units = allowed.Length > 0 ? allowed[0] : DataUnits.None;
				computationGrid.Refresh();
			}
			RefreshSelectedText(computationList);
		}

		private void AddComputationButton_Click(object sender, EventArgs e)
		{
			var comp = new CompositeDataPoint { Type = CompositeType.Sum };
			Program.PumpCollection.Computations.Add(comp);
			ShowComputations(comp);
		}

		private void RemoveComputationButton_Click(object sender, EventArgs e)
		{
			int index = computationList.SelectedIndex;
			Program.PumpCollection.Computations.RemoveAt(index);
			var computations = Program.PumpCollection.Computations;
			ShowComputations(computations.Count == 0 ? null : computations[Math.Min(index, computations.Count - 1)]);
		}

		private void ComputationPumps_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (refreshing)
			{
				return;
			}
			CompositeDataPoint comp = SelectedComputation;
			string id = ((Pump)computationPumps.Items[e.Index]).UniqueID;
			if (e.NewValue == CheckState.Checked)
			{
				if (!comp.PumpUniqueIDs.Contains(id))
				{
					comp.PumpUniqueIDs.Add(id);
				}
			}
			else
			{
				comp.PumpUniqueIDs.Remove(id);
			}
			RefreshSelectedText(computationList);
		}

		#endregion

		#region Save, import, export, exit

		internal void SaveConfig()
		{
			ValidateChildren();
			Program.SaveConfig();
			savedSnapshot = Snapshot();
		}

		/// <summary>
		/// A file that cannot be read leaves the current configuration in place.
		/// </summary>
		internal void ImportConfig(string fileName)
		{
			PumpCollection previous = Program.PumpCollection;
			importing = true;
			try
			{
				Program.ImportConfig(fileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Error importing configuration:\r\n\r\n" + ex.Message, "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				importing = false;
			}

			// Program has already told the user why the load failed.
			if (Program.PumpCollection == null)
			{
				Program.PumpCollection = previous;
			}
			ShowCollection();
		}

		internal void ExportConfig(string fileName)
		{
			ValidateChildren();
			try
			{
				Program.ExportConfig(fileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Error exporting configuration:\r\n\r\n" + ex.Message, "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			SaveConfig();
		}

		private void ImportButton_Click(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog { Filter = "Configuration (*.bconfig)|*.bconfig" })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					ImportConfig(dialog.FileName);
				}
			}
		}

		private void ExportButton_Click(object sender, EventArgs e)
		{
			using (var dialog = new SaveFileDialog { Filter = "Configuration (*.bconfig)|*.bconfig", DefaultExt = "bconfig" })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					ExportConfig(dialog.FileName);
				}
			}
		}

		private void ExitButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void MainForm_Shown(object sender, EventArgs e)
		{
			if (Program.ImportSuccess)
			{
				MessageBox.Show(this, "The imported configuration is loaded but not saved yet. Press Save to keep it.",
					"Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (importing)
			{
				e.Cancel = true;
				return;
			}

			ValidateChildren();
			if (Snapshot() != savedSnapshot)
			{
				switch (MessageBox.Show(this, "Save the changes to the configuration?", "Exit", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
				{
					case DialogResult.Yes:
						SaveConfig();
						break;
					case DialogResult.Cancel:
						e.Cancel = true;
						break;
				}
			}
		}

		#endregion

		protected override void WndProc(ref Message m)
		{
			// A second start broadcasts WM_SHOWME before it exits.
			if (m.Msg == NativeMethods.WM_SHOWME)
			{
				ShowMe();
			}
			base.WndProc(ref m);
		}

		private void ShowMe()
		{
			if (WindowState == FormWindowState.Minimized)
			{
				WindowState = FormWindowState.Normal;
			}

			// make our form jump to the top of everything, then set TopMost back
			bool top = TopMost;
			TopMost = true;
			TopMost = top;
			Activate();
		}
	}
}
