using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Norvator.Common.Utils
{
    public static class AppHelper
    {
        /// <summary>
        /// The folder of the running program's executable.
        /// </summary>
        public static string ProgramAssemblyDirectory
        {
            get { return Path.GetDirectoryName(Application.ExecutablePath); }
        }

        /// <summary>
        /// %ProgramData%\NorvaTor\productName, created if missing. Every program passing the same
        /// name shares the folder.
        /// </summary>
        public static string GetProgramDataDirectory(string productName)
        {
            string path = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                StaticProperties.COMPANY_NAME,
                productName);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The UTC time the assembly file was last written, as "yyyy-MM-dd HH:mm:ss". The file
        /// time is used because deterministic builds leave no build time in the PE header.
        /// </summary>
        public static string GetBuildTime(Assembly assembly)
        {
            return File.GetLastWriteTimeUtc(assembly.Location).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The source revision the build stamps as the SourceRevisionId assembly metadata; empty
        /// when there is none.
        /// </summary>
        public static string GetSourceControlVersion(Assembly assembly)
        {
            return assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .FirstOrDefault(a => a.Key == "SourceRevisionId")?.Value ?? string.Empty;
        }

        /// <summary>
        /// Turns on the protected DoubleBuffered property of any control.
        /// </summary>
        public static void SetDoubleBuffered(Control control)
        {
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(control, true, null);
        }

        /// <summary>
        /// Runs handler, with the control as sender, on a click and on the Enter key.
        /// </summary>
        public static void AssignEnterClickHandler(Control control, EventHandler handler)
        {
            control.Click += handler;
            control.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    handler(control, e);
                }
            };
        }

        /// <summary>
        /// Binds Checked to source.property, written back as soon as it changes.
        /// </summary>
        public static void BindCheckBox(this CheckBox box, object source, string property)
        {
            box.DataBindings.Add(new Binding("Checked", source, property, true, DataSourceUpdateMode.OnPropertyChanged));
        }

        /// <summary>
        /// Selects source.property's value in the box and writes SelectedValue back on each change.
        /// No Binding: under Mono one cannot write while the property is still null, and the failed
        /// write cancels validation, so the form holding the box would not close.
        /// </summary>
        public static void BindDropDownValue(ComboBox box, object source, string property)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(source)[property];
            object value = descriptor.GetValue(source);
            if (value != null)
            {
                box.SelectedValue = value;
            }
            box.SelectedValueChanged += (s, e) => descriptor.SetValue(source, box.SelectedValue);
        }

        /// <summary>
        /// Binds Text to source.property, written back when the box validates (on leaving it), so
        /// parse sees the finished text; parse converts it and receives the Binding as sender. Text
        /// that still does not convert is not written.
        /// </summary>
        public static void BindTextBox(TextBox box, object source, string property, ConvertEventHandler parse)
        {
            Binding binding = new Binding("Text", source, property, true);
            binding.Parse += parse;
            box.DataBindings.Add(binding);
        }
    }
}
