/*
 * Builds four color schemes for the user interface and keeps one of them as the current scheme.
 * The four are a normal light and dark pair and an HC light and dark pair, and all are exposed
 * through public static properties. The static constructor calls the four private builders once,
 * then makes the normal light scheme current. Each builder fills one Theme through a single object
 * initializer, drawing on the palette fields, SystemColors and ColorHelper.ChangeBrightness.
 * InitTheme later picks the current scheme from a name and a highContrast flag. Every builder
 * returns early when its theme already exists, so each Theme instance is built once and then
 * shared.
 */
using Norvator.Common.Data;
using Norvator.Common.Utils;
using System.Drawing;

namespace Norvator.Common.UI.Themes
{
    /// <summary>
    /// All state lives in static members, so there is one shared set of schemes per application
    /// domain. The class has no instance members, so an instance gives access to nothing beyond the
    /// statics.
    /// </summary>
    public class ThemeCollection
    {
        /// <summary>
        /// Normal dark scheme, named "Dark" and built mostly on SystemColors.ControlDarkDark and
        /// ControlLight. Only CreateThemeDark assigns it, so it is non-null once the static
        /// constructor has finished.
        /// </summary>
        public static Theme ThemeDark { get; private set; }
        /// <summary>
        /// Normal light scheme, named "Light" and built mostly on SystemColors.ControlLight and
        /// ControlDarkDark. CurrentTheme holds it until InitTheme or an outside assignment replaces
        /// it.
        /// </summary>
        public static Theme ThemeLight { get; private set; }
        /// <summary>
        /// Dark scheme of the highContrast family, built mostly from Color.Black, Color.White and
        /// the palette fields. It shares the name "Dark" with ThemeDark, so a name alone cannot
        /// tell the two apart; InitTheme uses its flag for that.
        /// </summary>
        public static Theme ThemeDarkHC { get; private set; }
        /// <summary>
        /// Light scheme of the highContrast family, built from Color.White, Color.Black and the
        /// palette fields. It carries the name "Light" like ThemeLight.
        /// </summary>
        public static Theme ThemeLightHC { get; private set; }
        /// <summary>
        /// The scheme in force. Unlike the four properties above, its setter is public, so outside
        /// code can assign any Theme, including one not built here or null. The static constructor
        /// starts it at ThemeLight.
        /// </summary>
        public static Theme CurrentTheme { get; set; }
        /// <summary>
        /// Sets CurrentTheme from a theme name and a flag. The flag picks the family, and the name
        /// only picks dark or light within it. A name equal to "Dark", the Name of both dark
        /// schemes, selects the dark one. Any other name, including "Light", an unknown or
        /// differently cased name, or null, selects the light one. An unmatched name throws
        /// nothing.
        /// </summary>
        public static void InitTheme(string name, bool highContrast)
        {
            // Asks for the two schemes of the chosen family. The static constructor has run before
            // this body executes, and each builder returns at once when its property is already
            // set. Existing instances are therefore kept, and the CurrentTheme values chosen below
            // are the same objects built at type initialization.
            if (highContrast)
            {
                CreateThemeDarkHC();
                CreateThemeLightHC();
            }
            else
            {
                CreateThemeDark();
                CreateThemeLight();
            }
            // The flag is tested a second time to choose which dark scheme's Name to compare
            // against. Either branch only assigns schemes of the family just requested.
            if (highContrast)
            {
                // String == is ordinal and case-sensitive and accepts null. Traced:
                // InitTheme("Dark", true) matches ThemeDarkHC.Name and selects ThemeDarkHC.
                // InitTheme("dark", true) does not match and falls through to ThemeLightHC.
                if (name == ThemeDarkHC.Name)
                {
                    CurrentTheme = ThemeDarkHC;
                }
                else
                {
                    // Fallback for every name other than exactly "Dark", so ThemeLightHC is also
                    // the default of the highContrast family.
                    CurrentTheme = ThemeLightHC;
                }
            }
            else
            {
                // Same comparison for the normal family. InitTheme("Dark", false) selects
                // ThemeDark. InitTheme(null, false) compares null with "Dark", gets false without
                // throwing, and selects ThemeLight.
                if (name == ThemeDark.Name)
                {
                    CurrentTheme = ThemeDark;
                }
                else
                {
                    // Catch-all. Any name that is not exactly "Dark" ends up with the normal light
                    // scheme, the same scheme the static constructor chose.
                    CurrentTheme = ThemeLight;
                }
            }
        }

        /// <summary>
        /// Fixed palette read by the builders. Color.FromArgb with three arguments gives an opaque
        /// color (alpha 255) from red, green and blue bytes; DarkGreen, for example, is red 22,
        /// green 102, blue 0. Editing a field changes every scheme that names it. It does not
        /// change the Color.FromArgb literals written out inside the two HC builders.
        /// </summary>
        static readonly Color DarkGreen = Color.FromArgb(0x16, 0x66, 0x00);
        static readonly Color BrightGreen = Color.FromArgb(0x36, 0xff, 0x00);
        /// <summary>
        /// LightGreen and DarkGreen are always used as a pair. The light schemes put the dark tone
        /// as text on the light one, and the dark schemes do the reverse, for example in
        /// CommandedSpeedRunning, Idling, RPMIndicator and open valve colors.
        /// </summary>
        static readonly Color LightGreen = Color.FromArgb(0x8c, 0xff, 0x8c);
        /// <summary>
        /// DarkYellow (166, 108, 0) is the fore color of yellow valve buttons in all four schemes
        /// and the warning metric color in both light schemes. It also alternates with BrightYellow
        /// in the start countdown pair.
        /// </summary>
        static readonly Color DarkYellow = Color.FromArgb(0xa6, 0x6c, 0x00);
        /// <summary>
        /// VeryYellow (255, 254, 0) is the back color of yellow valve buttons in both light
        /// schemes. Both dark schemes use BrightYellow (255, 204, 0) there.
        /// </summary>
        static readonly Color VeryYellow = Color.FromArgb(0xff, 0xfe, 0x00);
        static readonly Color BrightYellow = Color.FromArgb(0xff, 0xcc, 0x00);
        /// <summary>
        /// DarkRed and LightRed form the stop pair. They are the Default key of closed valve
        /// buttons, the stopping blink pair, and the stopped colors of the light schemes.
        /// </summary>
        static readonly Color DarkRed = Color.FromArgb(0x66, 0x00, 0x00);
        /// <summary>
        /// BrightRed marks PressureOutDropThreshold and PressureOutMax in every scheme. It is also
        /// the Danger metric color of both light schemes and the StoppedBackColor of both dark
        /// schemes.
        /// </summary>
        static readonly Color BrightRed = Color.FromArgb(0xff, 0x00, 0x00);
        static readonly Color LightRed = Color.FromArgb(0xff, 0x8c, 0x8c);
        /// <summary>
        /// DarkBlue and LightBlue carry cruising, the CruiseActive pressure indicator colors and
        /// the pressure indicator blink pair. That blink pair is the same in all four schemes.
        /// </summary>
        static readonly Color DarkBlue = Color.FromArgb(0x00, 0x0e, 0x66);
        /// <summary>
        /// BrightBlue is the WithinRange metric color of both light schemes; both dark schemes use
        /// LightBlue for that key instead.
        /// </summary>
        static readonly Color BrightBlue = Color.FromArgb(0x00, 0x22, 0xff);
        static readonly Color LightBlue = Color.FromArgb(0xbb, 0xd1, 0xff);
        /// <summary>
        /// The brown and purple pairs appear only in the valve button dictionaries, under the Brown
        /// and Purple keys, light tone behind dark text in light schemes and the reverse in dark
        /// ones.
        /// </summary>
        static readonly Color LightBrown = Color.FromArgb(0xea, 0xbd, 0x6f);
        static readonly Color DarkBrown = Color.FromArgb(0x55, 0x36, 0x00);
        static readonly Color LightPurple = Color.FromArgb(0xe7, 0xab, 0xf6);
        static readonly Color DarkPurple = Color.FromArgb(0x66, 0x00, 0x80);



