// Stand-in for SQL Server Compact's SqlCeCommand: runs the statement on SQLite, its DDL turned into SQLite's.
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeCommand : DbCommand
	{
		private readonly SqliteCommand mInner = new SqliteCommand();
		private SqlCeConnection mConnection;

		public SqlCeCommand(string commandText, SqlCeConnection connection)
		{
			CommandText = commandText;
			mConnection = connection;
		}

		public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction)
			: this(commandText, connection)
		{
			DbTransaction = transaction;
		}

		public override string CommandText { get; set; }

		/// <summary>The types of the result columns, where the entity framework's command tree gives them.</summary>
		internal Type[] ColumnTypes { get; set; }

		public override int CommandTimeout
		{
			get { return mInner.CommandTimeout; }
			set { mInner.CommandTimeout = value; }
		}

		/// <summary>
		/// The command type always reads Text here and a value set is ignored, whereas SQL Server
		/// Compact also accepts TableDirect.
		/// </summary>
		public override CommandType CommandType
		{
			get { return CommandType.Text; }
			set { }
		}

		public override UpdateRowSource UpdatedRowSource { get; set; }

		public override bool DesignTimeVisible { get; set; }

		protected override DbConnection DbConnection
		{
			get { return mConnection; }
			set { mConnection = (SqlCeConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return mInner.Parameters; }
		}

		protected override DbTransaction DbTransaction { get; set; }

		public override void Cancel()
		{
			mInner.Cancel();
		}

		/// <summary>
		/// Prepare does nothing in this stub, whereas SQL Server Compact prepares the command on
		/// its open connection.
		/// </summary>
		public override void Prepare()
		{
		}

		protected override DbParameter CreateDbParameter()
		{
			return mInner.CreateParameter();
		}

		public override int ExecuteNonQuery()
		{
			return Run(() => mInner.ExecuteNonQuery());
		}

		public override object ExecuteScalar()
		{
			using (var reader = ExecuteDbDataReader(CommandBehavior.Default))
			{
				return reader.Read() ? reader.GetValue(0) : null;
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return new SqlCeDataReader(Run(() => mInner.ExecuteReader(behavior)), ColumnTypes);
		}

		private T Run<T>(Func<T> execute)
		{
			mInner.Connection = mConnection.Inner;
			var transaction = (SqlCeTransaction)DbTransaction;
			mInner.Transaction = transaction != null ? transaction.GetInner()
				: mConnection.CurrentTransaction != null ? mConnection.CurrentTransaction.Started : null;
			mInner.CommandText = Translate(CommandText);
			try
			{
				return execute();
			}
			catch (SqliteException ex)
			{
				throw SqlCeException.From(ex);
			}
		}

		private static readonly Regex sIdentity = new Regex(@"\b(BIGINT|INTEGER|INT)\s+PRIMARY\s+KEY\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", RegexOptions.IgnoreCase);
		private static readonly Regex sInteger = new Regex(@"\bINTEGER\b(?!\s+PRIMARY\s+KEY\s+AUTOINCREMENT)", RegexOptions.IgnoreCase);
		private static readonly Regex sTableConstraint = new Regex(@"^\s*(UNIQUE|PRIMARY\s+KEY|CONSTRAINT|FOREIGN\s+KEY|CHECK)\b", RegexOptions.IgnoreCase);
		private static readonly Regex sText = new Regex(@"\b(NVARCHAR\s*\(\s*\d+\s*\)|NTEXT)", RegexOptions.IgnoreCase);
		private static readonly Regex sForeignKey = new Regex(
			@"^\s*ALTER\s+TABLE\s+\[?(\w+)\]?\s+ADD\s+CONSTRAINT\s+\[?([\w.]+)\]?\s+FOREIGN\s+KEY\s*\(\s*\[?(\w+)\]?\s*\)\s*REFERENCES\s+\[?(\w+)\]?\s*\(\s*\[?(\w+)\]?\s*\)\s*ON\s+DELETE\s+CASCADE.*$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline);

		/// <summary>
		/// SQL Server Compact DDL to SQLite's: IDENTITY keys become rowid keys (INTEGER is kept for them, the
		/// 4-byte INTEGER columns become INT), table constraints move after the columns, text compares without case
		/// as in SQL Server Compact, and a cascading foreign key added afterwards (which SQLite can't add) becomes a
		/// trigger that deletes the child rows.
		/// </summary>
		internal static string Translate(string sql)
		{
			var match = sForeignKey.Match(sql);
			if (match.Success)
			{
				return string.Format("CREATE TRIGGER [{1}] AFTER DELETE ON [{3}] BEGIN DELETE FROM [{0}] WHERE [{2}] = OLD.[{4}]; END;",
					match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value, match.Groups[4].Value, match.Groups[5].Value);
			}

			if (!Regex.IsMatch(sql, @"^\s*(CREATE|ALTER)\s+TABLE\b", RegexOptions.IgnoreCase))
			{
				return sql;
			}

			sql = sIdentity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
			sql = sInteger.Replace(sql, "INT");
			sql = sText.Replace(sql, "$1 COLLATE NOCASE");
			int open = sql.IndexOf('('), close = sql.LastIndexOf(')');
			if (!Regex.IsMatch(sql, @"^\s*CREATE\s+TABLE\b", RegexOptions.IgnoreCase) || open < 0 || close < open)
			{
				return sql;
			}

			// For example, CREATE TABLE T (Id INT PRIMARY KEY IDENTITY(1,1), CONSTRAINT U UNIQUE
			// (Name), Name NVARCHAR(50)) reaches this point as Id INTEGER PRIMARY KEY
			// AUTOINCREMENT, CONSTRAINT U UNIQUE (Name), Name NVARCHAR(50) COLLATE NOCASE.
			// Splitting at commas outside parentheses yields three items, and the CONSTRAINT item
			// is moved to the end.
			var columns = new System.Collections.Generic.List<string>();
			var constraints = new System.Collections.Generic.List<string>();
			int depth = 0, start = open + 1;
			for (var i = open + 1; i <= close; i++)
			{
				var c = sql[i];
				if (c == '(') depth++;
				else if (c == ')' && depth > 0) depth--;
				else if ((c == ',' && depth == 0) || i == close)
				{
					var item = sql.Substring(start, i - start);
					(sTableConstraint.IsMatch(item) ? constraints : columns).Add(item);
					start = i + 1;
				}
			}

			columns.AddRange(constraints);
			return sql.Substring(0, open + 1) + string.Join(",", columns) + sql.Substring(close);
		}
	}
}
