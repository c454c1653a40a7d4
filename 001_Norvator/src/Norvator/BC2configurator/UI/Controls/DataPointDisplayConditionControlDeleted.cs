namespace Norvator.BC2configurator.UI.Controls
{
	/// <summary>
	/// Raised by a rule row's delete button; the owner removes the rule and the row.
	/// </summary>
	internal delegate void DataPointDisplayConditionControlDeleted(object sender, DataPointDisplayConditionControlDeletedEventArgs e);
}