        /// <summary>
        /// Runs once, before the first use of any static member and after the static field
        /// initializers above. The builders therefore read the finished palette rather than default
        /// Color values. If a builder throws, for instance while reading a resource, the type stays
        /// unusable and later accesses throw TypeInitializationException.
        /// </summary>
        static ThemeCollection()
        {
            // The builders do not read one another's results, only the palette, SystemColors,
            // ColorHelper and the resources, so this order only decides which scheme exists first.
            CreateThemeLight();
            CreateThemeDark();
            CreateThemeDarkHC();
            CreateThemeLightHC();
            // Starting scheme until InitTheme runs. With all four schemes built just above,
            // CurrentTheme stays non-null unless a caller assigns null through its public setter.
            CurrentTheme = ThemeLight;
        }
        /// <summary>
        /// Builds ThemeLightHC with white and near-white backgrounds, black text, and blink pairs
        /// that swap two colors. The valve dictionaries differ between open and closed only at the
        /// Default key, green pair when open and red pair when closed. Colored keys keep their own
        /// color either way, and Grey is SystemColors.ControlDark behind ControlLightLight.
        /// </summary>
        private static void CreateThemeLightHC()
        {
            // Guard that lets the builder be called again, as InitTheme does, without replacing
            // the existing instance or its dictionaries.
            if (ThemeLightHC == null)
            {
                // initial states
                Color startingBackColorDefault = Color.White;
                // Every blink pair in this scheme swaps two colors: the fore color of one phase is
                // the back color of the other. Here the resting button is black on white and the
                // blink phase is white on black, so contrast stays at its maximum in both phases.
                Color startingBackColorBlink = Color.Black;
                Color startingForeColorDefault = Color.Black;
                Color startingForeColorBlink = Color.White;
                // The countdown pair is identical in all four schemes. At rest it is bright yellow
                // text on dark yellow, and the blink flips it to dark yellow text on bright
                // yellow.
                Color startCountDownForeColorDefault = BrightYellow;
                Color startCountDownForeColorBlink = DarkYellow;
                Color startCountDownBackColorDefault = DarkYellow;
                Color startCountDownBackColorBlink = BrightYellow;

                // Commanded to stop, commanded to idle, going to run, going to cruise and updating
                // all repeat the starting pair. In this scheme those six states look the same, and
                // only countdown, stopping and going to idle have their own colors.
                Color commandedToStopBackColorDefault = Color.White;
                Color commandedToStopBackColorBlink = Color.Black;
                Color commandedToStopForeColorDefault = Color.Black;
                Color commandedToStopForeColorBlink = Color.White;

                // These literals hold the same components as the DarkRed and LightRed fields: dark
                // red text on light red at rest, reversed while blinking. Editing the fields
                // leaves these four values as they are.
                Color stoppingForeColorDefault = Color.FromArgb(0x66, 0x00, 0x00);
                Color stoppingForeColorBlink = Color.FromArgb(0xFF, 0x8c, 0x8c);
                Color stoppingBackColorDefault = Color.FromArgb(0xFF, 0x8c, 0x8c);
                Color stoppingBackColorBlink = Color.FromArgb(0x66, 0x00, 0x00);

                Color commandedToIdleBackColorDefault = Color.White;
                Color commandedToIdleBackColorBlink = Color.Black;
                Color commandedToIdleForeColorDefault = Color.Black;
                Color commandedToIdleForeColorBlink = Color.White;

                // Literals equal to LightGreen and DarkGreen. Going to idle is light green text on
                // dark green at rest and the reverse while blinking, as in the other three
                // schemes.
                Color goingToIdleForeColorDefault = Color.FromArgb(0x8c, 0xff, 0x8c);
                Color goingToIdleForeColorBlink = Color.FromArgb(0x16, 0x66, 0x00);
                Color goingToIdleBackColorDefault = Color.FromArgb(0x16, 0x66, 0x00);
                Color goingToIdleBackColorBlink = Color.FromArgb(0x8c, 0xff, 0x8c);

                Color goingToRunForeColorDefault = Color.Black;
                Color goingToRunForeColorBlink = Color.White;
                Color goingToRunBackColorDefault = Color.White;
                Color goingToRunBackColorBlink = Color.Black;

                Color goingToCruiseForeColorDefault = Color.Black;
                Color goingToCruiseForeColorBlink = Color.White;
                Color goingToCruiseBackColorDefault = Color.White;
                Color goingToCruiseBackColorBlink = Color.Black;

                Color updatingForeColorDefault = Color.Black;
                Color updatingForeColorBlink = Color.White;
                Color updatingBackColorDefault = Color.White;
                Color updatingBackColorBlink = Color.Black;

                // indicator colors and strokes for blink
                Color pressureIndicatorColorDefault = Color.FromArgb(0xBB, 0xD1, 0xFF);
                // Literal copies of LightBlue and DarkBlue. The indicator fill and its stroke
                // trade these two blues between phases, matching the pair the normal schemes take
                // from the fields.
                Color pressureIndicatorColorBlink = Color.FromArgb(0x00, 0x0E, 0x66);
                Color pressureIndicatorStrokeDefault = Color.FromArgb(0x00, 0x0E, 0x66);
                Color pressureIndicatorStrokeBlink = Color.FromArgb(0xBB, 0xd1, 0xFF);

                // Nested initializers such as StartingBackColor = { [false] = ... } create
                // nothing; they write through the indexer of the object the Theme property already
                // holds. A property returning null there would make the write throw
                // NullReferenceException. Key false takes the resting local and true the blink
                // local. The name is "Light", same as ThemeLight. The main, sidebar selection,
                // status and selected-item backgrounds pass Color.White to
                // ColorHelper.ChangeBrightness with -0.2f, -0.2f, -0.1f and -0.3f.
                ThemeLightHC = new Theme
                {
                    Name = "Light",
                    BackColor = ColorHelper.ChangeBrightness(Color.White, -0.2f),
                    ForeColor = Color.Black,
                    SelectedDetailItemColor = ColorHelper.ChangeBrightness(Color.White, -0.3f),
                    DialogBorderColor = Color.Black,
                    DialogBackColor = Color.White,
                    DialogForeColor = Color.Black,
                    TutorialBackColor = Color.White,
                    TutorialForeColor = Color.Black,
                    StatusBackColor = ColorHelper.ChangeBrightness(Color.White, -0.1f),
                    StatusForeColor = Color.Black,
                    ProgramUpdateButtonBackColor = BrightYellow,
                    ProgramUpdateButtonForeColor = DarkYellow,
                    MenuBackColor = Color.White,
                    MenuForeColor = Color.Black,
                    SidebarHeaderSelectedBackColor = ColorHelper.ChangeBrightness(Color.White, -0.2f),
                    SidebarHeaderSelectedForeColor = Color.Black,
                    PreppedValveBackColor = BrightYellow,
                    PreppedValveForeColor = Color.Black,
                    ValueBoxBackColor = Color.White,
                    ValueBoxForeColor = Color.Black,
                    MeterBackColor = Color.White,
                    MeterForeColor = Color.Black,
                    CommandedSpeedRunningBackColor = LightGreen,
                    CommandedSpeedRunningForeColor = DarkGreen,
                    CruisingBackColor = LightBlue,
                    CruisingForeColor = DarkBlue,
                    IdlingBackColor = LightGreen,
                    IdlingForeColor = DarkGreen,
                    StoppedForeColor = DarkRed,
                    StoppedBackColor = LightRed,
                    PressureMinIndicator = Color.White,
                    PressureMinIndicatorStroke = DarkBlue,
                    PressureMaxIndicator = Color.White,
                    PressureMaxIndicatorStroke = DarkBlue,
                    PressureMaxIndicatorCruiseActive = LightBlue,
                    PressureMaxIndicatorCruiseActiveStroke = DarkBlue,
                    PressureMinIndicatorCruiseActive = LightBlue,
                    PressureMinIndicatorCruiseActiveStroke = DarkBlue,
                    RPMIndicator = LightGreen,
                    RPMIndicatorStroke = DarkGreen,
                    PressureOutDropThreshold = BrightRed,
                    PressureOutMax = BrightRed,
                    StartingBackColor =
                    {
                        [false] = startingBackColorDefault,
                        [true] = startingBackColorBlink
                    },
                    StartingForeColor =
                    {
                        [false] = startingForeColorDefault,
                        [true] = startingForeColorBlink
                    },
                    StartCountDownBackColor =
                    {
                        [false] = startCountDownBackColorDefault,
                        [true] = startCountDownBackColorBlink
                    },
                    StartCountDownForeColor =
                    {
                        [false] = startCountDownForeColorDefault,
                        [true] = startCountDownForeColorBlink
                    },
                    CommandedToStopBackColor =
                    {
                        [false] = commandedToStopBackColorDefault,
                        [true] = commandedToStopBackColorBlink
                    },
                    CommandedToStopForeColor =
                    {
                        [false] = commandedToStopForeColorDefault,
                        [true] = commandedToStopForeColorBlink
                    },
                    StoppingBackColor =
                    {
                        [false] = stoppingBackColorDefault,
                        [true] = stoppingBackColorBlink
                    },
                    StoppingForeColor =
                    {
                        [false] = stoppingForeColorDefault,
                        [true] = stoppingForeColorBlink
                    },
                    CommandedToIdleBackColor =
                    {
                        [false] = commandedToIdleBackColorDefault,
                        [true] = commandedToIdleBackColorBlink
                    },
                    CommandedToIdleForeColor =
                    {
                        [false] = commandedToIdleForeColorDefault,
                        [true] = commandedToIdleForeColorBlink
                    },
                    GoingToIdleBackColor =
                    {
                        [false] = goingToIdleBackColorDefault,
                        [true] = goingToIdleBackColorBlink
                    },
                    GoingToIdleForeColor =
                    {
                        [false] = goingToIdleForeColorDefault,
                        [true] = goingToIdleForeColorBlink
                    },
                    GoingToRunBackColor =
                    {
                        [false] = goingToRunBackColorDefault,
                        [true] = goingToRunBackColorBlink
                    },
                    GoingToRunForeColor =
                    {
                        [false] = goingToRunForeColorDefault,
                        [true] = goingToRunForeColorBlink
                    },
                    GoingToCruiseBackColor =
                    {
                        [false] = goingToCruiseBackColorDefault,
                        [true] = goingToCruiseBackColorBlink
                    },
                    GoingToCruiseForeColor =
                    {
                        [false] = goingToCruiseForeColorDefault,
                        [true] = goingToCruiseForeColorBlink
                    },
                    UpdatingBackColor =
                    {
                        [false] = updatingBackColorDefault,
                        [true] = updatingBackColorBlink
                    },
                    UpdatingForeColor =
                    {
                        [false] = updatingForeColorDefault,
                        [true] = updatingForeColorBlink
                    },
                    PressureIndicatorColorBlink =
                    {
                        [false] = pressureIndicatorColorDefault,
                        [true] = pressureIndicatorColorBlink
                    },
                    PressureIndicatorStrokeBlink =
                    {
                        [false] = pressureIndicatorStrokeDefault,
                        [true] = pressureIndicatorStrokeBlink
                    },
                    OpenValveBackColors =
                    {
                        [ValveButtonTypeState.Default] = LightGreen,
                        [ValveButtonTypeState.Green] = LightGreen,
                        [ValveButtonTypeState.Red] = LightRed,
                        [ValveButtonTypeState.Blue] = LightBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlDark,
                        [ValveButtonTypeState.Purple] = LightPurple,
                        [ValveButtonTypeState.Yellow] = VeryYellow,
                        [ValveButtonTypeState.Brown] = LightBrown
                    },
                    ClosedValveBackColors =
                    {
                        [ValveButtonTypeState.Default] = LightRed,
                        [ValveButtonTypeState.Green] = LightGreen,
                        [ValveButtonTypeState.Red] = LightRed,
                        [ValveButtonTypeState.Blue] = LightBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlDark,
                        [ValveButtonTypeState.Purple] = LightPurple,
                        [ValveButtonTypeState.Yellow] = VeryYellow,
                        [ValveButtonTypeState.Brown] = LightBrown
                    },
                    ClosedValveForeColors =
                    {
                        [ValveButtonTypeState.Default] = DarkRed,
                        [ValveButtonTypeState.Green] = DarkGreen,
                        [ValveButtonTypeState.Red] = DarkRed,
                        [ValveButtonTypeState.Blue] = DarkBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlLightLight,
                        [ValveButtonTypeState.Purple] = DarkPurple,
                        [ValveButtonTypeState.Yellow] = DarkYellow,
                        [ValveButtonTypeState.Brown] = DarkBrown
                    },
                    OpenValveForeColors =
                    {
                        [ValveButtonTypeState.Default] = DarkGreen,
                        [ValveButtonTypeState.Green] = DarkGreen,
                        [ValveButtonTypeState.Red] = DarkRed,
                        [ValveButtonTypeState.Blue] = DarkBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlLightLight,
                        [ValveButtonTypeState.Purple] = DarkPurple,
                        [ValveButtonTypeState.Yellow] = DarkYellow,
                        [ValveButtonTypeState.Brown] = DarkBrown
                    },
                    MetricValues =
                    {
                        [DisplayConditionState.Default] = Color.Black,
                        [DisplayConditionState.WithinRange] = BrightBlue,
                        [DisplayConditionState.Warning] = DarkYellow,
                        [DisplayConditionState.AudibleWarning] = DarkYellow,
                        [DisplayConditionState.Danger] = BrightRed
                    },
                    Messages =
                    {
                        [ErrorLevel.None] = new Theme.Message() { ForeColor = Color.Black, BackColor = Color.White },
                        [ErrorLevel.Info] = new Theme.Message() { ForeColor = Color.Black, BackColor = Color.LightBlue },
                        [ErrorLevel.Warning] = new Theme.Message() { ForeColor = Color.Black, BackColor = Color.Gold },
                        [ErrorLevel.Error] = new Theme.Message() { ForeColor = Color.Black, BackColor = Color.LightCoral }
                    },
                    SoundIcons =
                    {
                        [false] = Properties.Resources.sound_icon_light_off,
                        [true] = Properties.Resources.sound_icon_light_on
                    }
                };
            }
        }
        /// <summary>
        /// Builds ThemeDarkHC as the inverse of CreateThemeLightHC: black backgrounds, white text,
        /// dark palette tones behind light ones, and swap-style blink pairs. The countdown,
        /// stopping, going to idle and pressure indicator pairs are copied unchanged from the light
        /// HC builder. Only the neutral black-and-white pairs are inverted.
        /// </summary>
        private static void CreateThemeDarkHC()
        {
            // Same guard as the other builders; ThemeDarkHC is assigned only inside it, so the
            // instance is never replaced once built.
            if (ThemeDarkHC == null)
            {
                // initial states
                Color startingBackColorDefault = Color.Black;
                // The resting button is white text on black and the blink phase is black text on
                // white, the exact inverse of the light HC starting pair.
                Color startingBackColorBlink = Color.White;
                Color startingForeColorDefault = Color.White;
                Color startingForeColorBlink = Color.Black;
                // The countdown colors are the same yellow pair as in every other scheme,
                // unaffected by the black background.
                Color startCountDownForeColorDefault = BrightYellow;
                Color startCountDownForeColorBlink = DarkYellow;
                Color startCountDownBackColorDefault = DarkYellow;
                Color startCountDownBackColorBlink = BrightYellow;

                // Commanded to stop, commanded to idle, going to run, going to cruise and updating
                // repeat the starting pair, white on black at rest and black on white while
                // blinking. The fore locals come before the back ones here, which has no effect,
                // since the initializer matches locals by name.
                Color commandedToStopForeColorDefault = Color.White;
                Color commandedToStopForeColorBlink = Color.Black;
                Color commandedToStopBackColorDefault = Color.Black;
                Color commandedToStopBackColorBlink = Color.White;

                // The same literal reds as in the light HC builder, equal in value to the DarkRed
                // and LightRed fields.
                Color stoppingForeColorDefault = Color.FromArgb(0x66, 0x00, 0x00);
                Color stoppingForeColorBlink = Color.FromArgb(0xFF, 0x8c, 0x8c);
                Color stoppingBackColorDefault = Color.FromArgb(0xFF, 0x8c, 0x8c);
                Color stoppingBackColorBlink = Color.FromArgb(0x66, 0x00, 0x00);

                Color commandedToIdleForeColorDefault = Color.White;
                Color commandedToIdleForeColorBlink = Color.Black;
                Color commandedToIdleBackColorDefault = Color.Black;
                Color commandedToIdleBackColorBlink = Color.White;

                // Going to idle keeps light green text on dark green at rest even on this black
                // background; the blink swaps the two, as in every scheme.
                Color goingToIdleForeColorDefault = Color.FromArgb(0x8c, 0xff, 0x8c);
                Color goingToIdleForeColorBlink = Color.FromArgb(0x16, 0x66, 0x00);
                Color goingToIdleBackColorDefault = Color.FromArgb(0x16, 0x66, 0x00);
                Color goingToIdleBackColorBlink = Color.FromArgb(0x8c, 0xff, 0x8c);

                Color goingToRunForeColorDefault = Color.White;
                Color goingToRunForeColorBlink = Color.Black;
                Color goingToRunBackColorDefault = Color.Black;
                Color goingToRunBackColorBlink = Color.White;

                Color goingToCruiseForeColorDefault = Color.White;
                Color goingToCruiseForeColorBlink = Color.Black;
                Color goingToCruiseBackColorDefault = Color.Black;
                Color goingToCruiseBackColorBlink = Color.White;

                Color updatingForeColorDefault = Color.White;
                Color updatingForeColorBlink = Color.Black;
                Color updatingBackColorDefault = Color.Black;
                Color updatingBackColorBlink = Color.White;

                // Pressure indicator blink colors copied from the light HC builder, equal in value
                // to LightBlue and DarkBlue.
                Color pressureIndicatorColorDefault = Color.FromArgb(0xBB, 0xD1, 0xFF);
                Color pressureIndicatorColorBlink = Color.FromArgb(0x00, 0x0E, 0x66);
                Color pressureIndicatorStrokeDefault = Color.FromArgb(0x00, 0x0E, 0x66);
                Color pressureIndicatorStrokeBlink = Color.FromArgb(0xBB, 0xD1, 0xFF);

                // Named "Dark", same as ThemeDark. Selected-item and status backgrounds pass
                // Color.Black to ColorHelper.ChangeBrightness with 0.2f, and the menu background
                // uses 0.05f. Dialogs are white-bordered black panels, tutorial and value boxes
                // stay black on white, and the meter is white on black. Valve, metric and sound
                // icon entries equal the normal dark scheme's. Messages equal the light HC
                // scheme's: black text on white, light blue, gold or light coral by ErrorLevel.
                ThemeDarkHC = new Theme
                {
                    Name = "Dark",
                    BackColor = Color.Black,
                    ForeColor = Color.White,
                    SelectedDetailItemColor = ColorHelper.ChangeBrightness(Color.Black, 0.2f),
                    DialogBorderColor = Color.White,
                    DialogBackColor = Color.Black,
                    DialogForeColor = Color.White,
                    TutorialBackColor = Color.White,
                    TutorialForeColor = Color.Black,
                    StatusBackColor = ColorHelper.ChangeBrightness(Color.Black, 0.2f),
                    StatusForeColor = Color.White,
                    ProgramUpdateButtonBackColor = DarkYellow,
                    ProgramUpdateButtonForeColor = BrightYellow,
                    SidebarHeaderSelectedBackColor = Color.Black,
                    SidebarHeaderSelectedForeColor = Color.White,
                    MenuBackColor = ColorHelper.ChangeBrightness(Color.Black, 0.05f),
                    MenuForeColor = Color.White,
                    PreppedValveBackColor = BrightYellow,
                    PreppedValveForeColor = Color.Black,
                    ValueBoxBackColor = Color.White,
                    ValueBoxForeColor = Color.Black,
                    MeterBackColor = Color.Black,
                    MeterForeColor = Color.White,
                    CommandedSpeedRunningBackColor = DarkGreen,
                    CommandedSpeedRunningForeColor = LightGreen,
                    CruisingBackColor = DarkBlue,
                    CruisingForeColor = LightBlue,
                    IdlingBackColor = DarkGreen,
                    IdlingForeColor = LightGreen,
                    StoppedForeColor = DarkRed,
                    StoppedBackColor = BrightRed,
                    PressureMinIndicator = Color.Black,
                    PressureMinIndicatorStroke = LightBlue,
                    PressureMaxIndicator = Color.Black,
                    PressureMaxIndicatorStroke = LightBlue,
                    PressureMaxIndicatorCruiseActive = DarkBlue,
                    PressureMaxIndicatorCruiseActiveStroke = LightBlue,
                    PressureMinIndicatorCruiseActive = DarkBlue,
                    PressureMinIndicatorCruiseActiveStroke = LightBlue,
                    RPMIndicator = DarkGreen,
                    RPMIndicatorStroke = LightGreen,
                    PressureOutDropThreshold = BrightRed,
                    PressureOutMax = BrightRed,

                    StartingBackColor =
                    {
                        [false] = startingBackColorDefault,
                        [true] = startingBackColorBlink
                    },
                    StartingForeColor =
                    {
                        [false] = startingForeColorDefault,
                        [true] = startingForeColorBlink
                    },
                    StartCountDownBackColor =
                    {
                        [false] = startCountDownBackColorDefault,
                        [true] = startCountDownBackColorBlink
                    },
                    StartCountDownForeColor =
                    {
                        [false] = startCountDownForeColorDefault,
                        [true] = startCountDownForeColorBlink
                    },
                    CommandedToIdleBackColor =
                    {
                        [false] = commandedToIdleBackColorDefault,
                        [true] = commandedToIdleBackColorBlink
                    },
                    CommandedToIdleForeColor =
                    {
                        [false] = commandedToIdleForeColorDefault,
                        [true] = commandedToIdleForeColorBlink
                    },
                    CommandedToStopBackColor =
                    {
                        [false] = commandedToStopBackColorDefault,
                        [true] = commandedToStopBackColorBlink
                    },
                    CommandedToStopForeColor =
                    {
                        [false] = commandedToStopForeColorDefault,
                        [true] = commandedToStopForeColorBlink
                    },
                    StoppingBackColor =
                    {
                        [false] = stoppingBackColorDefault,
                        [true] = stoppingBackColorBlink
                    },
                    StoppingForeColor =
                    {
                        [false] = stoppingForeColorDefault,
                        [true] = stoppingForeColorBlink
                    },
                    GoingToIdleBackColor =
                    {
                        [false] = goingToIdleBackColorDefault,
                        [true] = goingToIdleBackColorBlink
                    },
                    GoingToIdleForeColor =
                    {
                        [false] = goingToIdleForeColorDefault,
                        [true] = goingToIdleForeColorBlink
                    },
                    GoingToRunBackColor =
                    {
                        [false] = goingToRunBackColorDefault,
                        [true] = goingToRunBackColorBlink
                    },
                    GoingToRunForeColor =
                    {
                        [false] = goingToRunForeColorDefault,
                        [true] = goingToRunForeColorBlink
                    },
                    GoingToCruiseBackColor =
                    {
                        [false] = goingToCruiseBackColorDefault,
                        [true] = goingToCruiseBackColorBlink
                    },
                    GoingToCruiseForeColor =
                    {
                        [false] = goingToCruiseForeColorDefault,
                        [true] = goingToCruiseForeColorBlink
                    },
                    UpdatingBackColor =
                    {
                        [false] = updatingBackColorDefault,
                        [true] = updatingBackColorBlink
                    },
                    UpdatingForeColor =
                    {
                        [false] = updatingForeColorDefault,
                        [true] = updatingForeColorBlink
                    },
                    PressureIndicatorColorBlink =
                    {
                        [false] = pressureIndicatorColorDefault,
                        [true] = pressureIndicatorColorBlink
                    },
                    PressureIndicatorStrokeBlink =
                    {
                        [false] = pressureIndicatorStrokeDefault,
                        [true] = pressureIndicatorStrokeBlink
                    },
                    OpenValveBackColors =
                    {
                        [ValveButtonTypeState.Default] = DarkGreen,
                        [ValveButtonTypeState.Green] = DarkGreen,
                        [ValveButtonTypeState.Red] = DarkRed,
                        [ValveButtonTypeState.Blue] = DarkBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlDark,
                        [ValveButtonTypeState.Purple] = DarkPurple,
                        [ValveButtonTypeState.Yellow] = BrightYellow,
                        [ValveButtonTypeState.Brown] = DarkBrown
                    },
                    ClosedValveBackColors =
                    {
                        [ValveButtonTypeState.Default] = DarkRed,
                        [ValveButtonTypeState.Green] = DarkGreen,
                        [ValveButtonTypeState.Red] = DarkRed,
                        [ValveButtonTypeState.Blue] = DarkBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlDark,
                        [ValveButtonTypeState.Purple] = DarkPurple,
                        [ValveButtonTypeState.Yellow] = BrightYellow,
                        [ValveButtonTypeState.Brown] = DarkBrown
                    },
                    ClosedValveForeColors =
                    {
                        [ValveButtonTypeState.Default] = LightRed,
                        [ValveButtonTypeState.Green] = LightGreen,
                        [ValveButtonTypeState.Red] = LightRed,
                        [ValveButtonTypeState.Blue] = LightBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlLightLight,
                        [ValveButtonTypeState.Purple] = LightPurple,
                        [ValveButtonTypeState.Yellow] = DarkYellow,
                        [ValveButtonTypeState.Brown] = LightBrown
                    },
                    OpenValveForeColors =
                    {
                        [ValveButtonTypeState.Default] = LightGreen,
                        [ValveButtonTypeState.Green] = LightGreen,
                        [ValveButtonTypeState.Red] = LightRed,
                        [ValveButtonTypeState.Blue] = LightBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlLightLight,
                        [ValveButtonTypeState.Purple] = LightPurple,
                        [ValveButtonTypeState.Yellow] = DarkYellow,
                        [ValveButtonTypeState.Brown] = LightBrown
                    },
                    MetricValues =
                    {
                        [DisplayConditionState.Default] = SystemColors.ControlLight,
                        [DisplayConditionState.WithinRange] = LightBlue,
                        [DisplayConditionState.Warning] = BrightYellow,
                        [DisplayConditionState.AudibleWarning] = BrightYellow,
                        [DisplayConditionState.Danger] = LightRed
                    },
                    Messages =
                    {
                        [ErrorLevel.None] = new Theme.Message() { ForeColor = Color.Black, BackColor = Color.White },
                        [ErrorLevel.Info] = new Theme.Message() { ForeColor = Color.Black, BackColor = Color.LightBlue },
                        [ErrorLevel.Warning] = new Theme.Message() { ForeColor = Color.Black, BackColor = Color.Gold },
                        [ErrorLevel.Error] = new Theme.Message() { ForeColor = Color.Black, BackColor = Color.LightCoral }
                    },
                    SoundIcons =
                    {
                        [false] = Properties.Resources.sound_icon_dark_off,
                        [true] = Properties.Resources.sound_icon_dark_on
                    }
                };
            }
        }

