// Stand-in for SQL Server Compact's SqlCeDataReader over SQLite. SQLite keeps fewer storage types
// than SQL CE, so the typed getters convert what SQLite hands back (Int64, text dates, blob GUIDs).
using System.Collections;
using System.Data.Common;
using System.Globalization;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeDataReader : DbDataReader
	{
		private readonly DbDataReader inner;

		internal SqlCeDataReader(DbDataReader inner)
		{
			this.inner = inner;
		}

		public override int Depth { get { return inner.Depth; } }
		public override int FieldCount { get { return inner.FieldCount; } }
		public override bool HasRows { get { return inner.HasRows; } }
		public override bool IsClosed { get { return inner.IsClosed; } }
		public override int RecordsAffected { get { return inner.RecordsAffected; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		public override bool Read() { return inner.Read(); }
		public override bool NextResult() { return inner.NextResult(); }
		public override void Close() { inner.Close(); }
		public override string GetName(int ordinal) { return inner.GetName(ordinal); }
		public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
		public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
		public override Type GetFieldType(int ordinal) { return CeType(inner.GetFieldType(ordinal)); }
		public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++)
				values[i] = GetValue(i);
			return count;
		}

		/// <summary>
		/// SQLite keeps integers as Int64 (identity keys among them); SQL CE's are Int32.
		/// </summary>
		public override object GetValue(int ordinal)
		{
			return Narrow(inner.GetValue(ordinal));
		}

		/// <summary>
		/// Any integer within Int32 range comes back as Int32 in this stub, even from a bigint
		/// column, where SQL Server Compact would give Int64. A value outside that range stays
		/// Int64.
		/// </summary>
		internal static object Narrow(object value)
		{
			if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
				return (int)(long)value;
			return value;
		}
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

		/// <summary>
		/// LINQ to SQL buffers results in a DataTable built from this schema, so it names the types
		/// SQL CE would: Int32 for SQLite's Int64 and, for the program's numeric points, Double.
		/// </summary>
		public override DataTable GetSchemaTable()
		{
			DataTable schema = inner.GetSchemaTable();
			foreach (DataRow row in schema.Rows)
				row["DataType"] = CeType((Type)row["DataType"]);
			return schema;
		}

		private static Type CeType(Type type)
		{
			// Every Int64 field type is reported as Int32, and every Decimal as Double, in this
			// stub. SQL Server Compact reports bigint columns as Int64 and numeric columns as
			// Decimal.
			return type == typeof(long) ? typeof(int) : type == typeof(decimal) ? typeof(double) : type;
		}

		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }

		public override DateTime GetDateTime(int ordinal)
		{
			object value = GetValue(ordinal);
			return value is DateTime ? (DateTime)value : DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
		}

		public override Guid GetGuid(int ordinal)
		{
			object value = GetValue(ordinal);
			if (value is Guid)
				return (Guid)value;
			byte[] bytes = value as byte[];
			return bytes != null ? new Guid(bytes) : new Guid(value.ToString());
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		}
	}
}
