/*
 * Sends every character or string written, and every Flush and Close, to a list of TextWriters in
 * the order they were added. Add ignores null and writers already in the list, so each target
 * receives the output once.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Norvator.Common.Utils
{
    /// <summary>
    /// A TextWriter that combines one or more TextWriters into one interface
    /// </summary>
    public class MultiTextWriter : TextWriter
    {
        List<TextWriter> writers = new List<TextWriter>();

        public void Add(TextWriter writer)
        {
            if(writer == null)
            {
                return;
            }

            if (!writers.Contains(writer))
            {
                writers.Add(writer);
            }
        }

        /// <summary>
        /// TextWriter's other Write overloads end up here by default, so overriding this one covers
        /// them.
        /// </summary>
        public override void Write(char value)
        {
            foreach (TextWriter writer in writers)
            {
                if (writer != null)
                {
                    writer.Write(value);
                }
            }
        }

        /// <summary>
        /// Overridden too, so whole strings reach each target in one call instead of one character
        /// at a time.
        /// </summary>
        public override void Write(string value)
        {
            foreach (TextWriter writer in writers)
            {
                if (writer != null)
                {
                    writer.Write(value);
                }
            }
        }

        public override void Flush()
        {
            foreach (TextWriter writer in writers)
            {
                if (writer != null)
                {
                    writer.Flush();
                }
            }
        }

        /// <summary>
        /// Each target is closed, but the writers stay in the list.
        /// </summary>
        public override void Close()
        {
            foreach (TextWriter writer in writers)
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Reports ASCII whatever the targets' own encodings are.
        /// </summary>
        public override Encoding Encoding => Encoding.ASCII;
    }
}
