/*
 * Marks a DrawMode member whose summary item should be flagged as skippable.
 */
using System;

namespace Norvator.Common.UI.Controls
{
    public class SkipSummaryAttribute : Attribute
    {
        public SkipSummaryAttribute()
            : base()
        { }
    }
}
