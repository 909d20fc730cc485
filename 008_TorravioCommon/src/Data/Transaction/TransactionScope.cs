/*
 * Keeps a per-thread stack of nested scopes that controls how data access gets its connections. A
 * scope either owns a System.Transactions CommittableTransaction or suppresses transactions. The
 * constructor pushes owning and suppressing scopes onto the thread-static stack. GetDbProvider
 * then looks only at the top of that stack. With a transaction on top, it opens one connection per
 * IConnectionProvider, enlists it and caches it in that scope. Otherwise it opens a fresh
 * connection on every call. Complete marks an owning scope for commit. Dispose pops it, commits or
 * rolls back, and then closes every cached connection. Scopes must be disposed on the creating
 * thread in reverse order of creation, because Dispose pops whatever is on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Transactions;
using System.Data;
using System.Data.Common;

namespace Torravio.Common.Data.Transaction
{
    /// <summary>
    /// 定义事务作用域选项。
    /// </summary>
    public enum TransactionScopeOption
    {
        /// <summary>
        /// 必须
        /// </summary>
        Required = 0,

        /// <summary>
        /// 需要新事务
        /// </summary>
        RequiresNew = 1,

        /// <summary>
        /// 不使用事务
        /// </summary>
        Suppress = 2
    }

    /// <summary>
    /// 提供在事务上下文中执行的代码块。
    /// </summary>
    public class TransactionScope : IDisposable
    {
        /// <summary>
        /// 是否是可释放
        /// </summary>
        private bool _disposable = true;

        /// <summary>
        /// 作用域是否已完成
        /// </summary>
        private bool _completed = false;

        /// <summary>
        /// 当前线程的作用域栈
        /// </summary>
        [ThreadStatic]
        private static Stack<TransactionScope> scopeStack;

        /// <summary>
        /// 当前事务。
        /// </summary>
        private CommittableTransaction _currentTransaction;

        /// <summary>
        /// 事务范围选项
        /// </summary>
        private TransactionScopeOption _option;

        /// <summary>
        /// 是否可释放。 
        /// </summary>
        public bool Disposable
        {
            // True when the constructor pushed this scope, which makes Complete and Dispose take
            // effect. It is false only for a Required scope created directly under a transactional
            // scope.
            get { return _disposable; }
        }

        /// <summary>
        /// 获取当前事务。
        /// </summary>
        public CommittableTransaction CurrentTransaction
        {
            // Null for Suppress scopes and for nested Required scopes. Otherwise it is created in
            // the constructor and disposed at the end of Dispose.
            get { return _currentTransaction; }
        }

        /// <summary>
        /// 获取事务范围选项。
        /// </summary>
        public TransactionScopeOption Option
        {
            get { return _option; }
        }

        /// <summary>
        /// 作用域是否已完成
        /// </summary>
        public bool Completed
        {
            get { return _completed; }
        }

        /// <summary>
        /// 当前事务上下文使用的连接。
        /// </summary>
        private Dictionary<IConnectionProvider, DbConnection> connectionDic = new Dictionary<IConnectionProvider, DbConnection>();

        /// <summary>
        /// 作用域所使用的连接群
        /// </summary>
        public Dictionary<IConnectionProvider, DbConnection> Connections
        {
            // Filled only by GetDbProvider while this scope is on top and owns a transaction.
            // Because it is keyed by provider, a provider equal to an existing key reuses the same
            // open connection.
            get { return connectionDic; }
        }
        #region 构造函数 
        /// <summary>
        /// 用Required事务将TransactionScope类的新实例初始化。
        /// </summary>
        public TransactionScope()
            : this(TransactionScopeOption.Required)
        {

        }

        /// <summary>
        /// 使用指定的事务将TransactionScope类的新实例初始化。
        /// </summary>
        /// <param name="option"></param>
        public TransactionScope(TransactionScopeOption option)
        {
            this._option = option;
            //初始化事务栈（保留当前线程中的事务栈）
            if (scopeStack == null) scopeStack = new Stack<TransactionScope>();

            //不支持事务
            if (option == TransactionScopeOption.Suppress)
            {
                // Pushed so that GetDbProvider sees it on top and hands out plain connections,
                // even for scopes nested beneath it.
                _disposable = true; //可释放 
                scopeStack.Push(this);
            }
            else
            {
                if (option == TransactionScopeOption.RequiresNew)   //需求新的
                {
                    // RequiresNew starts its own transaction whatever the stack holds. Connections
                    // opened while it is on top enlist in this transaction, not in an outer one.
                    _currentTransaction = new CommittableTransaction();
                    _disposable = true; //可释放 
                    scopeStack.Push(this);
                }
                else //Required
                {
                    //不是最栈底层的TransactionScope
                    if (scopeStack.Count > 0 && scopeStack.Peek().Option != TransactionScopeOption.Suppress)
                    {
                        // A Required scope nested in a transaction is never pushed and gets no
                        // transaction of its own. Its Complete and Dispose do nothing, so only the
                        // outermost scope decides commit or rollback. Inside Suppress it starts
                        // its own, as at the bottom of the stack.
                        _disposable = false;//不可释放
                    }
                    else
                    {
                        // Reached when the stack is empty or its top is a Suppress scope.
                        _currentTransaction = new CommittableTransaction();
                        _disposable = true; //可释放 
                        scopeStack.Push(this);
                    }
                }
            }
        }

        /// <summary>
        /// 获取<see cref="DbProvider"/>
        /// </summary>
        /// <param name="connectionProvider">用于获取<see cref="DbConnection"/></param>
        /// <returns><see cref="DbProvider"/></returns>
        public static DbProvider GetDbProvider(IConnectionProvider connectionProvider)
        {
            DbConnection conn;
            // With no scope on this thread, each call opens a new connection. DbProvider receives
            // true here and false in the shared-connection branch below.
            if (scopeStack == null || scopeStack.Count == 0)
            {
                conn = connectionProvider.GetConnection();
                conn.Open();
                return new DbProvider(true, conn);
            }
            else
            {
                // Only the top scope matters. A nested Required scope is never on the stack, so
                // its calls use the enclosing owner's transaction and connection cache.
                TransactionScope ts = scopeStack.Peek();
                if (ts.Option == TransactionScopeOption.Suppress) //不支持事务
                {
                    conn = connectionProvider.GetConnection();
                    conn.Open();
                    return new DbProvider(true, conn);
                }
                else //支持事务
                {
                    DbConnection result = null;
                    //IConnectionProvider作为key，创建的连接作为value，同一作用域内复用连接
                    if (ts.Connections.ContainsKey(connectionProvider))
                    {
                        // Example: two calls with the same provider inside one Required scope
                        // return the same connection, opened and enlisted only once.
                        result = ts.Connections[connectionProvider];
                    }
                    else
                    {
                        result = connectionProvider.GetConnection();
                        result.Open();
                        // Enlisting right after Open puts this connection's work under the scope's
                        // transaction, so Commit or Rollback in Dispose covers it.
                        result.EnlistTransaction(ts.CurrentTransaction);
                        ts.Connections[connectionProvider] = result;
                    }
                    return new DbProvider(false, result);
                }
            }
        }

        /// <summary>
        /// 完成事务
        /// </summary>
        public void Complete()
        {
            if (Disposable)
            {
                // If Dispose runs without this having been set, the transaction is rolled back.
                _completed = true;
            }
        }

        /// <summary>
        /// 释放<see cref="TransactionScope"/>,作用域中的事务会被提交或回滚
        /// </summary>
        public void Dispose()
        {
            if (Disposable)
            {
                // Pops the top entry, expecting it to be this scope. Suppress scopes end here
                // because they hold no transaction and no cached connections.
                scopeStack.Pop();
                if (Option != TransactionScopeOption.Suppress)
                {
                    // A Commit or Rollback failure is held here so that connections are still
                    // closed before it is rethrown.
                    Exception ex = null;
                    try
                    {
                        if (Completed)
                        {
                            //提交包含的连接中的事务
                            CurrentTransaction.Commit();
                        }
                        else
                        {
                            //回滚包含的连接中的事务
                            CurrentTransaction.Rollback();
                        }
                    }
                    catch (Exception e)
                    {
                        ex = e;
                    }
                    // 关闭连接
                    foreach (KeyValuePair<IConnectionProvider, DbConnection> items in Connections)
                    {
                        // Close errors are swallowed so that one failing connection does not keep
                        // the rest open.
                        try
                        {
                            IDbConnection conn = items.Value;
                            conn.Close();
                            conn.Dispose();
                        }
                        catch { }
                    }
                    CurrentTransaction.Dispose();
                    // The commit or rollback error surfaces only after cleanup has finished.
                    if (ex != null) throw ex;
                }
            }
        }


        #endregion
    }

    /// <summary>
    /// 获取数据库连接
    /// </summary>
    public interface IConnectionProvider
    {
        /// <summary>
        /// 获取数据库连接
        /// </summary>
        /// <returns></returns>
        DbConnection GetConnection();
    }
}
