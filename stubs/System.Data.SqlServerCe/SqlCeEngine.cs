// Stand-in for SQL Server Compact's SqlCeEngine: creates an empty SQLite database file.
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeEngine : IDisposable
	{
		private readonly string mConnectionString;

		public SqlCeEngine(string connectionString)
		{
			mConnectionString = connectionString;
		}

		/// <summary>Fails when the file already exists, as SQL Server Compact does.</summary>
		public void CreateDatabase()
		{
			var builder = SqlCeConnection.ToSqlite(mConnectionString);
			if (File.Exists(builder.DataSource))
			{
				throw new SqlCeException("The database file already exists. [ File name = " + builder.DataSource + " ]", 25114, null);
			}

			builder.Mode = SqliteOpenMode.ReadWriteCreate;
			try
			{
				using (var connection = new SqliteConnection(builder.ToString()))
				{
					connection.Open();
					// Writing the header makes the file a database of its own (length > 0).
					using (var command = connection.CreateCommand())
					{
						command.CommandText = "PRAGMA user_version = 1;";
						command.ExecuteNonQuery();
					}
				}
			}
			catch (SqliteException ex)
			{
				throw SqlCeException.From(ex);
			}
		}

		public void Dispose()
		{
		}
	}
}
