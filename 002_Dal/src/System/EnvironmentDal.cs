/*
 * Keeps string key/value pairs, each with a description, in the Environment table, looked up by
 * Key. Unlike the other data classes here, no ID is generated: the caller supplies the key, and
 * every statement finds rows by it. Table and column names are written as double-quoted
 * identifiers, doubled inside the verbatim strings, so the SQL names them exactly as spelled.
 * Reads map rows with the shared Fill, and errors are rethrown as whatever HandleException
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Printery.Dal;
using Printery.Model.System;
using Torravio.Common.Data;
using System.Data.Common;
using System.Data;

namespace Dal.System
{
    public class EnvironmentDal : BaseDal
    {
        #region Add
        /// <summary>
        /// 添加环境变量
        /// </summary>
        /// <param name="env"></param>
        public void AddEnvironment(Printery.Model.System.Environment env)
        {
            // Each doubled quote in the verbatim string becomes one quote in the SQL, so the text
            // reads "Environment"("Key","Value","Describe"). The caller's Key is stored as given,
            // and nothing is written back to env afterwards.
            string sql = @"insert into ""Environment""(""Key"",""Value"",""Describe"")
                            values(@Key,@Value,@Describe);
                            ";

            DbParameter[] parameters = new[] 
                                        {
                                            CreateParameter("@Key",DbType.String,env.Key),
                                            CreateParameter("@Value",DbType.String,env.Value),
                                            CreateParameter("@Describe",DbType.String,env.Describe),
                                        };

            // ExecuteNonQuery is used here and its result is dropped, because there is no
            // generated ID to return.
            try
            {
                //执行新增
                DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "添加环境变量值失败"); }
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int DeleteEnvironment(string key)
        {
            // Deletes every row whose Key equals the argument and returns ExecuteNonQuery's
            // result.
            string sql = @"delete from ""Environment"" where ""Key""=@Key";

            DbParameter[] parameters = new[] { CreateParameter("@Key", DbType.String, key) };
            try
            {
                //执行删除，并返回结果
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "删除环境变量值失败"); }
        }
        #endregion

        #region Update
        /// <summary>
        /// 修改环境变量值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public int UpdateEnvironment(string key, string value)
        {
            // Only Value changes; Describe keeps what was inserted. The method does not check
            // whether the key exists, so callers must read the returned result themselves.
            string sql = @"update ""Environment"" set ""Value""=@Value where ""Key""=@Key";

            DbParameter[] parameters = new[] 
                                        {
                                            CreateParameter("@Key",DbType.String,key),
                                            CreateParameter("@Value",DbType.String,value),
                                        };

            try
            {
                //执行修改并返回结果
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);

            }
            catch (Exception ex) { throw HandleException(ex, "修改环境变量值失败"); }
        }
        #endregion

        #region Get
        /// <summary>
        /// 获取环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Printery.Model.System.Environment GetEnvironment(string key)
        {
            // Returns null when no row has this key, because env is only created after Read
            // succeeds.
            string sql = @"select * from ""Environment"" where ""Key""=@Key";
            DbParameter[] parameters = new[] { CreateParameter("@Key", DbType.String, key) };

            Printery.Model.System.Environment env = null;

            try
            {
                // The callback stores the first matching row in the captured local env, which is
                // returned afterwards.
                DalTemplate.ExecuteReader((reader) =>
                {
                    if (reader.Read())
                    {
                        env = new Printery.Model.System.Environment();
                        Fill(reader, env);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "获取环境变量值失败"); }
            return env;
        }
        #endregion

        #region GetAll
        /// <summary>
        /// 获取所有环境变量
        /// </summary>
        /// <returns></returns>
        public List<Printery.Model.System.Environment> GetAllEnvironment()
        {
            // The literal ends with a doubled quote followed by the closing quote, so the SQL ends
            // in "Environment" with its quotes.
            string sql = @"select * from ""Environment""";


            List<Printery.Model.System.Environment> list = new List<Printery.Model.System.Environment>();
            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    while (reader.Read())
                    {
                        var env = new Printery.Model.System.Environment();
                        Fill(reader, env);
                        list.Add(env);
                    }
                }, FormatSql(sql), new DbParameter[0]);
            }
            catch (Exception ex) { throw HandleException(ex, "获取所有环境变量失败"); }

            // An empty list comes back when the table has no rows.
            return list;
        }
        #endregion

        #region Fill
        /// <summary>
        /// Reads Key, Value and Describe as strings, and is shared by both read methods.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, Printery.Model.System.Environment env)
        {
            env.Key = reader.GetString("Key");
            env.Value = reader.GetString("Value");
            env.Describe = reader.GetString("Describe");
        }
        #endregion
    }

}
