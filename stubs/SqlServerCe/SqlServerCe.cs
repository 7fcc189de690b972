// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which has no build for this platform
// and no package served here. A .sdf file is a SQLite database, run through Mono.Data.Sqlite.
// Only the members that UpdateData calls. All connections open on one file share one SQLite
// connection, and a transaction is a SAVEPOINT on it. As in SQL Server Compact, only the commands
// enlisted in a transaction belong to it: any other command runs in autocommit mode, so a rollback
// undoes back to the savepoint and then runs again every write made meanwhile outside it.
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
        internal sealed class Shared
        {
            public SqliteConnection Sqlite;
            public int Users;
            public int OpenTransactions;
            // The writes made while a transaction is open on the file, in order.
            public readonly List<SqlCeCommand> Journal = new List<SqlCeCommand>();
        }

        private static readonly Dictionary<string, Shared> shared = new Dictionary<string, Shared>();
        private static int savepoints;
        private readonly string path;
        internal readonly List<SqlCeTransaction> Transactions = new List<SqlCeTransaction>();
        internal Shared File;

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
                if (!System.IO.File.Exists(path))
                {
                    throw new SqlCeException("The database file cannot be found: " + path, null);
                }
                file = new Shared { Sqlite = new SqliteConnection("Data Source=" + path) };
                SqlCeException.Run(() => { file.Sqlite.Open(); return 0; });
                shared.Add(path, file);
            }
            file.Users++;
            File = file;
        }

        public SqlCeTransaction BeginTransaction()
        {
            return new SqlCeTransaction(this, "sp" + (++savepoints));
        }

        // A transaction still open is rolled back; the SQLite connection closes with its last user.
        public void Close()
        {
            if (File == null)
            {
                return;
            }
            while (Transactions.Count > 0)
            {
                Transactions[Transactions.Count - 1].Rollback();
            }
            if (--File.Users == 0)
            {
                shared.Remove(path);
                File.Sqlite.Dispose();
            }
            File = null;
        }

        public void Dispose()
        {
            Close();
        }

        internal void Execute(string sql)
        {
            new SqlCeCommand(sql, this).Run(File.Sqlite);
        }
    }

    public sealed class SqlCeTransaction
    {
        private readonly SqlCeConnection connection;
        private readonly string name;
        private readonly int start;

        internal SqlCeTransaction(SqlCeConnection connection, string name)
        {
            this.connection = connection;
            this.name = name;
            connection.Execute("SAVEPOINT " + name);
            connection.Transactions.Add(this);
            connection.File.OpenTransactions++;
            start = connection.File.Journal.Count;
        }

        public void Commit()
        {
            End("RELEASE " + name);
        }

        // The writes since the savepoint that are not enlisted here were committed on their own:
        // they run again once the savepoint is undone.
        public void Rollback()
        {
            SqlCeConnection.Shared file = connection.File;
            List<SqlCeCommand> others = file.Journal.GetRange(start, file.Journal.Count - start).FindAll(command => command.Transaction != this);
            file.Journal.RemoveRange(start, file.Journal.Count - start);
            End("ROLLBACK TO " + name + "; RELEASE " + name);
            foreach (SqlCeCommand command in others)
            {
                command.Write(file);
            }
        }

        private void End(string sql)
        {
            connection.Transactions.Remove(this);
            connection.Execute(sql);
            if (--connection.File.OpenTransactions == 0)
            {
                connection.File.Journal.Clear();
            }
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
        internal readonly SqlCeConnection Connection;
        internal readonly SqlCeTransaction Transaction;
        public readonly List<SqlCeParameter> Parameters = new List<SqlCeParameter>();

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            this.commandText = commandText;
            Connection = connection;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction)
            : this(commandText, connection)
        {
            Transaction = transaction;
        }

        public int ExecuteNonQuery()
        {
            return Write(Connection.File);
        }

        internal int Write(SqlCeConnection.Shared file)
        {
            int count = Run(file.Sqlite);
            if (file.OpenTransactions > 0)
            {
                file.Journal.Add(this);
            }
            return count;
        }

        internal int Run(SqliteConnection sqlite)
        {
            return SqlCeException.Run(() =>
            {
                using (SqliteCommand command = Create(sqlite))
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
                using (SqliteCommand command = Create(Connection.File.Sqlite))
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

        internal SqliteCommand Create(SqliteConnection sqlite)
        {
            SqliteCommand command = new SqliteCommand(commandText, sqlite);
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
                using (SqliteCommand command = SelectCommand.Create(SelectCommand.Connection.File.Sqlite))
                using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
                {
                    return adapter.Fill(dataSet, srcTable);
                }
            });
        }
    }
}
