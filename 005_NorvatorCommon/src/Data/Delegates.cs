/*
 * Handler signatures for data point events, each taking the sender and its own event-args type,
 * following the standard .NET event pattern.
 */
namespace Norvator.Common.Data
{
	public delegate void DataPointValueChanged(object sender, DataPointValueChangedEventArgs e);
	public delegate void DataPointValueWithoutUnitsChanged(object sender, DataPointValueWithoutUnitsChangedEventArgs e);
	public delegate void DataPointEstimatedValueChanged(object sender, DataPointEstimatedValueChangedEventArgs e);
	public delegate void DataPointAlarmSilenced(object sender, DataPointSilencedEventArgs e);
}
