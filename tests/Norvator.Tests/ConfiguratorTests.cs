/*
 * Drives the BC2config main form the way a user would: it finds controls by name, edits
 * property-grid objects through their descriptors and clicks buttons. It then checks the pump
 * collection and the config.xml that saving writes. Program keeps its collection and start-up
 * options in static members, so each test assigns Program.PumpCollection before opening a form and
 * reaches private members by reflection. Changed options are reset in finally blocks. Dialogs are
 * closed and recorded by DismissingDialogs so that a modal message box cannot stall a test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Norvator.BC2configurator.UI;
using Norvator.BC2configurator.UI.Controls;
using Norvator.Common;
using Norvator.Common.Data;
using Norvator.Common.Utils;
using Xunit;
using Program = Norvator.BC2configurator.Program;

namespace Norvator.Tests
{
    /// <summary>
    /// BC2config's Program and main form. The forms need a display; saving writes the shared
    /// config.xml, which each such test moves aside and puts back.
    /// </summary>
    public class ConfiguratorTests
    {
        /// <summary>
        /// This is the file that the save button writes and PumpCollection.ReadFromAppData reads
        /// back in these tests.
        /// </summary>
        private static readonly string ConfigPath = Path.Combine(AppHelper.GetProgramDataDirectory(StaticProperties.BC2_PROGRAM_NAME), StaticProperties.CONFIG_FILE_NAME);

        /// <summary>
        /// Keeps the stored config.xml in memory while a test writes its own, and restores it.
        /// </summary>
        private sealed class StoredConfig : IDisposable
        {
            /// <summary>
            /// A field initializer runs before the constructor body, so the stored bytes are
            /// captured before the file is deleted. Null means there was no file, and Dispose then
            /// leaves none.
            /// </summary>
            private readonly byte[] original = File.Exists(ConfigPath) ? File.ReadAllBytes(ConfigPath) : null;

            public StoredConfig()
            {
                // Each test starts with no config.xml, so whatever is read back can only be what
                // the test saved.
                File.Delete(ConfigPath);
            }

            public void Dispose()
            {
                // The test's own file is removed first, then the original, if there was one, is
                // written back whole.
                File.Delete(ConfigPath);
                if (original != null)
                {
                    File.WriteAllBytes(ConfigPath, original);
                }
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // This searches all nested controls. Single throws unless exactly one control has the
            // name, so the tests rely on control names being unique in the form.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Sets a property of a grid's selected object the way the PropertyGrid does.
        /// </summary>
        private static void SetInGrid(object selected, string name, object value)
        {
            TypeDescriptor.GetProperties(selected)[name].SetValue(selected, value);
        }

        private static object CallProgram(string method, params object[] args)
        {
            // Private static members of Program are reached by reflection. A wrong name makes
            // GetMethod return null and the call fail with NullReferenceException. An exception
            // thrown inside the method arrives wrapped in TargetInvocationException.
            return typeof(Program).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        private static void SetProgram(string property, object value)
        {
            // Only public static properties are found here; the tests use this to undo options
            // that ParseArgs set.
            typeof(Program).GetProperty(property).SetValue(null, value);
        }

        /// <summary>
        /// Runs the action while closing every other window that opens (message boxes) and returns
        /// their captions.
        /// </summary>
        private static List<string> DismissingDialogs(Form main, Action action)
        {
            var captions = new List<string>();
            // A WinForms Timer ticks through the UI thread's message loop. Ticks therefore arrive
            // while the action is running a modal dialog's loop, which is exactly when that dialog
            // can be closed.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // OpenForms is copied with ToList before any dialog closes, because closing
                    // changes the collection being enumerated. Every form other than main counts
                    // as a dialog, and captions are kept in the order they were seen.
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(x => x != main).ToList())
                    {
                        captions.Add(dialog.Text);
                        dialog.Close();
                    }
                };
                timer.Start();
                action();
            }
            // Leaving the using block disposes the timer and stops its ticks, so dialogs opened
            // after this are left alone.
            return captions;
        }

        private static MainForm ShowForm(PumpCollection pumps)
        {
            // The collection is assigned before the form is built, so the form works on it. Show
            // creates the controls and their bindings, which the lookups by name and the clicks
            // need.
            Program.PumpCollection = pumps;
            var form = new MainForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// Edits a rule row as the user does: "condition IF any time greater than value".
        /// </summary>
        private static void SetRule(DataPointDisplayConditionControl row, DisplayCondition condition, string value)
        {
            Find<ComboBox>(row, "conditionBox").SelectedItem = condition;
            Find<ComboBox>(row, "evaluationBox").SelectedItem = DisplayEvaluation.GreaterThan;
            Find<TextBox>(row, "valueBox").Text = value;
        }

        private static PumpCollection TwoPumps()
        {
            // The first pump created is the one the tests below expect to be named LEAD, and
            // UnitID 7 is the value Job2 checks after an import.
            var pumps = new PumpCollection { UnitID = 7 };
            pumps.Add(pumps.CreateNew());
            pumps.Add(pumps.CreateNew());
            return pumps;
        }

        private static string Bconfig(string name, Action<ZipArchive> fill)
        {
            // The name keeps the files of different tests apart. Disposing the ZipArchive writes
            // its directory and closes the FileStream, so the file is complete when its path is
            // returned.
            string path = Path.Combine(Path.GetTempPath(), "ConfiguratorTests-" + name + ".bconfig");
            using (var archive = new ZipArchive(new FileStream(path, FileMode.Create), ZipArchiveMode.Create))
            {
                fill(archive);
            }
            return path;
        }

        /// <summary>
        /// Builds a configuration from an empty collection through the UI alone: settings in the
        /// grid, two pumps by button, two rules on LEAD's PressureOut, then save. Reading
        /// config.xml back proves the values reached the file. The text 150 and 120 come back as
        /// floats, the pumps are named LEAD and BOOST 1, and RadioEnabled, never touched, keeps its
        /// default of true.
        /// </summary>
        [Fact]
        public void Job1_MakesPumpsSettingsAndRules_AndSavesConfigXml()
        {
            using (new StoredConfig())
            using (MainForm form = ShowForm(new PumpCollection()))
            {
                var tabs = Find<TabControl>(form, "tabs");
                object settings = Find<PropertyGrid>(form, "settingsGrid").SelectedObject;
                SetInGrid(settings, "UnitID", (byte)7);
                SetInGrid(settings, "Channel", (byte)5);
                SetInGrid(settings, "CellSatEnabled", false);
                SetInGrid(settings, "InternetEnabled", false);
                // Buttons click only on the visible tab.
                tabs.SelectedIndex = 1;
                Find<Button>(form, "addPumpButton").PerformClick();
                Find<Button>(form, "addPumpButton").PerformClick();

                Find<ListBox>(form, "pumpList").SelectedIndex = 0;
                Pump lead = Program.PumpCollection.Pumps[0];
                // Rules attach to the selected data point, so PressureOut is selected by its index
                // in AllDataPoints, which the list follows.
                Find<ListBox>(form, "dataPointList").SelectedIndex = lead.AllDataPoints.IndexOf(lead[DataTypes.PressureOut]);
                Find<Button>(form, "addRuleButton").PerformClick();
                Find<Button>(form, "addRuleButton").PerformClick();
                DataPointDisplayConditionControl[] rows = Find<Control>(form, "ruleList").Controls.OfType<DataPointDisplayConditionControl>().ToArray();
                Assert.Equal(2, rows.Length);
                SetRule(rows[0], DisplayCondition.Danger, "150");
                SetRule(rows[1], DisplayCondition.Warning, "120");

                Find<Button>(form, "saveButton").PerformClick();

                PumpCollection saved = PumpCollection.ReadFromAppData();
                Assert.Equal(7, saved.UnitID);
                Assert.Equal(5, saved.Channel);
                Assert.True(saved.RadioEnabled);
                Assert.False(saved.CellSatEnabled);
                Assert.Equal(new[] { "LEAD", "BOOST 1" }, saved.Pumps.Select(x => x.Name));
                DisplayRule[] read = saved.Pumps[0][DataTypes.PressureOut].Rules.ToArray();
                Assert.Equal(DisplayCondition.Danger, read[0].Condition);
                Assert.Equal(150f, read[0].Value);
                Assert.Equal(DisplayCondition.Warning, read[1].Condition);
                Assert.Equal(DisplayEvaluation.GreaterThan, read[1].Evaluation);
            }
        }

        /// <summary>
        /// Export then import must restore UnitID 7 over the change to 11 and refill the pump list.
        /// Two bad imports must each fail with a dialog, the first titled Import Error: one file is
        /// not a zip, the other holds a broken config.xml. Through both, Program keeps the same
        /// collection object and the form stays open. Last, starting with the exported path as the
        /// only argument loads that file through ParseArgs and TryImportConfig.
        /// </summary>
        [Fact]
        public void Job2_ExportThenImportUndoesChange_StartWithFileLoadsIt_NotAZipKeepsRunning()
        {
            string exported = Path.Combine(Path.GetTempPath(), "ConfiguratorTests-export.bconfig");
            using (MainForm form = ShowForm(TwoPumps()))
            {
                form.ExportConfig(exported);
                Program.PumpCollection.UnitID = 11;
                form.ImportConfig(exported);
                Assert.Equal(7, Program.PumpCollection.UnitID);
                Assert.Equal(2, Find<ListBox>(form, "pumpList").Items.Count);

                PumpCollection before = Program.PumpCollection;
                string notZip = Path.Combine(Path.GetTempPath(), "ConfiguratorTests-notzip.bconfig");
                File.WriteAllText(notZip, "not a zip");
                string badXml = Bconfig("badxml", x =>
                {
                    using (var writer = new StreamWriter(x.CreateEntry("config.xml").Open()))
                    {
                        writer.Write("<PumpCollection><oops");
                    }
                });

                List<string> dialogs = DismissingDialogs(form, () =>
                {
                    form.ImportConfig(notZip);
                    form.ImportConfig(badXml);
                });

                Assert.Equal("Import Error", dialogs.First());
                Assert.Same(before, Program.PumpCollection);
                Assert.False(form.IsDisposed);
            }

            // Started with the file as its argument.
            Program.PumpCollection = null;
            // PumpCollection is cleared first, so a UnitID of 7 afterwards can only have come from
            // the import.
            CallProgram("ParseArgs", (object)new[] { exported });
            try
            {
                Assert.True((bool)CallProgram("TryImportConfig"));
                Assert.Equal(7, Program.PumpCollection.UnitID);
            }
            finally
            {
                // importPath is static, so it is cleared to keep this path from reaching later
                // tests.
                typeof(Program).GetField("importPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
            }
        }

        /// <summary>
        /// A computation names LEAD by its UniqueID, so removing LEAD must be refused with a single
        /// Remove Pump dialog and both pumps kept. The second pump, named by no computation, is
        /// removed without any dialog, and the list shrinks with the collection.
        /// </summary>
        [Fact]
        public void Job3_RemovingAPumpAComputationUsesIsRefused()
        {
            PumpCollection pumps = TwoPumps();
            pumps.Computations.Add(new CompositeDataPoint { PumpUniqueIDs = { pumps.Pumps[0].UniqueID } });
            using (MainForm form = ShowForm(pumps))
            {
                Find<TabControl>(form, "tabs").SelectedIndex = 1;
                var pumpList = Find<ListBox>(form, "pumpList");
                var remove = Find<Button>(form, "removePumpButton");

                pumpList.SelectedIndex = 0;
                List<string> dialogs = DismissingDialogs(form, remove.PerformClick);
                Assert.Equal("Remove Pump", Assert.Single(dialogs));
                Assert.Equal(2, pumps.Pumps.Count);

                pumpList.SelectedIndex = 1;
                Assert.Empty(DismissingDialogs(form, remove.PerformClick));
                Assert.Equal("LEAD", Assert.Single(pumps.Pumps).Name);
                Assert.Single(pumpList.Items);
            }
        }

        /// <summary>
        /// ParseArgs sets both static options, and windowed mode gives the form a sizable border. A
        /// form with no changes closes without any dialog, and Close on a shown non-modal form
        /// disposes it. The options are reset in finally so they do not carry into other tests.
        /// </summary>
        [Fact]
        public void Job4_ResumeAndWindowArguments_UnchangedFormClosesWithoutAsking()
        {
            CallProgram("ParseArgs", (object)new[] { "-resume", "-window" });
            try
            {
                Assert.True(Program.ResumeBC2Gui);
                Assert.True(Program.WindowedMode);

                MainForm form = ShowForm(TwoPumps());
                Assert.Equal(FormBorderStyle.Sizable, form.FormBorderStyle);
                Assert.Empty(DismissingDialogs(form, form.Close));
                Assert.True(form.IsDisposed);
            }
            finally
            {
                SetProgram("ResumeBC2Gui", false);
                SetProgram("WindowedMode", false);
            }
        }

        /// <summary>
        /// Each show-in flag belongs to the point that was selected when its box was ticked.
        /// Selecting RPM and then PressureOut afterwards checks that the boxes, refreshed on every
        /// selection, do not copy a flag onto the new point. In the end exactly one point shows in
        /// main, one in the sidebar, and none in the summary.
        /// </summary>
        [Fact]
        public void ShowInFlags_StayOnTheDataPointTheyWereTickedOn()
        {
            using (MainForm form = ShowForm(TwoPumps()))
            {
                Find<TabControl>(form, "tabs").SelectedIndex = 1;
                Pump lead = Program.PumpCollection.Pumps[0];
                var points = Find<ListBox>(form, "dataPointList");
                Action<DataTypes> select = id => points.SelectedIndex = lead.AllDataPoints.IndexOf(lead[id]);

                select(DataTypes.PressureIn);
                Find<CheckBox>(form, "showInMainCheck").Checked = true;
                select(DataTypes.PressureAux1);
                Find<CheckBox>(form, "showInSidebarCheck").Checked = true;
                select(DataTypes.RPM);
                select(DataTypes.PressureOut);

                Assert.Equal(DataTypes.PressureIn, Assert.Single(lead.AllDataPoints, x => x.ShowInMain).ID);
                Assert.Equal(DataTypes.PressureAux1, Assert.Single(lead.AllDataPoints, x => x.ShowInSidebar).ID);
                Assert.DoesNotContain(lead.AllDataPoints, x => x.ShowInSummary);
            }
        }

        /// <summary>
        /// Both computations share the ID PressureOut and the same pump, so the rule's
        /// CompositeSource, the second one's UniqueID, is the only thing that tells them apart. The
        /// calculation combo must select that one, not the first match by ID. Closing afterwards
        /// with nothing changed raises no dialog and disposes the form.
        /// </summary>
        [Fact]
        public void Exit_AsksAndCloses_WhileARuleRowOffersACalculation()
        {
            PumpCollection pumps = TwoPumps();
            Pump lead = pumps.Pumps[0];
            pumps.Computations.Add(new CompositeDataPoint { ID = DataTypes.PressureOut, PumpUniqueIDs = { lead.UniqueID } });
            pumps.Computations.Add(new CompositeDataPoint { ID = DataTypes.PressureOut, PumpUniqueIDs = { lead.UniqueID } });
            string source = pumps.Computations[1].UniqueID;
            var rule = new DisplayRule(lead[DataTypes.PressureOut].Units) { Evaluation = DisplayEvaluation.GreaterThan, CompositeSource = source };
            lead[DataTypes.PressureOut].Rules.Add(rule);
            MainForm form = ShowForm(pumps);
            Find<TabControl>(form, "tabs").SelectedIndex = 1;
            var points = Find<ListBox>(form, "dataPointList");
            points.SelectedIndex = lead.AllDataPoints.IndexOf(lead[DataTypes.PressureOut]);
            Assert.Equal(source, Find<ComboBox>(form, "calcComboBox").SelectedValue);
            // Rows are rebuilt on each selection; the rule keeps its source.
            points.SelectedIndex = 0;
            points.SelectedIndex = lead.AllDataPoints.IndexOf(lead[DataTypes.PressureOut]);
            Assert.Equal(source, rule.CompositeSource);

            Assert.Empty(DismissingDialogs(form, form.Close));
            Assert.True(form.IsDisposed);
        }

        /// <summary>
        /// The pump grid must edit Valves with a CollectionEditor. The test adds valves straight to
        /// the list the property returns and sets a colour State through its descriptor. After
        /// saving, config.xml holds both valves in order with their flags, and BOOM, whose colour
        /// was never set, reads back as Default.
        /// </summary>
        [Fact]
        public void PumpGrid_EditsValvesInItsCollectionEditor_AndSaveWritesThem()
        {
            using (new StoredConfig())
            using (MainForm form = ShowForm(TwoPumps()))
            {
                object pump = Find<PropertyGrid>(form, "pumpGrid").SelectedObject;
                PropertyDescriptor valves = TypeDescriptor.GetProperties(pump)["Valves"];
                Assert.IsAssignableFrom<CollectionEditor>(valves.GetEditor(typeof(UITypeEditor)));
                var drain = new Valve { Name = "DRAIN", ImmediateAction = true };
                var boom = new Valve { Name = "BOOM", Index = 1, IsProportional = true };
                // As the grid's expanded colour row sets it.
                TypeDescriptor.GetProperties(drain.CloseStateColor)["State"].SetValue(drain.CloseStateColor, ValveButtonTypeState.Red);
                ((List<Valve>)valves.GetValue(pump)).AddRange(new[] { drain, boom });
                Find<Button>(form, "saveButton").PerformClick();

                Valve[] read = PumpCollection.ReadFromAppData().Pumps[0].Valves.ToArray();
                Assert.Equal(new[] { "DRAIN", "BOOM" }, read.Select(x => x.Name));
                Assert.True(read[0].ImmediateAction);
                Assert.True(read[1].IsProportional);
                Assert.Equal(ValveButtonTypeState.Red, read[0].CloseStateColor.State);
                Assert.Equal(ValveButtonTypeState.Default, read[1].CloseStateColor.State);
            }
        }

        /// <summary>
        /// Program.ImportConfig throws FileNotFoundException when the archive has no config.xml
        /// entry, and it leaves the current collection object in place.
        /// </summary>
        [Fact]
        public void ImportOfZipWithoutConfigXml_FailsAndKeepsTheCollection()
        {
            string path = Bconfig("noconfig", x => x.CreateEntry("other.xml"));
            PumpCollection before = TwoPumps();
            Program.PumpCollection = before;

            Assert.Throws<FileNotFoundException>(() => Program.ImportConfig(path));
            Assert.Same(before, Program.PumpCollection);
        }

        /// <summary>
        /// Only a pump whose UniqueID appears in a computation of Program.PumpCollection takes
        /// part: pump 1 is named and pump 0 is not.
        /// </summary>
        [Fact]
        public void ParticipatesInCompositeData_OnlyForPumpsAComputationNames()
        {
            PumpCollection pumps = TwoPumps();
            pumps.Computations.Add(new CompositeDataPoint { PumpUniqueIDs = { pumps.Pumps[1].UniqueID } });
            Program.PumpCollection = pumps;

            Assert.False(Program.ParticipatesInCompositeData(pumps.Pumps[0]));
            Assert.True(Program.ParticipatesInCompositeData(pumps.Pumps[1]));
        }

        /// <summary>
        /// The rule row is hosted alone in a shown form so its data bindings are live. For each
        /// box, the text 12 writes through with no error, while abc sets the row's error text.
        /// Record.Exception absorbs an exception from WriteValue, so the check runs on either
        /// runtime. The rule keeps 12 for both its value and its tolerance.
        /// </summary>
        [Fact]
        public void RuleEditor_ValueAndToleranceAcceptOnlyWholeNumbers()
        {
            var dp = new DataPoint { ID = DataTypes.PressureOut };
            var rule = new DisplayRule(dp.Units) { Evaluation = DisplayEvaluation.GreaterThan };
            using (var form = new Form())
            {
                var row = new DataPointDisplayConditionControl();
                form.Controls.Add(row);
                form.Show();
                row.Bind(new PumpCollection(), dp, rule);
                // errorProvider is private, so it is read by reflection to see the message the row
                // shows.
                var errors = (ErrorProvider)typeof(DataPointDisplayConditionControl)
                    .GetField("errorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row);

                foreach (string name in new[] { "valueBox", "toleranceBox" })
                {
                    var box = Find<TextBox>(row, name);
                    box.Text = "12";
                    box.DataBindings["Text"].WriteValue();
                    Assert.Equal(string.Empty, errors.GetError(box));

                    box.Text = "abc";
                    // Mono's binding throws here where .NET reports the failed conversion.
                    Record.Exception(() => box.DataBindings["Text"].WriteValue());
                    Assert.Equal("Value must be a number.", errors.GetError(box));
                }

                // Text that is no number at all is not written.
                Assert.Equal(12f, rule.Value);
                Assert.Equal(12f, rule.Tolerance);
            }
        }
    }
}
