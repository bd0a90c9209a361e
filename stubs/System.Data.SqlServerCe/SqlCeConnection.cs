// Stand-in for SQL Server Compact's SqlCeConnection: an event file is a SQLite database opened
// through Mono.Data.Sqlite. LINQ to SQL switches to its SQL CE mode on this type's full name.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeConnection : DbConnection
	{
		private string connectionString;
		internal SqliteConnection Inner { get; private set; }

		public SqlCeConnection() : this(string.Empty)
		{
		}

		public SqlCeConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set
			{
				connectionString = value ?? string.Empty;
				Inner = new SqliteConnection(string.Format("Data Source={0};Version=3", FilePath(connectionString)));
			}
		}

		/// <summary>
		/// The file named by "Data Source", with backslashes turned into this system's separator so
		/// SQLite opens the same file that .NET's file APIs see.
		/// </summary>
		internal static string FilePath(string connectionString)
		{
			var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			object source;
			if (!builder.TryGetValue("Data Source", out source))
				return string.Empty;
			return Path.DirectorySeparatorChar == '/' ? source.ToString().Replace('\\', '/') : source.ToString();
		}

		public override string Database { get { return string.Empty; } }
		public override string DataSource { get { return FilePath(connectionString); } }
		public override string ServerVersion { get { return "3.5"; } }
		public override ConnectionState State { get { return Inner.State; } }

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		public override void Open()
		{
			Inner.Open();
		}

		public override void Close()
		{
			Inner.Close();
		}

		public new SqlCeCommand CreateCommand()
		{
			return new SqlCeCommand { Connection = this };
		}

		protected override DbCommand CreateDbCommand()
		{
			return CreateCommand();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return new SqlCeTransaction(this, Inner.BeginTransaction());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Inner.Dispose();
			base.Dispose(disposing);
		}
	}

	public sealed class SqlCeTransaction : DbTransaction
	{
		private readonly SqlCeConnection connection;
		internal SqliteTransaction Inner { get; private set; }

		internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
		{
			this.connection = connection;
			Inner = inner;
		}

		protected override DbConnection DbConnection { get { return connection; } }
		public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

		public override void Commit()
		{
			Inner.Commit();
		}

		public override void Rollback()
		{
			Inner.Rollback();
		}
	}

	/// <summary>
	/// Creates the empty database file that LINQ to SQL's CreateDatabase then fills with tables.
	/// </summary>
	public sealed class SqlCeEngine : IDisposable
	{
		private readonly string connectionString;

		public SqlCeEngine(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public void CreateDatabase()
		{
			using (var connection = new SqlCeConnection(connectionString))
				connection.Open();
		}

		public void Dispose()
		{
		}
	}
}
