/*
 * Exposes a list of icon summaries, the current summary and a type name.
 */
using System.Collections.Generic;

namespace Norvator.Common.UI.Controls
{
    public interface IIconSummarizable
	{
		List<IconSummaryItem> IconSummaries{get;}
		IconSummaryItem CurrentIconSummary{get;}
		string IconTypeName{get;}
	}
}
