// Stand-in for SQL Server Compact's SqlCeException: a SQLite error carried with the SQL Server Compact native error number.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public class SqlCeException : DbException
	{
		private const int SQLITE_CANTOPEN = 14, SQLITE_NOTADB = 26, SQLITE_CORRUPT = 11;
		private const int SQLITE_CONSTRAINT_UNIQUE = 2067, SQLITE_CONSTRAINT_PRIMARYKEY = 1555;

		public SqlCeException(string message, int nativeError, Exception innerException)
			: base(message, innerException)
		{
			NativeError = nativeError;
		}

		/// <summary>SQL Server Compact error number, e.g. 25046 (database not found).</summary>
		public int NativeError { get; private set; }

		internal static SqlCeException From(SqliteException ex)
		{
			switch (ex.SqliteExtendedErrorCode)
			{
				case SQLITE_CONSTRAINT_UNIQUE:
				case SQLITE_CONSTRAINT_PRIMARYKEY:
					// "UNIQUE constraint failed: Table.Column" -> SQL Server Compact's wording, which names the constraint UQ__Table.
					var table = ex.Message.Substring(ex.Message.LastIndexOf(':') + 1).Trim().Split('.')[0];
					return new SqlCeException("A duplicate value cannot be inserted into a unique index. [ Table name = " + table
						+ ",Constraint name = UQ__" + table + " ]", 25016, ex);
			}

			switch (ex.SqliteErrorCode)
			{
				case SQLITE_CANTOPEN:
					return new SqlCeException("The database file cannot be found. " + ex.Message, 25046, ex);
				case SQLITE_NOTADB:
				case SQLITE_CORRUPT:
					return new SqlCeException("The database file may be corrupted. " + ex.Message, 25017, ex);
				default:
					return new SqlCeException(ex.Message, ex.SqliteErrorCode, ex);
			}
		}
	}
}
