/*
 * The three run types a sync is started and ended with.
 */
namespace Contracts.Data
{
	public enum ConnectorRunType
	{
		UIImport,
		ServiceImport,
		ManualImport
	}
}
