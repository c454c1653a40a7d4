/*
 * Builds one pump's sidebar card: a name header, a stack of ValueLabel readings for the pump's
 * sidebar data points, and a right-to-left strip of four connection icons. The constructor sizes
 * the card to fit its readings and subscribes to Program.OnBlink. On each tick the icons blink and
 * the header is recoloured from the pump's command state. Clicking a card deselects every
 * PumpControl and SummaryControl sibling before selecting it, and each selection change re-themes
 * the card and raises OnSelected with its pump.
 */
using Norvator.Common.Data;
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Themes;
using System;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI.Controls
{
	public partial class PumpControl : BaseControl, IThemeable, IClickable
	{
		/// <summary>
		/// Content height used when the pump has no sidebar data points, so the card keeps some
		/// height below the name.
		/// </summary>
		private const int EMPTY_PADDING = 24;
		private bool selected;
		private Pump pump;
		public bool Selected
		{
			get
			{
				return selected;
			}
			set
			{
				if (selected != value)
				{
					selected = value;

					// Re-theming on a change swaps the card between the selected and status colour
					// sets, and the event fires only when the value actually flips.
					ApplyTheme(ThemeCollection.CurrentTheme);

					OnSelected(this, new PumpSelectedEventArgs(pump));
				}
			}
		}

		/// <summary>
		/// An empty delegate is attached up front so OnSelected can be raised without a null check.
		/// </summary>
		public event Selected OnSelected = delegate { };

		public PumpControl(Pump pump) : base()
		{
			InitializeComponent();

			this.pump = pump;

			pumpLabelName.Text = pump.Name;
			int height = 0;
			int width = 0;
			int index = 0;

			radioIcon.Pump = pump;
			cellIcon.Pump = pump;
			satIcon.Pump = pump;
			internetIcon.Pump = pump;

			// Any icon's visibility change triggers a reorder, which keeps the fixed order
			// whichever icons are shown.
			radioIcon.VisibleChanged += CommIcon_VisibleChanged;
			cellIcon.VisibleChanged += CommIcon_VisibleChanged;
			satIcon.VisibleChanged += CommIcon_VisibleChanged;
			internetIcon.VisibleChanged += CommIcon_VisibleChanged;

			foreach (DataPoint dp in pump.SidebarDataPoints)
			{
				index++;

				ValueLabel v = new ValueLabel(dp, pump);
				flowLayoutPanel.Controls.Add(v);

				// The last reading gets bottom spacing and the others get right spacing. For
				// example, three 100x30 labels give height 30+30+(30+10)=100 and width max(110,
				// 110, 100)=110, so ClientSize becomes (110, name height + 100).
				if (pump.SidebarDataPointCount == index)
					v.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
				else
					v.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);

				height += v.Height + v.Margin.Top + v.Margin.Bottom;
				int outerWidth = v.Width + v.Margin.Left + v.Margin.Right;

				if (outerWidth > width)
					width = outerWidth;
			}

			// With no readings, height becomes EMPTY_PADDING while width stays 0.
			if (index == 0)
			{
				height = EMPTY_PADDING;
			}

			ClientSize = new System.Drawing.Size(width, pumpLabelName.Height + height);

			Program.OnBlink += Program_OnBlink;
		}

		private void CommIcon_VisibleChanged(object sender, EventArgs e)
		{
			OrderCommIcons();
		}

		private void OrderCommIcons()
		{
			// The strip flows right to left, so index 0 (internet) sits rightmost and radio sits
			// leftmost.
			statusbar.Controls.SetChildIndex(radioIcon, 3);
			statusbar.Controls.SetChildIndex(cellIcon, 2);
			statusbar.Controls.SetChildIndex(satIcon, 1);
			statusbar.Controls.SetChildIndex(internetIcon, 0);
		}

		private void Program_OnBlink(object sender, EventArgs e)
		{
			radioIcon.Blink();
			cellIcon.Blink();
			satIcon.Blink();
			internetIcon.Blink();
			SetCommandColors();
		}

		public void ControlClicked()
		{
			// While the parent TouchFlowLayoutPanel has DoTouchScroll set, clicks are ignored.
			if ((Parent is TouchFlowLayoutPanel tflp) && tflp.DoTouchScroll)
				return;
			if (!Selected)
			{
				// Every sibling is cleared first, and this card is among them with its value
				// already false. Only cards that were selected raise OnSelected, and this one then
				// raises it with its own pump.
				for (int x = 0; x < Parent.Controls.Count; x++)
				{
					if (Parent.Controls[x] is PumpControl child)
						child.Selected = false;
					if (Parent.Controls[x] is SummaryControl summary)
						summary.Selected = false;
				}
				Selected = true;
			}
		}

		public bool ThemeExempt { get; set; }

		public void ApplyTheme(Theme theme)
		{
			if (ThemeExempt)
				return;

			if (Selected)
			{
				ForeColor = theme.SidebarHeaderSelectedForeColor;
				BackColor = theme.SidebarHeaderSelectedBackColor;
			}
			else
			{
				ForeColor = theme.StatusForeColor;
				BackColor = theme.StatusBackColor;
			}

			// The readings are themed with the passed theme, but SetCommandColors reads
			// ThemeCollection.CurrentTheme for the header.
			foreach (Control control in flowLayoutPanel.Controls)
			{
				if (control is IThemeable themeable)
					themeable.ApplyTheme(theme);
			}
			SetCommandColors();
		}

		private void SetCommandColors()
		{
			// Resetting the text first stops the S-, C- and I- prefixes from stacking on repeated
			// blink ticks.
			pumpLabelName.Text = pump.Name;

			if (pump.UpdateRequested)
			{
				// Blinking states index their colours by Program.Blink. Because Program_OnBlink
				// reruns this method on each tick, those headers change with it, while steady
				// states such as stopped or cruising keep one colour.
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.UpdatingBackColor[Program.Blink];
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.UpdatingForeColor[Program.Blink];
			}
			else if (pump.CommandedToStart && !pump.Starting)
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.StartingBackColor[Program.Blink];
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.StartingForeColor[Program.Blink];
			}
			else if (pump.Starting)
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.StartCountDownBackColor[Program.Blink];
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.StartCountDownForeColor[Program.Blink];
			}
			// In this chain, stopping and stopped outrank commanded speed, cruise and idle;
			// selection colours show only when no state of either chain applies.
			if (pump.GoingToStop)
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.StoppingBackColor[Program.Blink];
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.StoppingForeColor[Program.Blink];
			}
			else if (pump.Stop)
			{
				pumpLabelName.Text = $"S-{pump.Name}";
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.StoppedBackColor;
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.StoppedForeColor;
			}
			else if (pump.CommandedRPM > 0 && !pump.EngineAtCommandedSpeed)
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.GoingToRunBackColor[Program.Blink];
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.GoingToRunForeColor[Program.Blink];
			}
			else if (pump.CommandedRPM > 0 && pump.EngineAtCommandedSpeed)
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.CommandedSpeedRunningBackColor;
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.CommandedSpeedRunningForeColor;
			}
			else if (pump.CommandedToCruise && !pump.AutoCruise)
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.GoingToCruiseBackColor[Program.Blink];
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.GoingToCruiseForeColor[Program.Blink];
			}
			else if (pump.AutoCruise)
			{
				pumpLabelName.Text = $"C-{pump.Name}";
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.CruisingBackColor;
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.CruisingForeColor;
			}
			else if (pump.GoingToIdle)
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.GoingToIdleBackColor[Program.Blink];
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.GoingToIdleForeColor[Program.Blink];
			}
			else if (pump.CommandedToIdle && !pump.Idle)
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.CommandedToIdleBackColor[Program.Blink];
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.CommandedToIdleForeColor[Program.Blink];
			}
			else if (pump.Idle)
			{
				pumpLabelName.Text = $"I-{pump.Name}";
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.IdlingBackColor;
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.IdlingForeColor;
			}
			else if (pump.UpdateRequested || pump.CommandedToStart || pump.Starting)
			{
				// The updating or starting colours set above stay.
			}
			else if (Selected)
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.SidebarHeaderSelectedBackColor;
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.SidebarHeaderSelectedForeColor;
			}
			else
			{
				pumpLabelName.BackColor = ThemeCollection.CurrentTheme.StatusBackColor;
				pumpLabelName.ForeColor = ThemeCollection.CurrentTheme.StatusForeColor;
			}
		}
	}
}
