/*
 * SQL Server version of DalTemplate. It gives the base class a provider that creates
 * SqlConnections from one connection string. It pages results with row_number(), so the paging SQL
 * is built by string concatenation around the caller's fields, from clause and ordering.
 */
using System.Data.Common;
using System.Data.SqlClient;
using Torravio.Common.Data.Transaction;

namespace Torravio.Common.Data
{
    /// <summary>
    /// SQL Server的数据访问模板
    /// </summary>
    public class SqlDalTemplate : DalTemplate
    {
        public SqlDalTemplate(string connectionString)
        {
            this.ConnectionProvider = new SqlConnectionProvider(connectionString);
        }

        protected override string GetPageSql(string fields, string sql, string orderBy, int pageIndex, int pageSize)
        {
            // The row bounds are 1-based and inclusive. Page 3 at 20 per page gives rows 41 to 60.
            int start = (pageIndex - 1) * pageSize + 1;
            int end = pageIndex * pageSize;
            // orderBy goes inside over(...), so it must be a full "order by ..." clause. The outer
            // query keeps the RowNumber column in its results.
            return "select * from (select row_number() over(" + orderBy + ") as RowNumber, " + fields + " " + sql
                + ") PageTable where RowNumber between " + start + " and " + end;
        }

        private class SqlConnectionProvider : IConnectionProvider
        {
            private string connectionString = null;
            public SqlConnectionProvider(string _connectionString)
            {
                this.connectionString = _connectionString;
            }
            /// <summary>
            /// Returns a new, unopened connection on each call.
            /// </summary>
            public DbConnection GetConnection()
            {
                return new SqlConnection(connectionString);
            }
            public override int GetHashCode()
            {
                return this.connectionString.GetHashCode();
            }
            /// <summary>
            /// Two providers are equal when the hash codes of their connection strings match.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is SqlConnectionProvider)) return false;
                return this.GetHashCode() == obj.GetHashCode();
            }
        }
    }
}
