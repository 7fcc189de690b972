// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which has no build for this platform
// and no package served here. A .sdf file is a SQLite database, run through Mono.Data.Sqlite.
// Only the members that UpdateData calls. All connections open on one file share one SQLite
// connection, and a transaction is a SAVEPOINT on it, so a transaction held by one connection
// takes in the writes that other connections make on the same file until it ends.
namespace System.Data.SqlServerCe
{
    using System.Collections.Generic;
    using System.Data.Common;
    using System.IO;
    using Mono.Data.Sqlite;

    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception inner) : base(message, inner)
        {
        }

        // Every SQLite error reaches the caller as SqlCeException.
        internal static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException exception)
            {
                throw new SqlCeException(exception.Message, exception);
            }
        }
    }

    public sealed class SqlCeConnection : IDisposable
    {
        private sealed class Shared
        {
            public SqliteConnection Sqlite;
            public int Users;
        }

        private static readonly Dictionary<string, Shared> shared = new Dictionary<string, Shared>();
        private static int savepoints;
        private readonly string path;
        internal readonly List<SqlCeTransaction> Transactions = new List<SqlCeTransaction>();
        internal SqliteConnection Sqlite;

        public SqlCeConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            path = Path.GetFullPath(((string)builder["Data Source"]).Replace('\\', '/'));
        }

        public void Open()
        {
            Shared file;
            if (!shared.TryGetValue(path, out file))
            {
                if (!File.Exists(path))
                {
                    throw new SqlCeException("The database file cannot be found: " + path, null);
                }
                file = new Shared { Sqlite = new SqliteConnection("Data Source=" + path) };
                SqlCeException.Run(() => { file.Sqlite.Open(); return 0; });
                shared.Add(path, file);
            }
            file.Users++;
            Sqlite = file.Sqlite;
        }

        public SqlCeTransaction BeginTransaction()
        {
            return new SqlCeTransaction(this, "sp" + (++savepoints));
        }

        // A transaction still open is rolled back; the SQLite connection closes with its last user.
        public void Close()
        {
            if (Sqlite == null)
            {
                return;
            }
            while (Transactions.Count > 0)
            {
                Transactions[Transactions.Count - 1].Rollback();
            }
            Sqlite = null;
            Shared file = shared[path];
            if (--file.Users == 0)
            {
                shared.Remove(path);
                file.Sqlite.Dispose();
            }
        }

        public void Dispose()
        {
            Close();
        }

        internal void Execute(string sql)
        {
            new SqlCeCommand(sql, this).ExecuteNonQuery();
        }
    }

    public sealed class SqlCeTransaction
    {
        private readonly SqlCeConnection connection;
        private readonly string name;

        internal SqlCeTransaction(SqlCeConnection connection, string name)
        {
            this.connection = connection;
            this.name = name;
            connection.Execute("SAVEPOINT " + name);
            connection.Transactions.Add(this);
        }

        public void Commit()
        {
            End("RELEASE " + name);
        }

        public void Rollback()
        {
            End("ROLLBACK TO " + name + "; RELEASE " + name);
        }

        private void End(string sql)
        {
            connection.Transactions.Remove(this);
            connection.Execute(sql);
        }
    }

    public sealed class SqlCeParameter
    {
        internal readonly string Name;
        internal readonly object Value;

        public SqlCeParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public sealed class SqlCeCommand
    {
        private readonly string commandText;
        private readonly SqlCeConnection connection;
        public readonly List<SqlCeParameter> Parameters = new List<SqlCeParameter>();

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
        }

        public int ExecuteNonQuery()
        {
            return SqlCeException.Run(() =>
            {
                using (SqliteCommand command = Create())
                {
                    return command.ExecuteNonQuery();
                }
            });
        }

        // null when there is no row, DBNull for NULL; an integer that fits comes back as int, like
        // an int column of SQL Server Compact (SQLite answers MAX(id) with a long).
        public object ExecuteScalar()
        {
            object value = SqlCeException.Run(() =>
            {
                using (SqliteCommand command = Create())
                {
                    return command.ExecuteScalar();
                }
            });
            if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
            {
                return (int)(long)value;
            }
            return value;
        }

        internal SqliteCommand Create()
        {
            SqliteCommand command = new SqliteCommand(commandText, connection.Sqlite);
            foreach (SqlCeParameter parameter in Parameters)
            {
                command.Parameters.Add(new SqliteParameter(parameter.Name, parameter.Value));
            }
            return command;
        }
    }

    public sealed class SqlCeDataAdapter
    {
        public readonly SqlCeCommand SelectCommand;

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
        {
            SelectCommand = new SqlCeCommand(selectCommandText, selectConnection);
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            return SqlCeException.Run(() =>
            {
                using (SqliteCommand command = SelectCommand.Create())
                using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
                {
                    return adapter.Fill(dataSet, srcTable);
                }
            });
        }
    }
}
