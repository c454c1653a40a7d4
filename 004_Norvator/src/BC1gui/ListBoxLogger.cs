using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Norvator.BC1gui
{
    /// <summary>
    /// A log stream that keeps the last lines written to it and shows them in a ListBox once one
    /// is attached. Lines may be written from any thread.
    /// </summary>
    public class ListBoxLogger : TextWriter
    {
        private const int MAX_LINES = 1000;

        private readonly List<string> lines = new List<string>();
        private readonly StringBuilder line = new StringBuilder();
        private ListBox listBox;

        public override Encoding Encoding => Encoding.UTF8;

        /// <summary>
        /// Shows the kept lines in the list box, then every new one. The list box's handle must
        /// exist.
        /// </summary>
        public void Attach(ListBox target)
        {
            lock (lines)
            {
                listBox = target;
                target.Items.Clear();
                target.Items.AddRange(lines.ToArray());
            }
        }

        public override void Write(char value)
        {
            lock (lines)
            {
                if (value == '\n')
                {
                    AddLine(line.ToString().TrimEnd('\r'));
                    line.Clear();
                }
                else
                {
                    line.Append(value);
                }
            }
        }

        public override void Write(string value)
        {
            if (value == null)
            {
                return;
            }
            foreach (char c in value)
            {
                Write(c);
            }
        }

        private void AddLine(string text)
        {
            lines.Add(text);
            if (lines.Count > MAX_LINES)
            {
                lines.RemoveAt(0);
            }

            ListBox target = listBox;
            if (target != null && target.IsHandleCreated)
            {
                target.BeginInvoke(new MethodInvoker(delegate
                {
                    target.Items.Add(text);
                    if (target.Items.Count > MAX_LINES)
                    {
                        target.Items.RemoveAt(0);
                    }
                    target.TopIndex = target.Items.Count - 1;
                }));
            }
        }
    }
}
