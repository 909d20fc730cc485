/*
 * A base class for data access. Each public method wraps its work in an action and passes it to
 * Execute. Execute logs the SQL in debug mode, gets a provider from TransactionScope and builds
 * the command. It then runs the action and always clears the parameters, so the same DbParameter
 * objects can be reused. Subclasses set ConnectionProvider and supply the paging SQL for their
 * database.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using Torravio.Common.Data.Transaction;

namespace Torravio.Common.Data
{
    /// <summary>
    /// 数据访问模板：所有连接都经由TransactionScope.GetDbProvider取得，
    /// 所以外层的TransactionScope可以包含模板里的各个操作
    /// </summary>
    public abstract class DalTemplate
    {
        /// <summary>
        /// Must be set by the subclass constructor before any query runs.
        /// </summary>
        protected IConnectionProvider ConnectionProvider { get; set; }

        /// <summary>
        /// 为true时把执行的SQL写到调试输出
        /// </summary>
        public bool DebugMode { get; set; }

        /// <summary>
        /// 根据SQL取得分页的SQL语句
        /// </summary>
        protected abstract string GetPageSql(string fields, string sql, string orderBy, int pageIndex, int pageSize);

        public int ExecuteNonQuery(string sql, params DbParameter[] parameters)
        {
            int result = 0;
            // The lambda writes into the local variable, which carries the action's result out of
            // Execute.
            Execute(sql, parameters, command => result = command.ExecuteNonQuery());
            return result;
        }

        public object ExecuteScalar(string sql, params DbParameter[] parameters)
        {
            object result = null;
            Execute(sql, parameters, command => result = command.ExecuteScalar());
            return result;
        }

        /// <summary>
        /// The reader is disposed when the callback returns, so the callback must read every row it
        /// needs before returning.
        /// </summary>
        public void ExecuteReader(ReaderWrapperCallBack callBack, string sql, params DbParameter[] parameters)
        {
            Execute(sql, parameters, command =>
            {
                using (DataReaderWrapper reader = new DataReaderWrapper(command.ExecuteReader()))
                {
                    callBack(reader);
                }
            });
        }

        /// <summary>
        /// 分页查询：先统计全部行数到recordCount，再读取第pageIndex页（从1开始）
        /// </summary>
        public void ExecutePager(ReaderWrapperCallBack callBack, string fields, string fromWhere, string orderBy, ref int recordCount, int pageIndex, int pageSize, params DbParameter[] parameters)
        {
            // The count is built by prefixing fromWhere, so fromWhere must begin with its own from
            // clause. Both commands share the parameters, which works only because Execute clears
            // them from the first command.
            recordCount = Convert.ToInt32(ExecuteScalar("select count(*) " + fromWhere, parameters));
            ExecuteReader(callBack, GetPageSql(fields, fromWhere, orderBy, pageIndex, pageSize), parameters);
        }

        private void Execute(string sql, DbParameter[] parameters, Action<DbCommand> action)
        {
            if (DebugMode) Debug.WriteLine(sql);
            // Disposing the provider closes the connection only if the provider owns it. A
            // connection held by a transaction scope stays open for later commands.
            using (DbProvider provider = TransactionScope.GetDbProvider(ConnectionProvider))
            using (DbCommand command = provider.CreateCommand(sql, parameters))
            {
                try
                {
                    // The finally runs even when the action throws, so the parameters are freed on
                    // failure too.
                    action(command);
                }
                finally
                {
                    // 参数可以在下一条命令中再次使用
                    command.Parameters.Clear();
                }
            }
        }
    }
}
