/*
 * Wraps a connection and builds commands on it. The ownsConnection flag decides whether Dispose
 * closes the connection; when the flag is false, whoever created the provider keeps control of the
 * connection.
 */
using System;
using System.Data.Common;

namespace Torravio.Common.Data
{
    /// <summary>
    /// 包装一个数据库连接；自己打开的连接在释放时关闭，事务作用域的连接由作用域关闭
    /// </summary>
    public class DbProvider : IDisposable
    {
        private readonly bool ownsConnection;

        public DbProvider(bool ownsConnection, DbConnection connection)
        {
            this.ownsConnection = ownsConnection;
            Connection = connection;
        }

        public DbConnection Connection { get; private set; }

        public DbCommand CreateCommand(string sql, DbParameter[] parameters)
        {
            DbCommand command = Connection.CreateCommand();
            command.CommandText = sql;
            // A null array adds no parameters, and null entries in the array are skipped.
            if (parameters != null)
            {
                foreach (DbParameter p in parameters)
                {
                    if (p != null) command.Parameters.Add(p);
                }
            }
            return command;
        }

        public void Dispose()
        {
            // A connection that is not owned is left open for its owner to close.
            if (ownsConnection)
            {
                Connection.Close();
                Connection.Dispose();
            }
        }
    }
}
