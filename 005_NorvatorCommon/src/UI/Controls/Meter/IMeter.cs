/*
 * Internal contract for a meter with a Minimum–Maximum range, a current Value, an optional display
 * colour, a border width and added indicators.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Norvator.Common.UI.Controls.Meter
{
    internal interface IMeter
	{
		IEnumerable<MeterIndicator> Indicators {get;}

		void AddIndicator(MeterIndicator i);

		double Minimum {get;set;}
		double Maximum {get;set;}
		double Value {get;set;}
		Color? DisplayColor {get;set;}
		int BorderW {get;set;}
	}
}