        /// <summary>
        /// Builds ThemeLight from SystemColors and the palette fields. Unlike the other builders,
        /// nearly every scalar color is first computed into a local and then assigned in the
        /// initializer, so a color is changed at its local. Its valve button dictionaries equal
        /// ThemeLightHC's entry for entry.
        /// </summary>
        private static void CreateThemeLight()
        {
            // Guard that keeps the first instance. The static constructor and InitTheme both call
            // this builder, but the body below runs once.
            if(ThemeLight == null)
            {
                // start and stop buttons commanded
                Color startingBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                // Resting and blink colors are not swapped here. Each is the same system color
                // passed to ColorHelper.ChangeBrightness with -0.1f at rest and 0.1f for blink.
                // The back is ControlLight and the fore ControlDarkDark, so a blink is a
                // brightness step of both rather than an inversion.
                Color startingBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);
                Color startingForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color startingForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);

                // Commanded to stop, commanded to idle, going to run, going to cruise and updating
                // repeat the starting expressions exactly, so all six states share one look in
                // this scheme. Giving one of them its own colors means changing that state's four
                // locals.
                Color commandedToStopBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color commandedToStopBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);
                Color commandedToStopForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color commandedToStopForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);

                Color commandedToIdleBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color commandedToIdleBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);
                Color commandedToIdleForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color commandedToIdleForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);

                Color goingToRunBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color goingToRunBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);
                Color goingToRunForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color goingToRunForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);

                Color goingToCruiseBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color goingToCruiseBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);
                Color goingToCruiseForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color goingToCruiseForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);

                Color updatingBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color updatingBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);
                Color updatingForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color updatingForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);

                // indicator colors and strokes for blink
                Color pressureIndicatorColorDefault = LightBlue;
                // Unlike the brightness-stepped pairs above, the pressure indicator fill and
                // stroke trade LightBlue and DarkBlue between phases, the same values used in
                // every scheme.
                Color pressureIndicatorColorBlink = DarkBlue;
                Color pressureIndicatorStrokeDefault = DarkBlue;
                Color pressureIndicatorStrokeBlink = LightBlue;


                // start and stop buttons going to
                Color startCountDownForeColorDefault = BrightYellow;
                // The countdown, stopping and going to idle pairs take the palette fields directly
                // and swap back and fore between phases. Their values match the HC builders'
                // pairs.
                Color startCountDownForeColorBlink = DarkYellow;
                Color startCountDownBackColorDefault = DarkYellow;
                Color startCountDownBackColorBlink = BrightYellow;

                // Stopping is dark red text on light red at rest and light red on dark red while
                // blinking.
                Color stoppingForeColorDefault = DarkRed;
                Color stoppingForeColorBlink = LightRed;
                Color stoppingBackColorDefault = LightRed;
                Color stoppingBackColorBlink = DarkRed;

                // Going to idle is light green text on dark green at rest and reversed while
                // blinking, the same in both normal schemes.
                Color goingToIdleForeColorDefault = LightGreen;
                Color goingToIdleForeColorBlink = DarkGreen;
                Color goingToIdleBackColorDefault = DarkGreen;
                Color goingToIdleBackColorBlink = LightGreen;



                // This same expression, Color.White with factor -0.3f, is used for
                // SelectedDetailItemColor in ThemeLightHC and ThemeDark as well. Only ThemeDarkHC
                // derives its selection color from Color.Black.
                Color selectedDetailItemColor = ColorHelper.ChangeBrightness(Color.White, -0.3f);
                // The border passes factor 0 to ColorHelper.ChangeBrightness. The dialog back
                // takes ControlLight with 0.2f and the dialog text ControlDarkDark with -0.2f,
                // opposite signs on opposite base colors.
                Color dialogBorderColor = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0);
                Color dialogBackColor = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.2f);
                Color dialogForeColor = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.2f);
                // The tutorial colors are built the same way in the normal dark scheme,
                // SystemColors.Control and ControlText with factor 0, so tutorials share one look
                // across both normal schemes.
                Color tutorialBackColor = ColorHelper.ChangeBrightness(SystemColors.Control, 0.0f);
                Color tutorialForeColor = ColorHelper.ChangeBrightness(SystemColors.ControlText, 0.0f);
                // The status bar and the menu use the same pair: ControlLight with -0.2f behind
                // ControlDarkDark with -0.1f.
                Color statusBackColor = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.2f);
                Color statusForeColor = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                // The program update button is bright yellow with dark yellow text, as in
                // ThemeLightHC. Both dark schemes swap the two yellows.
                Color programUpdateButtonBackColor = BrightYellow;
                Color programUpdateButtonForeColor = DarkYellow;
                Color menuBackColor = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.2f);
                Color menuForeColor = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                // The selected sidebar header takes the scheme's own BackColor and ForeColor
                // values. All four schemes keep this rule, each with its own pair.
                Color sidebarHeaderSelectedBackColor = SystemColors.ControlLight;
                Color sidebarHeaderSelectedForeColor = SystemColors.ControlDarkDark;
                // The prepped valve is bright yellow with black text in every scheme, light or
                // dark.
                Color preppedValveBackColor = BrightYellow;
                Color preppedValveForeColor = Color.Black;
                // Value boxes and meters share SystemColors.Window behind ControlDarkDark text.
                Color valueBoxBackColor = SystemColors.Window;
                Color valueBoxForeColor = SystemColors.ControlDarkDark;
                Color meterBackColor = SystemColors.Window;
                Color meterForeColor = SystemColors.ControlDarkDark;
                // Running and idling share LightGreen behind DarkGreen, cruising uses the blue
                // pair and stopped the red pair, each with the dark tone as text.
                Color commandedSpeedRunningBackColor = LightGreen;
                Color commandedSpeedRunningForeColor = DarkGreen;
                Color cruisingBackColor = LightBlue;
                Color cruisingForeColor = DarkBlue;
                Color idlingBackColor = LightGreen;
                Color idlingForeColor = DarkGreen;
                Color stoppedForeColor = DarkRed;
                Color stoppedBackColor = LightRed;
                // The pressure min and max indicators are filled with ControlLight, the same as
                // BackColor, and stroked DarkBlue. While cruise is active the fill becomes
                // LightBlue and the stroke stays DarkBlue.
                Color pressureMinIndicator = SystemColors.ControlLight;
                Color pressureMinIndicatorStroke = DarkBlue;
                Color pressureMaxIndicator = SystemColors.ControlLight;
                Color pressureMaxIndicatorStroke = DarkBlue;
                Color pressureMaxIndicatorCruiseActive = LightBlue;
                Color pressureMaxIndicatorCruiseActiveStroke = DarkBlue;
                Color pressureMinIndicatorCruiseActive = LightBlue;
                Color pressureMinIndicatorCruiseActiveStroke = DarkBlue;
                // The RPM indicator follows the green pair, light fill with dark stroke, mirrored
                // in the dark schemes.
                Color rpmIndicator = LightGreen;
                Color rpmIndicatorStroke = DarkGreen;
                // Both pressure-out markers are BrightRed, as in all four schemes.
                Color pressureOutDropThreshold = BrightRed;
                Color pressureOutMax = BrightRed;

                // Named "Light", which InitTheme treats as any name other than "Dark". Metric
                // values are ControlDarkDark by default, BrightBlue within range, DarkYellow for
                // Warning and AudibleWarning alike, and BrightRed for danger; each scheme gives
                // both warning keys one color. Messages keep ControlDarkDark text, with the back
                // color by ErrorLevel: ControlLight, LightBlue, Gold or LightCoral. ThemeDark
                // reuses these Messages entries. Sound icons are the light pair, false off and
                // true on.
                ThemeLight = new Theme
                {
                    Name = "Light",
                    BackColor = SystemColors.ControlLight,
                    ForeColor = SystemColors.ControlDarkDark,
                    SelectedDetailItemColor = selectedDetailItemColor,
                    DialogBorderColor = dialogBorderColor,
                    DialogBackColor = dialogBackColor,
                    DialogForeColor = dialogForeColor,
                    TutorialBackColor = tutorialBackColor,
                    TutorialForeColor = tutorialForeColor,
                    StatusBackColor = statusBackColor,
                    StatusForeColor = statusForeColor,
                    ProgramUpdateButtonBackColor = programUpdateButtonBackColor,
                    ProgramUpdateButtonForeColor = programUpdateButtonForeColor,
                    MenuBackColor = menuBackColor,
                    MenuForeColor = menuForeColor,
                    SidebarHeaderSelectedBackColor = sidebarHeaderSelectedBackColor,
                    SidebarHeaderSelectedForeColor = sidebarHeaderSelectedForeColor,
                    PreppedValveBackColor = preppedValveBackColor,
                    PreppedValveForeColor = preppedValveForeColor,
                    ValueBoxBackColor = valueBoxBackColor,
                    ValueBoxForeColor = valueBoxForeColor,
                    MeterBackColor = meterBackColor,
                    MeterForeColor = meterForeColor,
                    CommandedSpeedRunningBackColor = commandedSpeedRunningBackColor,
                    CommandedSpeedRunningForeColor = commandedSpeedRunningForeColor,
                    CruisingBackColor = cruisingBackColor,
                    CruisingForeColor = cruisingForeColor,
                    IdlingBackColor = idlingBackColor,
                    IdlingForeColor = idlingForeColor,
                    StoppedForeColor = stoppedForeColor,
                    StoppedBackColor = stoppedBackColor,
                    PressureMinIndicator = pressureMinIndicator,
                    PressureMinIndicatorStroke = pressureMinIndicatorStroke,
                    PressureMaxIndicator = pressureMaxIndicator,
                    PressureMaxIndicatorStroke = pressureMaxIndicatorStroke,
                    PressureMaxIndicatorCruiseActive = pressureMaxIndicatorCruiseActive,
                    PressureMaxIndicatorCruiseActiveStroke = pressureMaxIndicatorCruiseActiveStroke,
                    PressureMinIndicatorCruiseActive = pressureMinIndicatorCruiseActive,
                    PressureMinIndicatorCruiseActiveStroke = pressureMinIndicatorCruiseActiveStroke,
                    RPMIndicator = rpmIndicator,
                    RPMIndicatorStroke = rpmIndicatorStroke,
                    PressureOutDropThreshold = pressureOutDropThreshold,
                    PressureOutMax = pressureOutMax,

                    StartingBackColor =
                    {
                        [false] = startingBackColorDefault,
                        [true] = startingBackColorBlink
                    },
                    StartingForeColor =
                    {
                        [false] = startingForeColorDefault,
                        [true] = startingForeColorBlink
                    },
                    StartCountDownBackColor =
                    {
                        [false] = startCountDownBackColorDefault,
                        [true] = startCountDownBackColorBlink
                    },
                    StartCountDownForeColor =
                    {
                        [false] = startCountDownForeColorDefault,
                        [true] = startCountDownForeColorBlink
                    },
                    CommandedToStopBackColor =
                    {
                        [false] = commandedToStopBackColorDefault,
                        [true] = commandedToStopBackColorBlink
                    },
                    CommandedToStopForeColor =
                    {
                        [false] = commandedToStopForeColorDefault,
                        [true] = commandedToStopForeColorBlink
                    },
                    StoppingBackColor =
                    {
                        [false] = stoppingBackColorDefault,
                        [true] = stoppingBackColorBlink
                    },
                    StoppingForeColor =
                    {
                        [false] = stoppingForeColorDefault,
                        [true] = stoppingForeColorBlink
                    },
                    CommandedToIdleBackColor =
                    {
                        [false] = commandedToIdleBackColorDefault,
                        [true] = commandedToIdleBackColorBlink
                    },
                    CommandedToIdleForeColor =
                    {
                        [false] = commandedToIdleForeColorDefault,
                        [true] = commandedToIdleForeColorBlink
                    },
                    GoingToIdleBackColor =
                    {
                        [false] = goingToIdleBackColorDefault,
                        [true] = goingToIdleBackColorBlink
                    },
                    GoingToIdleForeColor =
                    {
                        [false] = goingToIdleForeColorDefault,
                        [true] = goingToIdleForeColorBlink
                    },
                    GoingToRunBackColor =
                    {
                        [false] = goingToRunBackColorDefault,
                        [true] = goingToRunBackColorBlink
                    },
                    GoingToRunForeColor =
                    {
                        [false] = goingToRunForeColorDefault,
                        [true] = goingToRunForeColorBlink
                    },
                    GoingToCruiseBackColor =
                    {
                        [false] = goingToCruiseBackColorDefault,
                        [true] = goingToCruiseBackColorBlink
                    },
                    GoingToCruiseForeColor =
                    {
                        [false] = goingToCruiseForeColorDefault,
                        [true] = goingToCruiseForeColorBlink
                    },
                    UpdatingBackColor =
                    {
                        [false] = updatingBackColorDefault,
                        [true] = updatingBackColorBlink
                    },
                    UpdatingForeColor =
                    {
                        [false] = updatingForeColorDefault,
                        [true] = updatingForeColorBlink
                    },
                    PressureIndicatorColorBlink =
                    {
                        [false] = pressureIndicatorColorDefault,
                        [true] = pressureIndicatorColorBlink
                    },
                    PressureIndicatorStrokeBlink =
                    {
                        [false] = pressureIndicatorStrokeDefault,
                        [true] = pressureIndicatorStrokeBlink
                    },
                    OpenValveBackColors =
                    {
                        [ValveButtonTypeState.Default] = LightGreen,
                        [ValveButtonTypeState.Green] = LightGreen,
                        [ValveButtonTypeState.Red] = LightRed,
                        [ValveButtonTypeState.Blue] = LightBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlDark,
                        [ValveButtonTypeState.Purple] = LightPurple,
                        [ValveButtonTypeState.Yellow] = VeryYellow,
                        [ValveButtonTypeState.Brown] = LightBrown
                    },
                    ClosedValveBackColors =
                    {
                        [ValveButtonTypeState.Default] = LightRed,
                        [ValveButtonTypeState.Green] = LightGreen,
                        [ValveButtonTypeState.Red] = LightRed,
                        [ValveButtonTypeState.Blue] = LightBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlDark,
                        [ValveButtonTypeState.Purple] = LightPurple,
                        [ValveButtonTypeState.Yellow] = VeryYellow,
                        [ValveButtonTypeState.Brown] = LightBrown
                    },
                    ClosedValveForeColors =
                    {
                        [ValveButtonTypeState.Default] = DarkRed,
                        [ValveButtonTypeState.Green] = DarkGreen,
                        [ValveButtonTypeState.Red] = DarkRed,
                        [ValveButtonTypeState.Blue] = DarkBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlLightLight,
                        [ValveButtonTypeState.Purple] = DarkPurple,
                        [ValveButtonTypeState.Yellow] = DarkYellow,
                        [ValveButtonTypeState.Brown] = DarkBrown
                    },
                    OpenValveForeColors =
                    {
                        [ValveButtonTypeState.Default] = DarkGreen,
                        [ValveButtonTypeState.Green] = DarkGreen,
                        [ValveButtonTypeState.Red] = DarkRed,
                        [ValveButtonTypeState.Blue] = DarkBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlLightLight,
                        [ValveButtonTypeState.Purple] = DarkPurple,
                        [ValveButtonTypeState.Yellow] = DarkYellow,
                        [ValveButtonTypeState.Brown] = DarkBrown
                    },
                    MetricValues =
                    {
                        [DisplayConditionState.Default] = SystemColors.ControlDarkDark,
                        [DisplayConditionState.WithinRange] = BrightBlue,
                        [DisplayConditionState.Warning] = DarkYellow,
                        [DisplayConditionState.AudibleWarning] = DarkYellow,
                        [DisplayConditionState.Danger] = BrightRed
                    },
                    Messages =
                    {
                        [ErrorLevel.None] = new Theme.Message() { ForeColor = SystemColors.ControlDarkDark, BackColor = SystemColors.ControlLight },
                        [ErrorLevel.Info] = new Theme.Message() { ForeColor = SystemColors.ControlDarkDark, BackColor = Color.LightBlue },
                        [ErrorLevel.Warning] = new Theme.Message() { ForeColor = SystemColors.ControlDarkDark, BackColor = Color.Gold },
                        [ErrorLevel.Error] = new Theme.Message() { ForeColor = SystemColors.ControlDarkDark, BackColor = Color.LightCoral }
                    },
                    SoundIcons =
                    {
                        [false] = Properties.Resources.sound_icon_light_off,
                        [true] = Properties.Resources.sound_icon_light_on
                    }
                };
            }
        }
        /// <summary>
        /// Builds ThemeDark as the SystemColors inverse of CreateThemeLight: ControlDarkDark
        /// becomes the background and ControlLight the text. Scalar colors are written straight
        /// into the initializer rather than through locals, so edits belong there. The valve
        /// dictionaries differ between open and closed only at the Default key, dark green when
        /// open and dark red when closed. Grey stays ControlDark behind ControlLightLight.
        /// </summary>
        private static void CreateThemeDark()
        {

            // Same guard as the other builders, so the body runs once however often this method is
            // called.
            if(ThemeDark == null)
            {
                // start and stop buttons commanded
                Color startingBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                // The starting back is ControlDarkDark stepped by -0.1f at rest and 0.1f for
                // blink, with ControlLight text stepped the same way. Back and fore never trade
                // places.
                Color startingBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);
                Color startingForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color startingForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);

                // The other five neutral states repeat the starting expressions, so all six share
                // one appearance here, as in the normal light scheme.
                Color commandedToStopBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color commandedToStopBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);
                Color commandedToStopForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color commandedToStopForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);

                Color commandedToIdleBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color commandedToIdleBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);
                Color commandedToIdleForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color commandedToIdleForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);

                Color goingToRunBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color goingToRunBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);
                Color goingToRunForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color goingToRunForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);

                Color goingToCruiseBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color goingToCruiseBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);
                Color goingToCruiseForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color goingToCruiseForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);

                Color updatingBackColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.1f);
                Color updatingBackColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.1f);
                Color updatingForeColorDefault = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.1f);
                Color updatingForeColorBlink = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.1f);

                // The pressure indicator blink pair, identical to CreateThemeLight's and equal in
                // value to the HC literals.
                Color pressureIndicatorColorDefault = LightBlue;
                Color pressureIndicatorColorBlink = DarkBlue;
                Color pressureIndicatorStrokeDefault = DarkBlue;
                Color pressureIndicatorStrokeBlink = LightBlue;

                // start and stop buttons going to
                Color startCountDownForeColorDefault = BrightYellow;
                // The countdown, stopping and going to idle pairs are identical to
                // CreateThemeLight's. Only the neutral states above differ between the two normal
                // schemes' blink colors.
                Color startCountDownForeColorBlink = DarkYellow;
                Color startCountDownBackColorDefault = DarkYellow;
                Color startCountDownBackColorBlink = BrightYellow;

                Color stoppingForeColorDefault = DarkRed;
                Color stoppingForeColorBlink = LightRed;
                Color stoppingBackColorDefault = LightRed;
                Color stoppingBackColorBlink = DarkRed;

                Color goingToIdleForeColorDefault = LightGreen;
                Color goingToIdleForeColorBlink = DarkGreen;
                Color goingToIdleBackColorDefault = DarkGreen;
                Color goingToIdleBackColorBlink = LightGreen;

                // Named "Dark", the only name InitTheme maps to a dark scheme. Dialog, status and
                // menu colors come from ControlDarkDark or ControlLight through
                // ColorHelper.ChangeBrightness, with factors from -0.7f for the dialog border to
                // 0.5f for the dialog back. Value boxes and meters are ControlText behind
                // ControlLight. Stopped is DarkRed on BrightRed, as in ThemeDarkHC. Valve, metric
                // and sound icon entries equal ThemeDarkHC's, and Messages equal ThemeLight's.
                ThemeDark = new Theme
                {
                    Name = "Dark",
                    BackColor = SystemColors.ControlDarkDark,
                    ForeColor = SystemColors.ControlLight,
                    SelectedDetailItemColor = ColorHelper.ChangeBrightness(Color.White, -0.3f),
                    DialogBorderColor = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.7f),
                    DialogBackColor = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, 0.5f),
                    DialogForeColor = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.5f),
                    TutorialBackColor = ColorHelper.ChangeBrightness(SystemColors.Control, 0.0f),
                    TutorialForeColor = ColorHelper.ChangeBrightness(SystemColors.ControlText, 0.0f),
                    StatusBackColor = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.5f),
                    StatusForeColor = ColorHelper.ChangeBrightness(SystemColors.ControlLight, -0.2f),
                    ProgramUpdateButtonBackColor = DarkYellow,
                    ProgramUpdateButtonForeColor = BrightYellow,
                    SidebarHeaderSelectedBackColor = SystemColors.ControlDarkDark,
                    SidebarHeaderSelectedForeColor = SystemColors.ControlLight,
                    MenuBackColor = ColorHelper.ChangeBrightness(SystemColors.ControlDarkDark, -0.2f),
                    MenuForeColor = ColorHelper.ChangeBrightness(SystemColors.ControlLight, 0.2f),
                    PreppedValveBackColor = BrightYellow,
                    PreppedValveForeColor = Color.Black,
                    ValueBoxBackColor = SystemColors.ControlText,
                    ValueBoxForeColor = SystemColors.ControlLight,
                    MeterBackColor = SystemColors.ControlText,
                    MeterForeColor = SystemColors.ControlLight,
                    CommandedSpeedRunningBackColor = DarkGreen,
                    CommandedSpeedRunningForeColor = LightGreen,
                    CruisingBackColor = DarkBlue,
                    CruisingForeColor = LightBlue,
                    IdlingBackColor = DarkGreen,
                    IdlingForeColor = LightGreen,
                    StoppedForeColor = DarkRed,
                    StoppedBackColor = BrightRed,
                    PressureMinIndicator = SystemColors.ControlDarkDark,
                    PressureMinIndicatorStroke = LightBlue,
                    PressureMaxIndicator = SystemColors.ControlDarkDark,
                    PressureMaxIndicatorStroke = LightBlue,
                    PressureMaxIndicatorCruiseActive = DarkBlue,
                    PressureMaxIndicatorCruiseActiveStroke = LightBlue,
                    PressureMinIndicatorCruiseActive = DarkBlue,
                    PressureMinIndicatorCruiseActiveStroke = LightBlue,
                    RPMIndicator = DarkGreen,
                    RPMIndicatorStroke = LightGreen,
                    PressureOutDropThreshold = BrightRed,
                    PressureOutMax = BrightRed,

                    StartingBackColor =
                    {
                        [false] = startingBackColorDefault,
                        [true] = startingBackColorBlink
                    },
                    StartingForeColor =
                    {
                        [false] = startingForeColorDefault,
                        [true] = startingForeColorBlink
                    },
                    StartCountDownBackColor =
                    {
                        [false] = startCountDownBackColorDefault,
                        [true] = startCountDownBackColorBlink
                    },
                    StartCountDownForeColor =
                    {
                        [false] = startCountDownForeColorDefault,
                        [true] = startCountDownForeColorBlink
                    },
                    CommandedToIdleBackColor =
                    {
                        [false] = commandedToIdleBackColorDefault,
                        [true] = commandedToIdleBackColorBlink
                    },
                    CommandedToIdleForeColor =
                    {
                        [false] = commandedToIdleForeColorDefault,
                        [true] = commandedToIdleForeColorBlink
                    },
                    CommandedToStopBackColor =
                    {
                        [false] = commandedToStopBackColorDefault,
                        [true] = commandedToStopBackColorBlink
                    },
                    CommandedToStopForeColor =
                    {
                        [false] = commandedToStopForeColorDefault,
                        [true] = commandedToStopForeColorBlink
                    },
                    StoppingBackColor =
                    {
                        [false] = stoppingBackColorDefault,
                        [true] = stoppingBackColorBlink
                    },
                    StoppingForeColor =
                    {
                        [false] = stoppingForeColorDefault,
                        [true] = stoppingForeColorBlink
                    },
                    GoingToIdleBackColor =
                    {
                        [false] = goingToIdleBackColorDefault,
                        [true] = goingToIdleBackColorBlink
                    },
                    GoingToIdleForeColor =
                    {
                        [false] = goingToIdleForeColorDefault,
                        [true] = goingToIdleForeColorBlink
                    },
                    GoingToRunBackColor =
                    {
                        [false] = goingToRunBackColorDefault,
                        [true] = goingToRunBackColorBlink
                    },
                    GoingToRunForeColor =
                    {
                        [false] = goingToRunForeColorDefault,
                        [true] = goingToRunForeColorBlink
                    },
                    GoingToCruiseBackColor =
                    {
                        [false] = goingToCruiseBackColorDefault,
                        [true] = goingToCruiseBackColorBlink
                    },
                    GoingToCruiseForeColor =
                    {
                        [false] = goingToCruiseForeColorDefault,
                        [true] = goingToCruiseForeColorBlink
                    },
                    UpdatingBackColor =
                    {
                        [false] = updatingBackColorDefault,
                        [true] = updatingBackColorBlink
                    },
                    UpdatingForeColor =
                    {
                        [false] = updatingForeColorDefault,
                        [true] = updatingForeColorBlink
                    },
                    PressureIndicatorColorBlink =
                    {
                        [false] = pressureIndicatorColorDefault,
                        [true] = pressureIndicatorColorBlink
                    },
                    PressureIndicatorStrokeBlink =
                    {
                        [false] = pressureIndicatorStrokeDefault,
                        [true] = pressureIndicatorStrokeBlink
                    },
                    OpenValveBackColors =
                    {
                        [ValveButtonTypeState.Default] = DarkGreen,
                        [ValveButtonTypeState.Green] = DarkGreen,
                        [ValveButtonTypeState.Red] = DarkRed,
                        [ValveButtonTypeState.Blue] = DarkBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlDark,
                        [ValveButtonTypeState.Purple] = DarkPurple,
                        [ValveButtonTypeState.Yellow] = BrightYellow,
                        [ValveButtonTypeState.Brown] = DarkBrown
                    },
                    ClosedValveBackColors =
                    {
                        [ValveButtonTypeState.Default] = DarkRed,
                        [ValveButtonTypeState.Green] = DarkGreen,
                        [ValveButtonTypeState.Red] = DarkRed,
                        [ValveButtonTypeState.Blue] = DarkBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlDark,
                        [ValveButtonTypeState.Purple] = DarkPurple,
                        [ValveButtonTypeState.Yellow] = BrightYellow,
                        [ValveButtonTypeState.Brown] = DarkBrown
                    },
                    ClosedValveForeColors =
                    {
                        [ValveButtonTypeState.Default] = LightRed,
                        [ValveButtonTypeState.Green] = LightGreen,
                        [ValveButtonTypeState.Red] = LightRed,
                        [ValveButtonTypeState.Blue] = LightBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlLightLight,
                        [ValveButtonTypeState.Purple] = LightPurple,
                        [ValveButtonTypeState.Yellow] = DarkYellow,
                        [ValveButtonTypeState.Brown] = LightBrown
                    },
                    OpenValveForeColors =
                    {
                        [ValveButtonTypeState.Default] = LightGreen,
                        [ValveButtonTypeState.Green] = LightGreen,
                        [ValveButtonTypeState.Red] = LightRed,
                        [ValveButtonTypeState.Blue] = LightBlue,
                        [ValveButtonTypeState.Grey] = SystemColors.ControlLightLight,
                        [ValveButtonTypeState.Purple] = LightPurple,
                        [ValveButtonTypeState.Yellow] = DarkYellow,
                        [ValveButtonTypeState.Brown] = LightBrown
                    },
                    MetricValues =
                    {
                        [DisplayConditionState.Default] = SystemColors.ControlLight,
                        [DisplayConditionState.WithinRange] = LightBlue,
                        [DisplayConditionState.Warning] = BrightYellow,
                        [DisplayConditionState.AudibleWarning] = BrightYellow,
                        [DisplayConditionState.Danger] = LightRed
                    },
                    Messages =
                    {
                        [ErrorLevel.None] = new Theme.Message() { ForeColor = SystemColors.ControlDarkDark, BackColor = SystemColors.ControlLight },
                        [ErrorLevel.Info] = new Theme.Message() { ForeColor = SystemColors.ControlDarkDark, BackColor = Color.LightBlue },
                        [ErrorLevel.Warning] = new Theme.Message() { ForeColor = SystemColors.ControlDarkDark, BackColor = Color.Gold },
                        [ErrorLevel.Error] = new Theme.Message() { ForeColor = SystemColors.ControlDarkDark, BackColor = Color.LightCoral }
                    },
                    SoundIcons =
                    {
                        [false] = Properties.Resources.sound_icon_dark_off,
                        [true] = Properties.Resources.sound_icon_dark_on
                    }
                };
            }
        }
    }
}
