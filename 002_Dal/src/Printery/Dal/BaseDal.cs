/*
 * Base class for the data-access classes. Each instance starts with an embedded Firebird template
 * on the database file in Config.AppPath, and callers may swap it for a SQL Server or SQLite
 * template before use. Subclasses run queries through DalTemplate, wrap failures with
 * HandleException, take new keys from Firebird generators and pass statements through FormatSql.
 * FormatSql double-quotes identifiers, and under dialect 3 quoted identifiers match
 * case-sensitively. CreateParameter looks at whichever template is current, so any swap must
 * happen before parameters are built.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Torravio.Common;
using Torravio.Common.Data;
using Torravio.Common.Data.Transaction;
using System.Data.Common;
using System.Data.SqlClient;
using Printery.Common.Exceptions;
using Printery.Configuration;
using Torravio.Common.IO;
using log4net;
using FirebirdSql.Data.FirebirdClient;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace Printery.Dal
{
    /// <summary>
    /// 数据存取层的基类
    /// </summary>
    public class BaseDal
    {

        /// <summary>
        /// One static logger shared by all subclasses; HandleException writes wrapped failures to
        /// it.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger("Printery.Dal");

        #region 声明
        /// <summary>
        /// 数据库访问组件
        /// </summary>
        protected DalTemplate _dalTemplate;

        /// <summary>
        /// The virtual ConnectionString is read while the base constructor runs. An override in a
        /// subclass therefore executes before that subclass's own constructor body and cannot rely
        /// on fields that body sets.
        /// </summary>
        protected BaseDal()
        {
            _dalTemplate = new FirebirdDalTemplate(ConnectionString);

            // Debug mode is switched on only for this default Firebird template; the templates
            // created by the Init methods keep their own setting.
            _dalTemplate.DebugMode = true;
        }

        public void InitSQLTemplate(string connection)
        {

            _dalTemplate = new SqlDalTemplate(connection);
        }

        /// <summary>
        /// CreateParameter checks only for the Firebird template, so after this call it produces
        /// SqlParameter objects.
        /// </summary>
        public void InitSQLiteTemplate(string connection)
        {
            _dalTemplate = new SqliteDalTemplate(connection);
        }

        /// <summary>
        /// 取得数据库连接字符串属性。
        /// </summary>
        protected virtual string ConnectionString
        {
            get
            {
                // The database file and the embedded client library are both expected in
                // Config.AppPath. Pooling is on and SQL dialect 3 applies, under which
                // double-quoted identifiers are case-sensitive.
                FbConnectionStringBuilder builder = new FbConnectionStringBuilder
                {
                    Pooling = true,
                    Database = FileUtils.CombinePath(Config.AppPath, "PRINTERY.FDB"),
                    ServerType = FbServerType.Embedded,
                    Dialect = 3,
                    UserID = "sysdba",
                    Password = "masterkey",
                    Charset = "utf8",
                    ClientLibrary = FileUtils.CombinePath(Config.AppPath, "fbembed.dll")
                };

                return builder.ToString();
            }
        }


        protected DalTemplate DalTemplate
        {
            get
            {
                return _dalTemplate;
            }
        }
        #endregion

        protected DalException HandleException(Exception ex)
        {
            return this.HandleException(ex, null);
        }

        /// <summary>
        /// An existing DalException is returned untouched, so an error rethrown through several
        /// layers is logged and wrapped only once. Any other exception is logged with the given
        /// message or a default, then wrapped with the original kept as the inner exception.
        /// </summary>
        protected DalException HandleException(Exception ex, string error)
        {
            if (ex is DalException)
            {
                return (DalException)ex;
            }
            log.Error(error ?? "数据访问层异常", ex);
            return new DalException(error ?? "系统异常，请联系管理员", ex);
        }

        /// <summary>
        /// Returns the version column of the row whose key equals primaryValue, or 0 when no row
        /// matches. Table and column names go straight into the SQL text without FormatSql; only
        /// the key is bound, and it is always bound as a string.
        /// </summary>
        protected long GetTimestamp(string tableName, string primaryField, string versionField, string primaryValue, bool locked)
        {
            // When locked is true, the SQL Server UPDLOCK hint follows the table name, so the read
            // row is held for update until the transaction ends.
            string sql = "select " + versionField + " from " + tableName + (locked ? " with (UPDLOCK) " : "") + " where " + primaryField + "=@PrimaryValue";
            long version = 0;
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                                                {
                                                    if (reader.Read())
                                                    {
                                                        version = reader.GetTimestamp(versionField);
                                                    }
                                                }, sql, CreateParameter("@PrimaryValue", DbType.String, primaryValue));
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取表“" + tableName + "”“" + primaryValue + "”行的版本信息失败！");
            }
            return version;
        }

        /// <summary>
        /// 获得主键的值
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected int GetGenerateID(string tableName)
        {
            // Advances the generator GEN_NEW_<tableName>_ID by one and returns the new value; for
            // example, "Templet" uses GEN_NEW_Templet_ID. It returns 0 if no row comes back.
            // Errors are not wrapped here and reach the caller as thrown.
            string sqlString = "";
            int n = 0;
            sqlString = "SELECT gen_id(GEN_NEW_" + tableName + "_ID,1) id FROM RDB$DATABASE;";
            DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
            {
                if (reader.Read())
                {
                    n = reader.GetInt("id");
                }
            }, sqlString);
            return n;
        }

        /// <summary>
        /// 对一些字段进行判断，防止sql注入
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        protected string FilterSql(string str)
        {
            // Null and empty input both become an empty string. Replace is case-sensitive, so only
            // lower-case words are split: O'Neil becomes O''Neil, while DROP passes unchanged.
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            return str.Replace("'", "''").Replace(";", "''").Replace("--", "-'+'-").Replace("drop", "dro'+'p").Replace("delete", "delet'+'e").Replace("update", "updat'+'e").Replace("table", "tabl'+'e").Replace("select", "selec'+'t");
        }

        #region 格式化sql
        /// <summary>
        /// Words FormatColumnName leaves unquoted, compared case-insensitively. An identifier
        /// spelled like one of them, such as a column named Date or Year, is never quoted.
        /// </summary>
        private static string[] SQL_KEYWORDS = new[] { "select", "update", "delete", "insert", "into", "values", "set",
        "*", "from", "where", "like", "in", "and", "or", "order", "by", "group", "top", "join", "on", "distinct",
        "having", "to", "group", "asc", "desc", "count", "max", "min", "avg", "sum", "limit","rows", "case", "when","then","else","end","rows","cast","substring","rows","coalesce","bin_and","as","int","date","varchar","extract","year","month"
        };

        /// <summary>
        /// Matches either a whole single-quoted literal or one whitespace or punctuation character.
        /// The text between two matches is one token, and because @ is not a separator, a parameter
        /// name stays a single token.
        /// </summary>
        private static Regex splitRegex = new Regex(@"'[^']*'|[\s.=(),*;<>!&|+\-/]", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// 格局化sql
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        protected string FormatSql(string sql)
        {
            // Copies separators and literals as they are and sends every other token through
            // FormatColumnName. For example, delete from Templet where TempletID=@TempletID
            // becomes delete from "Templet" where "TempletID"=@TempletID. A statement with no
            // separator at all comes back unchanged.
            StringBuilder builder = new StringBuilder();

            Match match = splitRegex.Match(sql);
            if (!match.Success)
            {
                return sql;
            }

            int pos = 0;

            Debug.WriteLine("sql start:" + sql);

            while (match.Success)
            {
                int nextPos = match.Index + match.Length;

                // Two adjacent separators leave no token between them, so only the separator is
                // copied.
                if (match.Index == pos)
                {
                    builder.Append(match.Value);
                    pos = nextPos;
                    match = match.NextMatch();
                    continue;
                }

                string token = sql.Substring(pos, match.Index - pos);

                token = FormatColumnName(token);

                builder.Append(token);
                builder.Append(match.Value);

                pos = nextPos;

                match = match.NextMatch();
            }

            // Text after the last separator, such as a trailing column name, still needs
            // formatting.
            if (pos < sql.Length)
            {
                string token = sql.Substring(pos, sql.Length - pos);

                token = FormatColumnName(token);

                builder.Append(token);
            }

            Debug.WriteLine("sql after:" + builder.ToString());
            Debug.WriteLine("===========================");

            return builder.ToString();
        }

        /// <summary>
        /// 是否是保留字，保留字不用“”引用
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsKeywords(string str)
        {
            foreach (var keyword in SQL_KEYWORDS)
            {
                if (str.ToLower() == keyword.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        private string FormatColumnName(string token)
        {
            if (IsKeywords(token))
            {
                return token;
            }

            if (token.StartsWith("@") ||
            Regex.IsMatch(token, @"['""].+?['""]") ||
            Regex.IsMatch(token, @"^\d"))
            {

                return token;
            }

            //begins to format column name

            return "\"" + token + "\"";
        }
        #endregion



        /// <summary>
        /// 过滤一个数组，防sql注入
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        protected string[] FilterSql(string[] arr)
        {
            // A null or empty array is returned as it is, so null stays null. Otherwise a new
            // array holds each element filtered by the string overload, and the input array is
            // left unchanged.
            if (arr == null || arr.Length == 0)
            {
                return arr;
            }
            List<string> tempList = new List<string>();
            for (int i = 0; i < arr.Length; i++)
            {
                tempList.Add(FilterSql(arr[i]));
            }
            return tempList.ToArray();
        }

        /// <summary>
        /// FbParameter is returned only for the Firebird template; any other template gets a
        /// SqlParameter.
        /// </summary>
        protected DbParameter CreateParameter(string name, DbType type, object value)
        {
            if (_dalTemplate is FirebirdDalTemplate)
            {
                return new FbParameter(name, type) { Value = value };
            }
            return new SqlParameter(name, type) { Value = value };
        }
    }
}

namespace Torravio.Common.Data
{
    /// <summary>
    /// 对DbTemplate的扩充
    /// 因为不同的数据库provider里面SQL语句可能不一样
    /// </summary>
    public class FirebirdDalTemplate : DalTemplate
    {
        public FirebirdDalTemplate(string connectionString)
        {
            ConnectionProvider = new FirebirdConnectionProvider(connectionString);
        }

        /// <summary>
        /// 不同的数据库分页查询语句都不一样。。无语
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="sql"></param>
        /// <param name="orderBy"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        protected override string GetPageSql(string fields, string sql, string orderBy, int pageIndex, int pageSize)
        {
            // Turns a 1-based page into Firebird's inclusive ROWS m TO n clause; for example,
            // pageIndex 3 with pageSize 20 gives ROWS 41 TO 60. The sql argument follows the field
            // list directly, so it is expected to start with its from clause.
            int start = (pageIndex - 1) * pageSize + 1;
            int limit = pageIndex * pageSize;
            return "select " + fields + " " + sql + " " + orderBy + " ROWS " + start + " TO " + limit;
        }

        /// <summary>
        /// 字符串替换
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ReplaceTo(string command, string parameterName, string value)
        {
            // Replaces parameterName, read as a regular expression, only where it is followed by a
            // space, comma, closing parenthesis, semicolon or the end of the command. With @Id in
            // Id=@Id or Ids=@IdList, only the first occurrence is replaced and @IdList stays
            // intact.
            StringBuilder builder = new StringBuilder();
            int pos = 0;
            for (Match match = Regex.Match(command, parameterName); match.Success; match = match.NextMatch())
            {
                if (match.Index > pos)
                    builder.Append(command.Substring(pos, match.Index - pos));
                int matchEndPos = match.Index + match.Length;

                bool isReplace = false;

                if ((matchEndPos) < command.Length)
                {
                    char endChar = command[matchEndPos];
                    if (endChar == ' ' || endChar == ',' || endChar == ')' || endChar == ';')
                    {
                        isReplace = true;
                    }
                }
                else
                {
                    isReplace = true;
                }

                if (isReplace)
                {
                    builder.Append(value);
                }
                else
                {
                    builder.Append(match.Value);
                }

                pos = match.Index + match.Length;
            }
            if (pos < command.Length)
                builder.Append(command.Substring(pos));
            return builder.ToString();
        }

        //---------------------------------------------------
        /// <summary>
        /// 数据库连接工厂
        /// </summary>
        private class FirebirdConnectionProvider : IConnectionProvider
        {
            /// <summary>
            /// 保存当前链接字符串以便进行获取
            /// </summary>
            private string connectionString = null;

            /// <summary>
            /// 初始化一个数据库连接工厂
            /// </summary>
            public FirebirdConnectionProvider(string _connectionString)
            {
                connectionString = _connectionString;
            }

            /// <summary>
            /// 获取一个数据库链接
            /// </summary>
            /// <returns></returns>
            public DbConnection GetConnection()
            {
                // Each call hands out a new FbConnection on the same string; pooling comes from
                // the connection string.
                return new FbConnection(connectionString);
            }

            /// <summary>
            /// Hash and equality both derive from the connection string, so two providers built on
            /// the same string compare equal.
            /// </summary>
            public override int GetHashCode()
            {
                return connectionString.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is FirebirdConnectionProvider))
                {
                    return false;
                }
                return this.GetHashCode() == obj.GetHashCode();
            }
        }

        //---------------------------------------------------
    }
}
