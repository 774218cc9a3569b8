/*
 * The three entity types a manual sync setting can name.
 */
namespace Contracts.Data
{
	public enum ConnectorMappingEntityType
	{
		Job,
		Company,
		StaffContact
	}
}
