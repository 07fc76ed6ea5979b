// Stand-in for SQL Server Compact's SqlCeTransaction over SQLite.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// As in SQL Server Compact, only commands given this transaction run in it; others on the same connection
	/// commit on their own. The SQLite transaction is begun when the first such command runs.
	/// </summary>
	public sealed class SqlCeTransaction : DbTransaction
	{
		private readonly SqlCeConnection mConnection;
		private readonly IsolationLevel mIsolationLevel;
		private SqliteTransaction mInner;

		internal SqlCeTransaction(SqlCeConnection connection, IsolationLevel isolationLevel)
		{
			mConnection = connection;
			mIsolationLevel = isolationLevel;
		}

		public override IsolationLevel IsolationLevel
		{
			get { return mIsolationLevel; }
		}

		protected override DbConnection DbConnection
		{
			get { return mConnection; }
		}

		/// <summary>The SQLite transaction if begun: every command on the connection must then join it.</summary>
		internal SqliteTransaction Started
		{
			get { return mInner; }
		}

		internal SqliteTransaction GetInner()
		{
			return mInner ?? (mInner = mConnection.Inner.BeginTransaction());
		}

		public override void Commit()
		{
			if (mInner != null)
			{
				mInner.Commit();
			}

			End();
		}

		public override void Rollback()
		{
			if (mInner != null)
			{
				mInner.Rollback();
			}

			End();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && mInner != null)
			{
				mInner.Dispose();
			}

			End();
			base.Dispose(disposing);
		}

		private void End()
		{
			mInner = null;
			if (mConnection.CurrentTransaction == this)
			{
				mConnection.CurrentTransaction = null;
			}
		}
	}
}
