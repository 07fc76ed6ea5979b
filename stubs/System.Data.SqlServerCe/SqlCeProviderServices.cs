// Stand-in for SQL Server Compact's entity framework provider services: SQLite's provider writes the SQL, SqlCeCommand runs it.
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Linq;

namespace System.Data.SqlServerCe
{
	internal sealed class SqlCeProviderServices : DbProviderServices
	{
		internal static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

		private static readonly DbProviderServices sSqlite = (DbProviderServices)Type.GetType(
			"System.Data.SQLite.Linq.SQLiteProviderServices, System.Data.SQLite.Linq", true)
			.GetField("Instance", Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Public | Reflection.BindingFlags.Static).GetValue(null);

		protected override string GetDbProviderManifestToken(DbConnection connection)
		{
			return "4.0";
		}

		protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
		{
			// The manifest token is ignored and SQLite's manifest with ISO8601 dates is returned,
			// so store types and functions are SQLite's, where SQL Server Compact's provider gives
			// its own manifest.
			return sSqlite.GetProviderManifest("ISO8601");
		}

		protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
		{
			var query = commandTree as DbQueryCommandTree;
			var insert = commandTree as DbInsertCommandTree;
			var update = commandTree as DbUpdateCommandTree;
			var result = query != null ? ((CollectionType)query.Query.ResultType.EdmType).TypeUsage
				: insert != null && insert.Returning != null ? insert.Returning.ResultType
				: update != null && update.Returning != null ? update.Returning.ResultType : null;
			var row = result != null ? result.EdmType as RowType : null;
			return new Definition(sSqlite.CreateCommandDefinition(providerManifest, commandTree),
				row == null ? null : row.Properties.Select(p => p.TypeUsage.EdmType is PrimitiveType type ? type.ClrEquivalentType : null).ToArray());
		}

		private sealed class Definition : DbCommandDefinition
		{
			private readonly DbCommandDefinition mSqlite;
			private readonly Type[] mColumnTypes;

			internal Definition(DbCommandDefinition sqlite, Type[] columnTypes)
			{
				mSqlite = sqlite;
				mColumnTypes = columnTypes;
			}

			public override DbCommand CreateCommand()
			{
				var sqlite = mSqlite.CreateCommand();
				// last_rows_affected() is a function of SQLite's own ADO.NET provider; SQLite itself names it changes().
				var command = new SqlCeCommand(sqlite.CommandText.Replace("last_rows_affected()", "changes()"), null) { ColumnTypes = mColumnTypes };
				foreach (DbParameter source in sqlite.Parameters)
				{
					var parameter = command.CreateParameter();
					parameter.ParameterName = source.ParameterName;
					parameter.DbType = source.DbType;
					parameter.Direction = source.Direction;
					parameter.Value = source.Value;
					command.Parameters.Add(parameter);
				}

				return command;
			}
		}
	}
}
