/*
 * Edits one display rule of a data point as a single row of controls. Bind stores the pump
 * collection, data point and rule, then shows the rule's condition, evaluation and constraint. It
 * binds the value and tolerance text boxes to the rule and wires the drop-downs to write changes
 * back into it. ConfigureControls runs again whenever the evaluation or the Value/Calc slider
 * changes; it shows or hides controls, reorders them in the flow panel and resizes the row to fit.
 * The slider switches the rule between a typed value and a computation with the data point's ID,
 * copying that computation's units. The delete button raises OnDelete with the bound rule and data
 * point.
 */
using Norvator.BC2configurator.Properties;
using Norvator.Common.Data;
using Norvator.Common.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.BC2configurator.UI.Controls
{
	/// <summary>
	/// Carries the rule and data point the deleted row was bound to, so an OnDelete handler can
	/// tell which rule the row showed.
	/// </summary>
	internal class DataPointDisplayConditionControlDeletedEventArgs : EventArgs
	{
		public DisplayRule Rule { get; set; }
		public DataPoint DataPoint { get; set; }

		public DataPointDisplayConditionControlDeletedEventArgs(DisplayRule rule, DataPoint datapoint)
		{
			Rule = rule;
			DataPoint = datapoint;
		}
	}

	internal partial class DataPointDisplayConditionControl : UserControl
	{
		/// <summary>
		/// Null until Bind runs; ConfigureControls checks it so it does nothing before binding.
		/// </summary>
		Common.Data.PumpCollection collection;
		Common.Data.DisplayRule rule;
		Common.Data.DataPoint datapoint;

		Common.Utils.ErrorDisplay errorProvider = new Common.Utils.ErrorDisplay();
		internal event DataPointDisplayConditionControlDeleted OnDelete;

		internal DataPointDisplayConditionControl()
		{
			InitializeComponent();

			conditionBox.DataSource = new List<DisplayCondition>
			{
				DisplayCondition.Default, DisplayCondition.WithinRange,
				DisplayCondition.Warning, DisplayCondition.AudibleWarning,
				DisplayCondition.Danger
			};

			// Assigning this DataSource can fire EvaluationBox_SelectedIndexChanged before Bind
			// has run, which is why ConfigureControls returns early while collection is null.
			evaluationBox.DataSource = new List<DisplayEvaluation>
			{
				DisplayEvaluation.Default, DisplayEvaluation.Equal,
				DisplayEvaluation.NotEqual, DisplayEvaluation.GreaterThan,
				DisplayEvaluation.GreaterThanOrEqualTo, DisplayEvaluation.LessThan,
				DisplayEvaluation.LessThanOrEqualTo
			};

			constraintBox.DataSource = new List<DisplayConstraint>
			{
				DisplayConstraint.Default,
				DisplayConstraint.Running
			};
		}

		internal void Bind(Common.Data.PumpCollection collection, Common.Data.DataPoint datapoint, Common.Data.DisplayRule rule)
		{
			this.collection = collection;
			this.rule = rule;
			this.datapoint = datapoint;

			// The initial selections are set before the SelectedValueChanged handlers below are
			// attached, so showing the rule does not write its values back into it.
			conditionBox.SelectedItem = rule.Condition;
			evaluationBox.SelectedItem = rule.Evaluation;
			constraintBox.SelectedItem = rule.Constraint;
			constraintBox.DropDownWidth = Common.Utils.ComboBoxHelper.DropDownWidth(constraintBox);

			AppHelper.BindTextBox(valueBox, rule, "Value", ValidateValue);
			AppHelper.AssignEnterClickHandler(valueBox, EditNumber);

			AppHelper.BindTextBox(toleranceBox, rule, "Tolerance", ValidateValue);
			AppHelper.AssignEnterClickHandler(toleranceBox, EditNumber);

			this.conditionBox.SelectedValueChanged += (s, e) => { rule.Condition = (DisplayCondition)this.conditionBox.SelectedItem; };
			this.evaluationBox.SelectedValueChanged += (s, e) => { rule.Evaluation = (DisplayEvaluation)this.evaluationBox.SelectedItem; };
			this.constraintBox.SelectedValueChanged += (s, e) => { rule.Constraint = (DisplayConstraint)this.constraintBox.SelectedItem; };

			// calcComboBox gets a data source only when some computation shares the data point's
			// ID; otherwise ConfigureControls keeps the slider hidden.
			if (HasCompositeDataSources())
			{
				this.calcComboBox.DisplayMember = "ShortInfo";
				this.calcComboBox.ValueMember = "UniqueID";
				this.calcComboBox.DataSource = collection.Computations.FindAll(x => x.ID == datapoint.ID);
				AppHelper.BindDropDownValue(this.calcComboBox, rule, "CompositeSource");

				// this does not raise the event
				if (!string.IsNullOrWhiteSpace(rule.CompositeSource))
				{
					this.compositeCheck.CheckedChanged -= SliderCheckBox1_CheckedChanged;
					this.compositeCheck.Checked = true;
					this.compositeCheck.CheckedChanged += SliderCheckBox1_CheckedChanged;
				}

				this.calcComboBox.DropDownWidth = Common.Utils.ComboBoxHelper.DropDownWidth(calcComboBox);
			}

			unitLabel.Text = Common.Utils.EnumExtensions.GetDescription(rule.Units);
			// Runs last because it needs collection and datapoint, which are set above.
			ConfigureControls();
		}

		/// <summary>
		/// Enter handler for both numeric boxes. The box turns yellow while the NumberPad dialog is
		/// open, and the finally block restores its colour even if the dialog throws.
		/// </summary>
		private void EditNumber(object sender, EventArgs e)
		{
			TextBox box = sender as TextBox;
			Color original = box.BackColor;

			try
			{
				box.BackColor = Color.Yellow;
				using (var form = new Common.UI.Forms.NumberPad(box, false, 32767))
				{
					form.StartPosition = FormStartPosition.CenterParent;
					form.ShowDialog();
				}
			}
			finally
			{
				box.BackColor = original;
			}
		}

		private void ValidateValue(object sender, ConvertEventArgs e)
		{
			Binding binding = sender as Binding;

			// On success, the parsed int replaces the text for the binding and the error is
			// cleared. Otherwise e.Value stays the raw string and the box shows an error. For
			// example, "12" becomes 12, while "1.5" fails.
			if (int.TryParse((string)e.Value, out int value))
			{
				e.Value = value;
				errorProvider.SetError(binding.Control, string.Empty);
			}
			else
			{
				errorProvider.SetError(binding.Control, "Value must be a number.");
			}
		}

		private void EvaluationBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ConfigureControls();
		}

		private void ConfigureControls()
		{
			if (collection == null)
			{
				return;
			}

			// Default evaluation means no comparison, so the slider, calcComboBox, valueBox and
			// tolerance panel are all hidden.
			bool isEvaluating = (DisplayEvaluation)this.evaluationBox.SelectedItem != DisplayEvaluation.Default;

			this.compositeCheck.Visible = isEvaluating && HasCompositeDataSources();
			this.calcComboBox.Visible = isEvaluating && this.compositeCheck.Visible && this.compositeCheck.Checked;
			this.valueBox.Visible = !this.calcComboBox.Visible && isEvaluating;
			this.toleranceAndUnits.Visible = isEvaluating;

			// Sets a fixed visual order whatever the designer order is: constraintBox moves ahead
			// of evaluationBox, and controls that are not indexed here end up after the indexed
			// ones.
			int index = 0;
			flowLayoutPanel1.Controls.SetChildIndex(this.delete, index++);
			flowLayoutPanel1.Controls.SetChildIndex(this.conditionBox, index++);
			flowLayoutPanel1.Controls.SetChildIndex(this.ifLabel, index++);
			flowLayoutPanel1.Controls.SetChildIndex(this.constraintBox, index++);
			flowLayoutPanel1.Controls.SetChildIndex(this.evaluationBox, index++);

			if (this.compositeCheck.Visible)
			{
				flowLayoutPanel1.Controls.SetChildIndex(this.compositeCheck, index++);
			}

			if (this.calcComboBox.Visible)
			{
				flowLayoutPanel1.Controls.SetChildIndex(this.calcComboBox, index++);
			}
			else
			{
				flowLayoutPanel1.Controls.SetChildIndex(this.valueBox, index++);
			}

			flowLayoutPanel1.Controls.SetChildIndex(this.toleranceAndUnits, index++);

			// for some reason the WinForms designer can't handle this.Width
			// so set the width here programmatically
			int width = 0;
			// Sums the margins and widths of the visible children only; the delete button alone
			// adds 3 + 52 + 8 = 63.
			foreach (Control control in this.flowLayoutPanel1.Controls)
			{
				if (control.Visible)
				{
					width += control.Margin.Left + control.Width + control.Margin.Right;
				}
			}
			this.Width = width;
		}

		private bool HasCompositeDataSources()
		{
			return collection.Computations.Exists(x => x.ID == datapoint.ID);
		}

		private void SliderCheckBox1_CheckedChanged(object sender, EventArgs e)
		{
			ConfigureControls();

			if (this.compositeCheck.Checked)
			{
				// Picks the first computation when none is selected, so turning Calc on gives the
				// rule a source whenever the list has any entries.
				if (calcComboBox.SelectedIndex == -1)
				{
					calcComboBox.SelectedIndex = 0;
				}
				if (calcComboBox.SelectedItem is CompositeDataPoint comp)
				{
					rule.CompositeSource = comp.UniqueID;
					rule.Units = comp.Units;
				}
			}
			else
			{
				// Turning Calc off restores the data point's own units and drops the link to the
				// computation.
				rule.Units = datapoint.Units;
				rule.CompositeSource = null;
			}

			unitLabel.Text = Common.Utils.EnumExtensions.GetDescription(rule.Units);
		}

		private void delete_Click(object sender, EventArgs e)
		{
			// This method only raises the event; it leaves the row and the rule in place.
			OnDelete?.Invoke(this, new DataPointDisplayConditionControlDeletedEventArgs(this.rule, this.datapoint));
		}
	}
}
