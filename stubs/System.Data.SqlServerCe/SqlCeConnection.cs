// Stand-in for SQL Server Compact's SqlCeConnection: a connection to a SQLite file that must already exist.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeConnection : DbConnection
	{
		private string mConnectionString;

		public SqlCeConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		internal SqliteConnection Inner { get; private set; }

		/// <summary>The transaction begun on this connection and not yet ended.</summary>
		internal SqlCeTransaction CurrentTransaction { get; set; }

		public override string ConnectionString
		{
			get { return mConnectionString; }
			set
			{
				mConnectionString = value;
				var builder = ToSqlite(value);
				builder.Mode = SqliteOpenMode.ReadWrite;
				Inner = new SqliteConnection(builder.ToString());
			}
		}

		public override string Database
		{
			get { return Inner.Database; }
		}

		public override string DataSource
		{
			get { return Inner.DataSource; }
		}

		public override string ServerVersion
		{
			get { return "4.0.8876.1"; }
		}

		public override ConnectionState State
		{
			get { return Inner.State; }
		}

		public override void Open()
		{
			try
			{
				Inner.Open();
				using (var command = Inner.CreateCommand())
				{
					// Reading the schema makes a file that is no database fail here, as it does on open in SQL Server Compact.
					command.CommandText = "PRAGMA schema_version;";
					command.ExecuteScalar();
				}
			}
			catch (SqliteException ex)
			{
				Inner.Close();
				throw SqlCeException.From(ex);
			}
		}

		public override void Close()
		{
			Inner.Close();
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		public new SqlCeTransaction BeginTransaction()
		{
			return (SqlCeTransaction)BeginDbTransaction(IsolationLevel.ReadCommitted);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			CurrentTransaction = new SqlCeTransaction(this, isolationLevel);
			return CurrentTransaction;
		}

		protected override DbCommand CreateDbCommand()
		{
			return new SqlCeCommand(null, this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Inner.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>SQL Server Compact connection string ("Data Source=file.sdf") to a SQLite one.</summary>
		internal static SqliteConnectionStringBuilder ToSqlite(string connectionString)
		{
			var ce = new DbConnectionStringBuilder { ConnectionString = connectionString };
			object dataSource;
			ce.TryGetValue("Data Source", out dataSource);
			return new SqliteConnectionStringBuilder { DataSource = (string)dataSource, Pooling = false };
		}
	}
}
