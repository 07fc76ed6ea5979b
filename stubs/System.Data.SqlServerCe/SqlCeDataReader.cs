// Stand-in for SQL Server Compact's SqlCeDataReader: SQLite values handed back as the SQL Server Compact column types give them.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeDataReader : DbDataReader
	{
		private readonly SqliteDataReader mInner;
		private readonly Type[] mColumnTypes;

		internal SqlCeDataReader(SqliteDataReader inner, Type[] columnTypes = null)
		{
			mInner = inner;
			mColumnTypes = columnTypes;
		}

		/// <summary>The column's value, as the type that the command expects for it where it says one (an IDENTITY key is stored as SQLite's 64-bit rowid).</summary>
		public override object GetValue(int ordinal)
		{
			var value = GetColumnValue(ordinal);
			var type = mColumnTypes != null && ordinal < mColumnTypes.Length ? mColumnTypes[ordinal] : null;
			return type == null || value == DBNull.Value || type.IsInstanceOfType(value) || !(value is IConvertible)
				? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private object GetColumnValue(int ordinal)
		{
			var value = mInner.GetValue(ordinal);
			if (value == DBNull.Value)
			{
				return value;
			}

			// SQLite hands back only long, double, string or byte array values, so the declared
			// type name decides the value's type. For example, a column declared decimal(18,2) is
			// upper-cased and cut at the parenthesis to DECIMAL, so a stored double 1.5 comes back
			// as decimal 1.5.
			switch (GetDataTypeName(ordinal).ToUpperInvariant().Split('(')[0].Trim())
			{
				case "BIT":
					return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
				case "INT":
					return Convert.ToInt32(value, CultureInfo.InvariantCulture);
				case "SMALLINT":
					return Convert.ToInt16(value, CultureInfo.InvariantCulture);
				case "TINYINT":
					return Convert.ToByte(value, CultureInfo.InvariantCulture);
				case "BIGINT":
				case "INTEGER":
					return Convert.ToInt64(value, CultureInfo.InvariantCulture);
				case "FLOAT":
				case "REAL":
					return Convert.ToDouble(value, CultureInfo.InvariantCulture);
				case "NUMERIC":
				case "DECIMAL":
				case "MONEY":
					return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
				case "DATETIME":
					return value is string text ? DateTime.Parse(text, CultureInfo.InvariantCulture) : value;
				case "UNIQUEIDENTIFIER":
					return value is string guid ? new Guid(guid) : value;
				default:
					return value;
			}
		}

		public override object this[int ordinal]
		{
			get { return GetValue(ordinal); }
		}

		public override object this[string name]
		{
			get { return GetValue(GetOrdinal(name)); }
		}

		public override int FieldCount
		{
			get { return mInner.FieldCount; }
		}

		public override bool HasRows
		{
			get { return mInner.HasRows; }
		}

		public override bool IsClosed
		{
			get { return mInner.IsClosed; }
		}

		public override int RecordsAffected
		{
			get { return mInner.RecordsAffected; }
		}

		public override int Depth
		{
			get { return mInner.Depth; }
		}

		public override bool Read()
		{
			return mInner.Read();
		}

		public override bool NextResult()
		{
			return mInner.NextResult();
		}

		public override bool IsDBNull(int ordinal)
		{
			return mInner.IsDBNull(ordinal);
		}

		public override string GetName(int ordinal)
		{
			return mInner.GetName(ordinal);
		}

		public override int GetOrdinal(string name)
		{
			return mInner.GetOrdinal(name);
		}

		public override string GetDataTypeName(int ordinal)
		{
			return mInner.GetDataTypeName(ordinal);
		}

		/// <summary>
		/// For a null value this falls back to SQLite's field type, and otherwise it gives the
		/// converted value's type. SQL Server Compact gives the column's type in either case.
		/// </summary>
		public override Type GetFieldType(int ordinal)
		{
			return IsDBNull(ordinal) ? mInner.GetFieldType(ordinal) : GetValue(ordinal).GetType();
		}

		public override int GetValues(object[] values)
		{
			var count = Math.Min(values.Length, FieldCount);
			for (var i = 0; i < count; i++)
			{
				values[i] = GetValue(i);
			}

			return count;
		}

		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return mInner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return mInner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }

		public override IEnumerator GetEnumerator()
		{
			return new DbEnumerator(this);
		}

		public override void Close()
		{
			mInner.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				mInner.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
