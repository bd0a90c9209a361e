// Stand-in for SQL Server Compact's SqlCeCommand over SQLite. It translates the parts of the SQL CE
// dialect that SQLite lacks before running the command.
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeCommand : DbCommand
	{
		private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
		private static readonly Regex Identity = new Regex(@"\bInt\s+NOT\s+NULL\s+IDENTITY\b", Options);
		private static readonly Regex PrimaryKey = new Regex(@",\s*CONSTRAINT\s+\S+\s+PRIMARY\s+KEY\s*\([^)]*\)", Options);
		private static readonly Regex ForeignKey = new Regex(@"^\s*ALTER\s+TABLE\s+.*\bADD\s+CONSTRAINT\b.*\bFOREIGN\s+KEY\b", Options);
		private static readonly Regex Tables = new Regex(@"FROM\s+INFORMATION_SCHEMA\.TABLES\s+WHERE\s+TABLE_NAME\s*=\s*'([^']*)'", Options);
		private static readonly Regex Columns = new Regex(@"FROM\s+INFORMATION_SCHEMA\.COLUMNS\s+WHERE\s+TABLE_NAME\s*=\s*'([^']*)'\s+AND\s+COLUMN_NAME\s*=\s*'([^']*)'", Options);
		private static readonly Regex Top = new Regex(@"SELECT\s+TOP\s*\(\s*(\d+)\s*\)\s*", Options);
		private static readonly Regex PaddedName = new Regex(@"\[([^\]]*?)\s+\]");

		private readonly SqliteCommand inner = new SqliteCommand();
		private SqlCeConnection connection;
		private SqlCeTransaction transaction;

		public override string CommandText { get; set; }
		public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
		public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
		protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }

		protected override DbConnection DbConnection
		{
			get { return connection; }
			set
			{
				connection = (SqlCeConnection)value;
				inner.Connection = connection == null ? null : connection.Inner;
			}
		}

		protected override DbTransaction DbTransaction
		{
			get { return transaction; }
			set
			{
				transaction = (SqlCeTransaction)value;
				inner.Transaction = transaction == null ? null : transaction.Inner;
			}
		}

		public override void Cancel()
		{
			inner.Cancel();
		}

		/// <summary>
		/// Prepare does nothing in this stub, while SQL Server Compact's SqlCeCommand builds a
		/// prepared version of the command.
		/// </summary>
		public override void Prepare()
		{
		}

		protected override DbParameter CreateDbParameter()
		{
			return inner.CreateParameter();
		}

		public override int ExecuteNonQuery()
		{
			string sql = Translate(CommandText);
			// Statements that Translate empties, such as adding a foreign-key constraint, are not
			// run and report 0 rows in this stub, where SQL Server Compact would create the
			// constraint.
			if (sql.Length == 0)
				return 0;
			inner.CommandText = sql;
			return inner.ExecuteNonQuery();
		}

		/// <summary>
		/// SQLite counts in Int64; SQL CE answers an Int32 where the value fits.
		/// </summary>
		public override object ExecuteScalar()
		{
			inner.CommandText = Translate(CommandText);
			return SqlCeDataReader.Narrow(inner.ExecuteScalar());
		}

		public new SqlCeDataReader ExecuteReader()
		{
			return (SqlCeDataReader)ExecuteDbDataReader(CommandBehavior.Default);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			inner.CommandText = Translate(CommandText);
			return new SqlCeDataReader(inner.ExecuteReader(behavior));
		}

		/// <summary>
		/// Turns SQL CE text into SQLite text; an empty result means there is nothing to run.
		/// </summary>
		internal static string Translate(string sql)
		{
			if (ForeignKey.IsMatch(sql))
				return string.Empty;
			sql = sql.Replace("CONVERT(Int,@@IDENTITY)", "last_insert_rowid()");
			if (Identity.IsMatch(sql))
				sql = PrimaryKey.Replace(Identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT"), string.Empty);
			sql = Tables.Replace(sql, m => string.Format("FROM sqlite_master WHERE type = 'table' AND name = '{0}'", m.Groups[1].Value));
			sql = Columns.Replace(sql, m => string.Format("FROM pragma_table_info('{0}') WHERE name = '{1}'", m.Groups[1].Value, m.Groups[2].Value.TrimEnd()));
			sql = PaddedName.Replace(sql, "[$1]");
			for (Match top = Top.Match(sql); top.Success; top = Top.Match(sql))
			{
				int end = ScopeEnd(sql, top.Index);
				sql = sql.Insert(end, " LIMIT " + top.Groups[1].Value);
				sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "SELECT ");
			}
			return sql;
		}

		/// <summary>
		/// Where the SELECT starting at start ends: before the closing bracket of its sub-query, or
		/// at the end of the text.
		/// </summary>
		private static int ScopeEnd(string sql, int start)
		{
			int open = start - 1;
			while (open >= 0 && char.IsWhiteSpace(sql[open]))
				open--;
			if (open < 0 || sql[open] != '(')
				return sql.TrimEnd().TrimEnd(';').Length;
			int depth = 1;
			for (int i = open + 1; i < sql.Length; i++)
			{
				if (sql[i] == '(') depth++;
				else if (sql[i] == ')' && --depth == 0) return i;
			}
			return sql.Length;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
