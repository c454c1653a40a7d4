namespace Norvator.BC2configurator.UI
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.actionPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.saveButton = new System.Windows.Forms.Button();
			this.importButton = new System.Windows.Forms.Button();
			this.exportButton = new System.Windows.Forms.Button();
			this.exitButton = new System.Windows.Forms.Button();
			this.tabs = new System.Windows.Forms.TabControl();
			this.settingsTab = new System.Windows.Forms.TabPage();
			this.settingsGrid = new System.Windows.Forms.PropertyGrid();
			this.pumpsTab = new System.Windows.Forms.TabPage();
			this.ruleList = new Norvator.Common.UI.Controls.TouchFlowLayoutPanel();
			this.pumpTop = new System.Windows.Forms.Panel();
			this.dataPointPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.showInMainCheck = new System.Windows.Forms.CheckBox();
			this.showInSidebarCheck = new System.Windows.Forms.CheckBox();
			this.showInSummaryCheck = new System.Windows.Forms.CheckBox();
			this.addRuleButton = new System.Windows.Forms.Button();
			this.dataPointList = new System.Windows.Forms.ListBox();
			this.pumpGrid = new System.Windows.Forms.PropertyGrid();
			this.pumpListPanel = new System.Windows.Forms.Panel();
			this.pumpList = new System.Windows.Forms.ListBox();
			this.pumpButtons = new System.Windows.Forms.FlowLayoutPanel();
			this.addPumpButton = new System.Windows.Forms.Button();
			this.copyPumpButton = new System.Windows.Forms.Button();
			this.removePumpButton = new System.Windows.Forms.Button();
			this.computationsTab = new System.Windows.Forms.TabPage();
			this.computationPumps = new System.Windows.Forms.CheckedListBox();
			this.computationGrid = new System.Windows.Forms.PropertyGrid();
			this.computationListPanel = new System.Windows.Forms.Panel();
			this.computationList = new System.Windows.Forms.ListBox();
			this.computationButtons = new System.Windows.Forms.FlowLayoutPanel();
			this.addComputationButton = new System.Windows.Forms.Button();
			this.removeComputationButton = new System.Windows.Forms.Button();
			this.actionPanel.SuspendLayout();
			this.tabs.SuspendLayout();
			this.settingsTab.SuspendLayout();
			this.pumpsTab.SuspendLayout();
			this.pumpTop.SuspendLayout();
			this.dataPointPanel.SuspendLayout();
			this.pumpListPanel.SuspendLayout();
			this.pumpButtons.SuspendLayout();
			this.computationsTab.SuspendLayout();
			this.computationListPanel.SuspendLayout();
			this.computationButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// actionPanel
			// 
			this.actionPanel.Controls.Add(this.saveButton);
			this.actionPanel.Controls.Add(this.importButton);
			this.actionPanel.Controls.Add(this.exportButton);
			this.actionPanel.Controls.Add(this.exitButton);
			this.actionPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.actionPanel.Name = "actionPanel";
			this.actionPanel.Padding = new System.Windows.Forms.Padding(4);
			this.actionPanel.Size = new System.Drawing.Size(1280, 64);
			// 
			// saveButton
			// 
			this.saveButton.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(150, 50);
			this.saveButton.Text = "Save";
			this.saveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// importButton
			// 
			this.importButton.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.importButton.Name = "importButton";
			this.importButton.Size = new System.Drawing.Size(150, 50);
			this.importButton.Text = "Import";
			this.importButton.Click += new System.EventHandler(this.ImportButton_Click);
			// 
			// exportButton
			// 
			this.exportButton.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.exportButton.Name = "exportButton";
			this.exportButton.Size = new System.Drawing.Size(150, 50);
			this.exportButton.Text = "Export";
			this.exportButton.Click += new System.EventHandler(this.ExportButton_Click);
			// 
			// exitButton
			// 
			this.exitButton.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.exitButton.Name = "exitButton";
			this.exitButton.Size = new System.Drawing.Size(150, 50);
			this.exitButton.Text = "Exit";
			this.exitButton.Click += new System.EventHandler(this.ExitButton_Click);
			// 
			// tabs
			// 
			this.tabs.Controls.Add(this.settingsTab);
			this.tabs.Controls.Add(this.pumpsTab);
			this.tabs.Controls.Add(this.computationsTab);
			this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabs.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			this.tabs.SelectedIndexChanged += new System.EventHandler(this.Tabs_SelectedIndexChanged);
			// 
			// settingsTab
			// 
			this.settingsTab.Controls.Add(this.settingsGrid);
			this.settingsTab.Name = "settingsTab";
			this.settingsTab.Text = "Settings";
			// 
			// settingsGrid
			// 
			this.settingsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.settingsGrid.Name = "settingsGrid";
			this.settingsGrid.ToolbarVisible = false;
			// 
			// pumpsTab
			// 
			this.pumpsTab.Controls.Add(this.ruleList);
			this.pumpsTab.Controls.Add(this.pumpTop);
			this.pumpsTab.Name = "pumpsTab";
			this.pumpsTab.Text = "Pumps";
			// 
			// ruleList
			// 
			this.ruleList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ruleList.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.ruleList.Name = "ruleList";
			this.ruleList.WrapContents = false;
			// 
			// pumpTop
			// 
			this.pumpTop.Controls.Add(this.dataPointPanel);
			this.pumpTop.Controls.Add(this.dataPointList);
			this.pumpTop.Controls.Add(this.pumpGrid);
			this.pumpTop.Controls.Add(this.pumpListPanel);
			this.pumpTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pumpTop.Name = "pumpTop";
			this.pumpTop.Size = new System.Drawing.Size(1272, 360);
			// 
			// dataPointPanel
			// 
			this.dataPointPanel.Controls.Add(this.showInMainCheck);
			this.dataPointPanel.Controls.Add(this.showInSidebarCheck);
			this.dataPointPanel.Controls.Add(this.showInSummaryCheck);
			this.dataPointPanel.Controls.Add(this.addRuleButton);
			this.dataPointPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataPointPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.dataPointPanel.Name = "dataPointPanel";
			this.dataPointPanel.Padding = new System.Windows.Forms.Padding(8);
			// 
			// showInMainCheck
			// 
			this.showInMainCheck.AutoSize = true;
			this.showInMainCheck.Name = "showInMainCheck";
			this.showInMainCheck.Text = "Show in main view";
			// 
			// showInSidebarCheck
			// 
			this.showInSidebarCheck.AutoSize = true;
			this.showInSidebarCheck.Name = "showInSidebarCheck";
			this.showInSidebarCheck.Text = "Show in sidebar";
			// 
			// showInSummaryCheck
			// 
			this.showInSummaryCheck.AutoSize = true;
			this.showInSummaryCheck.Name = "showInSummaryCheck";
			this.showInSummaryCheck.Text = "Show in summary";
			// 
			// addRuleButton
			// 
			this.addRuleButton.Margin = new System.Windows.Forms.Padding(3, 16, 3, 3);
			this.addRuleButton.Name = "addRuleButton";
			this.addRuleButton.Size = new System.Drawing.Size(150, 44);
			this.addRuleButton.Text = "Add rule";
			this.addRuleButton.Click += new System.EventHandler(this.AddRuleButton_Click);
			// 
			// dataPointList
			// 
			this.dataPointList.Dock = System.Windows.Forms.DockStyle.Left;
			this.dataPointList.IntegralHeight = false;
			this.dataPointList.Name = "dataPointList";
			this.dataPointList.Size = new System.Drawing.Size(300, 360);
			this.dataPointList.SelectedIndexChanged += new System.EventHandler(this.DataPointList_SelectedIndexChanged);
			// 
			// pumpGrid
			// 
			this.pumpGrid.Dock = System.Windows.Forms.DockStyle.Left;
			this.pumpGrid.HelpVisible = false;
			this.pumpGrid.Name = "pumpGrid";
			this.pumpGrid.Size = new System.Drawing.Size(420, 360);
			this.pumpGrid.ToolbarVisible = false;
			this.pumpGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PumpGrid_PropertyValueChanged);
			// 
			// pumpListPanel
			// 
			this.pumpListPanel.Controls.Add(this.pumpList);
			this.pumpListPanel.Controls.Add(this.pumpButtons);
			this.pumpListPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.pumpListPanel.Name = "pumpListPanel";
			this.pumpListPanel.Size = new System.Drawing.Size(300, 360);
			// 
			// pumpList
			// 
			this.pumpList.DisplayMember = "NameAndID";
			this.pumpList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pumpList.IntegralHeight = false;
			this.pumpList.Name = "pumpList";
			this.pumpList.SelectedIndexChanged += new System.EventHandler(this.PumpList_SelectedIndexChanged);
			// 
			// pumpButtons
			// 
			this.pumpButtons.Controls.Add(this.addPumpButton);
			this.pumpButtons.Controls.Add(this.copyPumpButton);
			this.pumpButtons.Controls.Add(this.removePumpButton);
			this.pumpButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pumpButtons.Name = "pumpButtons";
			this.pumpButtons.Size = new System.Drawing.Size(300, 56);
			// 
			// addPumpButton
			// 
			this.addPumpButton.Name = "addPumpButton";
			this.addPumpButton.Size = new System.Drawing.Size(90, 44);
			this.addPumpButton.Text = "Add";
			this.addPumpButton.Click += new System.EventHandler(this.AddPumpButton_Click);
			// 
			// copyPumpButton
			// 
			this.copyPumpButton.Name = "copyPumpButton";
			this.copyPumpButton.Size = new System.Drawing.Size(90, 44);
			this.copyPumpButton.Text = "Copy";
			this.copyPumpButton.Click += new System.EventHandler(this.CopyPumpButton_Click);
			// 
			// removePumpButton
			// 
			this.removePumpButton.Name = "removePumpButton";
			this.removePumpButton.Size = new System.Drawing.Size(90, 44);
			this.removePumpButton.Text = "Remove";
			this.removePumpButton.Click += new System.EventHandler(this.RemovePumpButton_Click);
			// 
			// computationsTab
			// 
			this.computationsTab.Controls.Add(this.computationPumps);
			this.computationsTab.Controls.Add(this.computationGrid);
			this.computationsTab.Controls.Add(this.computationListPanel);
			this.computationsTab.Name = "computationsTab";
			this.computationsTab.Text = "Computations";
			// 
			// computationPumps
			// 
			this.computationPumps.CheckOnClick = true;
			this.computationPumps.DisplayMember = "NameAndID";
			this.computationPumps.Dock = System.Windows.Forms.DockStyle.Fill;
			this.computationPumps.IntegralHeight = false;
			this.computationPumps.Name = "computationPumps";
			this.computationPumps.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ComputationPumps_ItemCheck);
			// 
			// computationGrid
			// 
			this.computationGrid.Dock = System.Windows.Forms.DockStyle.Left;
			this.computationGrid.HelpVisible = false;
			this.computationGrid.Name = "computationGrid";
			this.computationGrid.Size = new System.Drawing.Size(420, 600);
			this.computationGrid.ToolbarVisible = false;
			this.computationGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.ComputationGrid_PropertyValueChanged);
			// 
			// computationListPanel
			// 
			this.computationListPanel.Controls.Add(this.computationList);
			this.computationListPanel.Controls.Add(this.computationButtons);
			this.computationListPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.computationListPanel.Name = "computationListPanel";
			this.computationListPanel.Size = new System.Drawing.Size(360, 600);
			// 
			// computationList
			// 
			this.computationList.DisplayMember = "ShortInfo";
			this.computationList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.computationList.IntegralHeight = false;
			this.computationList.Name = "computationList";
			this.computationList.SelectedIndexChanged += new System.EventHandler(this.ComputationList_SelectedIndexChanged);
			// 
			// computationButtons
			// 
			this.computationButtons.Controls.Add(this.addComputationButton);
			this.computationButtons.Controls.Add(this.removeComputationButton);
			this.computationButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.computationButtons.Name = "computationButtons";
			this.computationButtons.Size = new System.Drawing.Size(360, 56);
			// 
			// addComputationButton
			// 
			this.addComputationButton.Name = "addComputationButton";
			this.addComputationButton.Size = new System.Drawing.Size(90, 44);
			this.addComputationButton.Text = "Add";
			this.addComputationButton.Click += new System.EventHandler(this.AddComputationButton_Click);
			// 
			// removeComputationButton
			// 
			this.removeComputationButton.Name = "removeComputationButton";
			this.removeComputationButton.Size = new System.Drawing.Size(90, 44);
			this.removeComputationButton.Text = "Remove";
			this.removeComputationButton.Click += new System.EventHandler(this.RemoveComputationButton_Click);
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(1200, 760);
			this.Controls.Add(this.tabs);
			this.Controls.Add(this.actionPanel);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "BC2 Configurator";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			this.actionPanel.ResumeLayout(false);
			this.tabs.ResumeLayout(false);
			this.settingsTab.ResumeLayout(false);
			this.pumpsTab.ResumeLayout(false);
			this.pumpTop.ResumeLayout(false);
			this.dataPointPanel.ResumeLayout(false);
			this.dataPointPanel.PerformLayout();
			this.pumpListPanel.ResumeLayout(false);
			this.pumpButtons.ResumeLayout(false);
			this.computationsTab.ResumeLayout(false);
			this.computationListPanel.ResumeLayout(false);
			this.computationButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.FlowLayoutPanel actionPanel;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Button importButton;
		private System.Windows.Forms.Button exportButton;
		private System.Windows.Forms.Button exitButton;
		private System.Windows.Forms.TabControl tabs;
		private System.Windows.Forms.TabPage settingsTab;
		private System.Windows.Forms.PropertyGrid settingsGrid;
		private System.Windows.Forms.TabPage pumpsTab;
		private Norvator.Common.UI.Controls.TouchFlowLayoutPanel ruleList;
		private System.Windows.Forms.Panel pumpTop;
		private System.Windows.Forms.FlowLayoutPanel dataPointPanel;
		private System.Windows.Forms.CheckBox showInMainCheck;
		private System.Windows.Forms.CheckBox showInSidebarCheck;
		private System.Windows.Forms.CheckBox showInSummaryCheck;
		private System.Windows.Forms.Button addRuleButton;
		private System.Windows.Forms.ListBox dataPointList;
		private System.Windows.Forms.PropertyGrid pumpGrid;
		private System.Windows.Forms.Panel pumpListPanel;
		private System.Windows.Forms.ListBox pumpList;
		private System.Windows.Forms.FlowLayoutPanel pumpButtons;
		private System.Windows.Forms.Button addPumpButton;
		private System.Windows.Forms.Button copyPumpButton;
		private System.Windows.Forms.Button removePumpButton;
		private System.Windows.Forms.TabPage computationsTab;
		private System.Windows.Forms.CheckedListBox computationPumps;
		private System.Windows.Forms.PropertyGrid computationGrid;
		private System.Windows.Forms.Panel computationListPanel;
		private System.Windows.Forms.ListBox computationList;
		private System.Windows.Forms.FlowLayoutPanel computationButtons;
		private System.Windows.Forms.Button addComputationButton;
		private System.Windows.Forms.Button removeComputationButton;
	}
}
