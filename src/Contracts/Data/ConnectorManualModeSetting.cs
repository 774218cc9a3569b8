namespace Contracts.Data
{
	/// <summary>
	/// One entity that a manual sync is asked to import: its type and its identifier.
	/// </summary>
	public class ConnectorManualModeSetting
	{
		public ConnectorMappingEntityType Type { get; set; }

		public string Value { get; set; }
	}
}
