/*
 * Internal enum naming the two persistence implementations available here.
 */
namespace Intuit.Jalrato.Map.Features.Metrix.Persistence
{
	internal enum PersistenceImplementation
	{
		SqlServerCompact,
		DevartSqlite
	}
}
