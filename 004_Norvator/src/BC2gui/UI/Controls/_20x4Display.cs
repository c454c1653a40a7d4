using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text;
using System.Windows.Forms;

using Norvator.Common.Utils;

namespace Norvator.BC2gui.UI.Controls
{
    /// <summary>
    /// An LCD-like control that emulates a 20x4 character display.
    /// It provides built-in glyphs for most common characters, but
    /// will also rendere custom glyphs using the Write overload
    /// that takes a character, line, column, and font.
    /// </summary>
    public class _20x4Display : Control
    {
        #region Constants

        /// <summary>
        /// Stored in every cell that Clear or a line write empties.
        /// </summary>
        private const char BLANK = ' ';
        private const int NUM_ROWS = 4;
        private const int NUM_COLS = 20;

        #endregion Constants

        private Color backGroundColor = Color.LightBlue;
        private Color foreGroundColor = Color.DarkBlue;
        /// <summary>
        /// Indexed [row, col]. Init fills every cell before the first paint, and Draw reads all 80
        /// cells each time.
        /// </summary>
        private char[,] data = new char[NUM_ROWS, NUM_COLS];
        private readonly List<CustomCharacter> customCharacters = new List<CustomCharacter>();
        private float? charSize;
        private float? charHeight;

        /// <summary>
        /// Enforces the use of double buffering by the control.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // Starts from the base parameters so the standard styles are kept and only the
                // composited bit is added.
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;   // WS_EX_COMPOSITED
                return cp;
            }
        }

        #region Public Properties

        /// <summary>
        /// The background color of the display.
        /// </summary>
        public Color BackGroundColor
        {
            get
            {
                return backGroundColor;
            }
            set
            {
                // Repaints only on a real change, so setting the same color twice costs nothing.
                if (value != backGroundColor)
                {
                    backGroundColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets and sets the color of the font used on the control.
        /// </summary>
        public Color ForeGroundColor
        {
            get
            {
                return foreGroundColor;
            }
            set
            {
                if (value != foreGroundColor)
                {
                    foreGroundColor = value;
                    Invalidate();
                }
            }
        }

        #endregion Public Properties

        #region Construction

        /// <summary>
        /// CTOR
        /// </summary>
        public _20x4Display()
        {
            InitializeComponent();
            Init();
        }

        #endregion Construction

        #region Event handlers

        /// <summary>
        /// Resets the internal calculations used to determine character widths
        /// and initiates a repaint of the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // charSize scales with ClientSize.Width, so a stale value would draw text too wide or
            // too narrow after a resize.
            base.OnSizeChanged(e);

            // Force the metrics to be recalculated.
            charSize = null;

            // Reset the positions of all the glyphs on the screen.
            Invalidate();
        }

        /// <summary>
        /// Renders graphics on the control.
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            Draw(pe.Graphics);
        }

        #endregion Event handlers

        private void Init()
        {
            // Fills the screen with consecutive character codes from 33 upward, one per cell, so
            // the last of the 80 cells holds code 112.
            char[,] contents = new char[NUM_ROWS, NUM_COLS];
            int i = 33;
            for (int row = 0; row < NUM_ROWS; row++)
            {
                for (int col = 0; col < NUM_COLS; col++)
                {
                    contents[row, col] = (char)i++;
                }
            }
            Write(contents);
            Invalidate();
        }

        /// <summary>
        /// Clear the screen.
        /// </summary>
        public void Clear()
        {
            // Custom glyphs are dropped here too; Write overloads leave them in place.
            for (int row = 0; row < NUM_ROWS; row++)
            {
                for (int col = 0; col < NUM_COLS; col++)
                {
                    data[row, col] = BLANK;
                }
            }

            // Clear out any custom character glyphs.
            customCharacters.Clear();

            // Update the display.
            Invalidate();
        }

        /// <summary>
        /// Clears the specified line on the display and then writes
        /// the specified text at that line. Text that is longer than the
        /// available space will be truncated, so consider word-wrapping text
        /// before passing it in. Text that is too short will simply be padded
        /// with blanks at the end of the line.
        /// </summary>
        /// <param name="value">The text to write to the specified line. This argument cannot be null: pass in an empty string if you wish to blank the entire line without writing anything.</param>
        /// <param name="line">The line number to write the text to. Valid values are 0 to 3, inclusive.</param>
        /// <param name="alignment">The alignment for the text. Valid values are HorizontalAlignment.Left and HorizontalAlignment.Right. Center is not yet implemented.</param>
        public void Write(string value, int line, HorizontalAlignment alignment)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value", "Null value when writing to the screen.");
            }

            if (alignment == HorizontalAlignment.Center)
            {
                throw new NotImplementedException("HorizontalAlignment.Center is not implemented.");
            }

            if (line < 0 || line > NUM_ROWS - 1)
            {
                throw new ArgumentException(
                    String.Format(
                        "Invalid line number when writing to the screen. Expected line in the range of {0} to {1}. Got {2}.",
                        0,
                        NUM_ROWS - 1,
                        line
                    ),
                    "line"
                );
            }

            // Blank the line before writing.
            for (int i = 0; i < NUM_COLS; i++)
            {
                // Blanking first means shorter text never leaves characters from the previous
                // write on the line.
                data[line, i] = BLANK;
            }

            if (alignment == HorizontalAlignment.Left)
            {
                // Keeps the first 20 characters; the rest are dropped.
                for (int i = 0; i < Math.Min(value.Length, NUM_COLS); i++)
                {
                    data[line, i] = value[i];
                }
            }
            else if (alignment == HorizontalAlignment.Right)
            {
                // Right-aligns and keeps the last 20 characters. A 5-character string lands in
                // columns 15 to 19. A 25-character string starts at index 5 and fills columns 0 to
                // 19.
                for (int i = Math.Max(0, value.Length - NUM_COLS); i < value.Length; i++)
                {
                    data[line, i + (NUM_COLS - value.Length)] = value[i];
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Clears the specified line on the display and then writes
        /// the specified text to that line. Text that is longer than the
        /// available space will be truncated, so consider word-wrapping text
        /// before passing it in.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="line"></param>
        public void Write(string value, int line)
        {
            Write(value, line, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Writes the specified contents to the screen.
        /// </summary>
        /// <param name="value"></param>
        public void Write(char[,] value)
        {
            // Requires exactly 4 rows by 20 columns; any other shape throws before any cell is
            // changed.
            if (value.GetLength(0) != NUM_ROWS || value.GetLength(1) != NUM_COLS)
            {
                throw new ArgumentException(
                    String.Format(
                        "Expected array of {0} rows and {1} columns. Got {2} and {3}, respectively.",
                        NUM_ROWS,
                        NUM_COLS,
                        value.GetLength(0), value.GetLength(1)
                    ),
                    "value"
                );
            }

            // Copy glyph values into our 2D array
            for (int row = 0; row < NUM_ROWS; row++)
            {
                for (int col = 0; col < NUM_COLS; col++)
                {
                    data[row, col] = value[row, col];
                }
            }

            Invalidate();
        }

        /// <summary>
        /// Writes a single character to the display at the specified row
        /// and line. Custom glyphs are supported: passing in a char and
        /// a font will cause the specified glyph to appear in that position.
        /// </summary>
        public void Write(char c, byte line, byte column, Font font)
        {
            // Each call appends, so two glyphs at the same position are both drawn. Only Clear
            // empties the list. The font is held by reference and never disposed here, so it must
            // stay usable until Clear runs. Line and column are not checked against the 4x20 grid.
            customCharacters.Add(new CustomCharacter(c, line, column, font));
            Invalidate();
        }

        #region Draw

        private void Draw(Graphics g)
        {
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            g.SmoothingMode = SmoothingMode.HighQuality;

            // Each time a glyph is drawn, MeasureString
            // gets called. MeasureString pounds the crap
            // out of the processor. Here, we're caching
            // the values; if those values are reset, we
            // recalculate the caches.
            if (charSize == null)
            {
                CalculateMetrics(g);
            }

            float rowHeight = ClientSize.Height / 4.0f;
            float voffset = rowHeight - charSize.Value;

            // Text is drawn without a background, so the whole surface is cleared first.
            g.Clear(BackGroundColor);

            // The brush and font are created per paint and disposed with it. charSize is used as
            // the font's pixel height.
            using (SolidBrush brush = new SolidBrush(ForeGroundColor))
            using (Font font = new Font("Courier New", charSize.Value, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                // First draw any custom glyphs...
                for (int i = 0; i < customCharacters.Count; i++)
                {
                    CustomCharacter c = customCharacters[i];

                    // Measuring ten characters and dividing spreads the fixed padding
                    // MeasureString adds over all ten. For example, a width of 200 gives a cell
                    // width x of 19, so column 3 starts at 57 + 3.8 = 60.8.
                    SizeF size = g.MeasureString(new string('M', 10), font);
                    float x = size.Width * 0.95f / 10;
                    float y = c.line * rowHeight + voffset - 0.15f * rowHeight;

                    RectangleF rect = new RectangleF(
                        x * c.column + x / 5,
                        y,
                        x,
                        size.Height
                    );
                    g.DrawStringInRectantangle(new string(c.glyph, 1), c.font, brush, rect);
                }

                for (int line = 0; line < NUM_ROWS; line++)
                {
                    float y = line * rowHeight + voffset - 0.15f * rowHeight;

                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < NUM_COLS; i++)
                    {
                        sb.Append(data[line, i]);
                    }
                    // Each line is one string drawn from x = 0, so column positions follow the
                    // font's advance rather than a fixed cell grid.
                    g.DrawString(sb.ToString(), font, brush, 0, y);
                }
            }
        }

        #endregion Draw

        #region Helpers

        /// <summary>
        /// Measures a test string at a known font size to calculate the
        ///
        /// -character height
        /// -screen width to font size ratio
        ///
        /// and caches both values.
        /// </summary>
        /// <param name="g"></param>
        private void CalculateMetrics(Graphics g)
        {
            // The measurement is taken at a known 120-pixel size. Text width scales linearly with
            // font size, so one measurement gives the size for any width.
            float testFontSize = 120;
            SizeF testStringSize;

            using (Font font = new Font(FontFamily.GenericMonospace, testFontSize, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                // Approximately what the system will try to fit in a single row.
                testStringSize = g.MeasureString(new string('M', NUM_COLS), font);
            }
            // Gives the pixel size at which 20 characters fill the width. For example, 20 M's
            // measuring 1500 at 120 px on a 400-wide control give 400 * 120 / 1500 = 32.
            charSize = (float)ClientSize.Width * testFontSize / testStringSize.Width;
            charHeight = testStringSize.Height;
        }

        #endregion Helpers

        #region CustomCharacter

        /// <summary>
        /// Immutable record of one glyph, its font, and its grid position.
        /// </summary>
        public class CustomCharacter
        {
            public readonly char glyph;
            public readonly Font font;
            public readonly byte line;
            public readonly byte column;

            public CustomCharacter(char glyph, byte line, byte column, Font font)
            {
                this.glyph = glyph;
                this.font = font;
                this.line = line;
                this.column = column;
            }
        }

        #endregion CustomCharacter

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion Component Designer generated code
    }
}
