/*
 * Describes a colour theme for the interface as plain Color properties for fixed states and
 * dictionaries that map a valve state, error level, display condition or blink phase to a colour
 * or image. Blink dictionaries are keyed by bool, so a caller alternating a flag picks the colour
 * for each phase; they start with both phases Transparent until filled in. ThemeChangeEventArgs
 * pairs a Theme with an Override flag as event data. Many setters are internal or private, so only
 * code in this assembly assigns them, while dictionary contents stay open to change through the
 * getters.
 */
using Norvator.Common.Data;
using Norvator.Common.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Norvator.Common.UI.Themes
{
    /// <summary>
    /// Event data that pairs a Theme with an Override flag; both can be set by any caller.
    /// </summary>
    public class ThemeChangeEventArgs : EventArgs
    {
        public Theme Theme { get; set; }
        public bool Override { get; set; }
    }

    public class Theme
    {
        public string Name { get; set; }

        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color SelectedDetailItemColor { get; set; }

        public Color ValueBoxForeColor { get; set; }
        public Color ValueBoxBackColor { get; set; }

        public Color SidebarHeaderSelectedBackColor { get; set; }
        public Color SidebarHeaderSelectedForeColor { get; set; }

        public Color PreppedValveBackColor { get; set; }
        public Color PreppedValveForeColor { get; set; }

        public Color ValveOpenBackColor { get; set; }
        public Color ValveOpenForeColor { get; set; }

        public Color ValveClosedBackColor { get; set; }
        public Color ValveClosedForeColor { get; set; }

        public Color MeterForeColor { get; set; }
        public Color MeterBackColor { get; set; }

        public Color CommandedSpeedRunningForeColor { get; set; }
        public Color CommandedSpeedRunningBackColor { get; set; }

        /// <summary>
        /// Builds a fresh two-entry map with false and true both Transparent, so each blink
        /// property gets its own instance and a change to one does not show up in the others;
        /// indexing either key never throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<bool, Color> EmptyBlinkColor()
        {
            return new Dictionary<bool, Color>() { { false, Color.Transparent }, { true, Color.Transparent } };
        }

        /// <summary>
        /// Unlike the later blink maps this setter is public, so a caller can replace the whole
        /// map; a replacement missing one of the two keys makes lookups of that phase throw.
        /// </summary>
        public Dictionary<bool, Color> StartCountDownForeColor { get; set; } = EmptyBlinkColor();

        public Dictionary<bool, Color> StartCountDownBackColor { get; set; } = EmptyBlinkColor();

        /// <summary>
        /// Internal setters let only this assembly assign these; left unassigned, a Color is
        /// default(Color), which is Color.Empty, not a named colour.
        /// </summary>
        public Color IdlingBackColor { get; internal set; }
        public Color IdlingForeColor { get; internal set; }

        public Color StatusBackColor { get; internal set; }
        public Color StatusForeColor { get; internal set; }

        public Color PressureMinIndicator { get; internal set; }
        public Color PressureMinIndicatorCruiseActive { get; internal set; }
        public Color PressureMaxIndicator { get; internal set; }
        public Color PressureMaxIndicatorCruiseActive { get; internal set; }

        public Color PressureMinIndicatorStroke { get; internal set; }
        public Color PressureMinIndicatorCruiseActiveStroke { get; internal set; }
        public Color PressureMaxIndicatorStroke { get; internal set; }
        public Color PressureMaxIndicatorCruiseActiveStroke { get; internal set; }

        public Color RPMIndicator { get; internal set; }
        public Color RPMIndicatorStroke { get; internal set; }

        public Color PressureOutDropThreshold { get; internal set; }
        public Color PressureOutMax { get; internal set; }

        /// <summary>
        /// These start empty, unlike the blink maps, so indexing with a ValveButtonTypeState throws
        /// until an entry is added; the private setter fixes the instance, but any caller can still
        /// change its contents.
        /// </summary>
        public Dictionary<ValveButtonTypeState, Color> OpenValveForeColors { get; private set; } = new Dictionary<ValveButtonTypeState, Color>();
        public Dictionary<ValveButtonTypeState, Color> OpenValveBackColors { get; private set; } = new Dictionary<ValveButtonTypeState, Color>();
        public Dictionary<ValveButtonTypeState, Color> ClosedValveForeColors { get; private set; } = new Dictionary<ValveButtonTypeState, Color>();
        public Dictionary<ValveButtonTypeState, Color> ClosedValveBackColors { get; private set; } = new Dictionary<ValveButtonTypeState, Color>();

        /// <summary>
        /// Starts empty and holds images by reference; Theme has no Dispose, so it does not release
        /// them.
        /// </summary>
        public Dictionary<bool, Image> SoundIcons { get; private set; } = new Dictionary<bool, Image>();

        /// <summary>
        /// Returns the readonly backing field, so callers can add or replace per-level Message
        /// entries but cannot swap the dictionary itself.
        /// </summary>
        public Dictionary<ErrorLevel, Message> Messages
        {
            get { return messages; }
        }

        /// <summary>
        /// One foreground and background colour pair, stored per ErrorLevel in Messages.
        /// </summary>
        public class Message
        {
            public Color ForeColor { get; set; }
            public Color BackColor { get; set; }
        }

        readonly Dictionary<ErrorLevel, Message> messages = new Dictionary<ErrorLevel, Message>();

        /// <summary>
        /// Private setters here, unlike StartCountDown, so callers change these only by writing the
        /// true and false entries in place.
        /// </summary>
        public Dictionary<bool, Color> StartingBackColor { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> StartingForeColor { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> CommandedToStopBackColor { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> CommandedToStopForeColor { get; private set; } = EmptyBlinkColor();

        /// <summary>
        /// Stopped and Cruising are single colours while the states around them are blink maps, so
        /// these are read without a phase flag.
        /// </summary>
        public Color StoppedBackColor { get; internal set; }
        public Color StoppedForeColor { get; internal set; }
        public Dictionary<bool, Color> StoppingBackColor { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> StoppingForeColor { get; private set; } = EmptyBlinkColor();

        public Dictionary<bool, Color> GoingToIdleBackColor { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> GoingToIdleForeColor { get; private set; } = EmptyBlinkColor();

        public Dictionary<bool, Color> GoingToRunBackColor { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> GoingToRunForeColor { get; private set; } = EmptyBlinkColor();

        public Dictionary<bool, Color> GoingToCruiseBackColor { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> GoingToCruiseForeColor { get; private set; } = EmptyBlinkColor();

        public Dictionary<bool, Color> UpdatingBackColor { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> UpdatingForeColor { get; private set; } = EmptyBlinkColor();

        public Color CruisingBackColor { get; internal set; }
        public Color CruisingForeColor { get; internal set; }

        public Dictionary<bool, Color> CommandedToIdleBackColor { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> CommandedToIdleForeColor { get; private set; } = EmptyBlinkColor();

        public Color DialogBorderColor { get; internal set; }
        public Color DialogBackColor { get; internal set; }
        public Color DialogForeColor { get; internal set; }

        public Color TutorialBackColor { get; internal set; }
        public Color TutorialForeColor { get; internal set; }

        /// <summary>
        /// Starts empty and is keyed by DisplayConditionState from the Data namespace, so a state
        /// with no entry throws when indexed.
        /// </summary>
        public Dictionary<Data.DisplayConditionState, Color> MetricValues { get; private set; } = new Dictionary<Data.DisplayConditionState, Color>();

        public Color ProgramUpdateButtonForeColor { get; internal set; }
        public Color ProgramUpdateButtonBackColor { get; internal set; }

        public Color MenuBackColor { get; internal set; }
        public Color MenuForeColor { get; internal set; }

        /// <summary>
        /// Blink pairs for pressure indicators, with fill and stroke kept in separate maps as with
        /// the fixed PressureMin and PressureMax colours above.
        /// </summary>
        public Dictionary<bool, Color> PressureIndicatorColorBlink { get; private set; } = EmptyBlinkColor();
        public Dictionary<bool, Color> PressureIndicatorStrokeBlink { get; private set; } = EmptyBlinkColor();
    }
}
