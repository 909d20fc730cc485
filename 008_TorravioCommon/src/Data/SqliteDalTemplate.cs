/*
 * Supplies the SQLite-specific parts of a DalTemplate. It adds a connection provider that creates
 * SQLiteConnection objects from one connection string and builds paging SQL with SQLite's LIMIT
 * offset,count form. It also has a helper that puts a value in place of a named parameter in
 * command text.
 */
using System;
using System.Text;
using System.Data.Common;
using System.Text.RegularExpressions;
using Torravio.Common.Data.Transaction;
using System.Data.SQLite;

namespace Torravio.Common.Data
{
    public class SqliteDalTemplate : DalTemplate
    {
        public SqliteDalTemplate(string connectionString)
        {
            this.ConnectionProvider = new SqliteConnectionProvider(connectionString);
        }
        /// <summary>
        /// 根据SQL取得分页的SQL语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        protected override string GetPageSql(string fields, string sql, string orderBy, int pageIndex, int pageSize)
        {
            // pageIndex is 1-based. Page 3 with size 20 gives start 40, so the query ends with
            // "limit 40,20" and returns rows 41 to 60.
            int start = (pageIndex - 1) * pageSize;
            // The sql argument follows the field list directly, so it must begin with whatever
            // comes after the select list. orderBy is inserted as given.
            return "select " + fields + " " + sql + " " + orderBy + " limit " + start + "," + pageSize;
        }

        private string ReplaceTo(string command, string parameterName, string value)
        {
            StringBuilder sb = new StringBuilder();

            int prev = 0;
            for (Match m = Regex.Match(command, parameterName); m.Success; m = m.NextMatch())
            {
                if (m.Index > prev)
                    sb.Append(command.Substring(prev, m.Index - prev));
                int e = m.Index + m.Length;
                bool found_end = false;
                if (e < command.Length)
                {
                    switch (command[e])
                    {
                        case ' ':
                        case ',':
                        case ')':
                        case ';':
                            found_end = true;
                            break;
                    }
                }
                else found_end = true;
                if (found_end) sb.Append(value);
                else sb.Append(m.Value);
                prev = m.Index + m.Length;
            }
            if (prev < command.Length)
                sb.Append(command.Substring(prev));
            return sb.ToString();
        }

        /// <summary>
        /// 连接到Sqlite数据库
        /// </summary>
        private class SqliteConnectionProvider : IConnectionProvider
        {
            private string connectionString = null;
            public SqliteConnectionProvider(string _connectionString)
            {
                this.connectionString = _connectionString;
            }
            public DbConnection GetConnection()
            {
                // Each call returns a new connection, which the constructor does not open.
                return new SQLiteConnection(connectionString);
            }
            public override int GetHashCode()
            {
                return this.connectionString.GetHashCode();
            }
            /// <summary>
            /// Two providers count as equal when their connection strings have equal hash codes.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is SqliteConnectionProvider)) return false;
                return this.GetHashCode() == obj.GetHashCode();
            }
        }
    }
}
