using System.Collections.Generic;
using System.Drawing;

namespace Norvator.Common.UI.Controls
{
    /// <summary>
    /// One state of a status icon as a summary dialog lists it: the picture, what it means and
    /// what to check.
    /// </summary>
    public class IconSummaryItem
    {
        public IconSummaryItem(Image image, string description, List<string> tips, bool skipSummary, bool highlighted)
        {
            Image = image;
            Description = description;
            Tips = tips;
            SkipSummary = skipSummary;
            Highlighted = highlighted;
        }

        public Image Image { get; private set; }
        public string Description { get; private set; }
        public List<string> Tips { get; private set; }
        /// <summary>
        /// True for states the list of all states leaves out; they still show as the current state.
        /// </summary>
        public bool SkipSummary { get; private set; }
        /// <summary>
        /// Draws the item emphasised. Every icon passes false.
        /// </summary>
        public bool Highlighted { get; private set; }
    }
}
