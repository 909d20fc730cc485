/*
 * Stores and queries user accounts in the quoted "Users" table through the Firebird client,
 * covering insert, full update, password-only update, lookups by ID or login name, filtered lists,
 * a count and delete. Optional filters are nullable arguments: null leaves a condition out, while
 * a value appends " and ..." together with its parameter. In GetUserByLoginName those conditions
 * follow the login-name test, and in the other queries they follow an always-true 1=1. OperateTime
 * is stored as DateTime ticks in an Int64 column, Permission as an Int64 and IsStop as an Int16
 * flag, and Fill converts each of these back when a row is read. New user IDs come from
 * GetGenerateID and are copied onto the object only after the insert runs.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Text;
using Printery.Model.System;
using Torravio.Common.Data;
using FirebirdSql.Data.FirebirdClient;

namespace Dal.System
{
    public class UserDal : Printery.Dal.BaseDal
    {
        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="user"></param>
        public void AddUser(User user)
        {
            int userID = GetGenerateID("Users");
            // The table and column names are wrapped in double quotes so the identifiers are
            // matched exactly as written, case included.
            string sql = @"insert into ""Users""(UserID,""Name"",""LoginName"",""Password"",""Permission"",""Type"",""IsStop"",""Operator"",""OperateTime"")
                            values(@UserID,@Name,@LoginName,@Password,@Permission,@Type,@IsStop,@Operator,@OperateTime);
                            ";
            // OperateTime is bound as its Ticks count; for example, one second after
            // DateTime.MinValue is stored as 10,000,000.
            DbParameter[] ps = new DbParameter[9]{
                CreateParameter("@UserID", DbType.Int32, userID),
                CreateParameter("@Name", DbType.String, user.Name),
                CreateParameter("@LoginName", DbType.String, user.LoginName),
                CreateParameter("@Password", DbType.String, user.Password),
                CreateParameter("@Permission", DbType.Int64, user.Permission),
                CreateParameter("@Type", DbType.Int32, user.Type),
                CreateParameter("@IsStop", DbType.Int16, user.IsStop),
                CreateParameter("@Operator", DbType.Int32, user.Operator),
                CreateParameter("@OperateTime", DbType.Int64, user.OperateTime.Ticks)
            };
            try
            {
                DalTemplate.ExecuteScalar(FormatSql(sql), ps);
                // Set only once the insert has returned, so a failed insert leaves user.UserID
                // untouched.
                user.UserID = userID;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加用户失败");
            }
        }

        /// <summary>
        /// 修改用户
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public int UpdateUser(User user)
        {
            // Every column except UserID is overwritten, so the caller must pass a fully loaded
            // User; any field left at its default is written as that default.
            string sql = @"update ""Users"" set ""Name""=@Name,""LoginName""=@LoginName,Password=@Password,Permission=@Permission,Type=@Type,IsStop=@IsStop,Operator=@Operator,OperateTime=@OperateTime where UserID=@UserID";
            DbParameter[] ps = new DbParameter[9]{
                CreateParameter("@UserID", DbType.Int32, user.UserID),
                CreateParameter("@Name", DbType.String, user.Name),
                CreateParameter("@LoginName", DbType.String, user.LoginName),
                CreateParameter("@Password", DbType.String, user.Password),
                CreateParameter("@Permission", DbType.Int64, user.Permission),
                CreateParameter("@Type", DbType.Int32, user.Type),
                CreateParameter("@IsStop", DbType.Int16, user.IsStop),
                CreateParameter("@Operator", DbType.Int32, user.Operator),
                CreateParameter("@OperateTime", DbType.Int64, user.OperateTime.Ticks)
            };
            try
            {          
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改用户失败");
            }
        }

        /// <summary>
        /// 修改用户密码
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public int UpdateUserPassword(int userID, string password)
        {
            // Changes only Password and leaves every other column of the row as it was.
            string sql = @"update ""Users"" set Password=@Password where UserID=@UserID";
            DbParameter[] ps = new DbParameter[2]{
                CreateParameter("@UserID", DbType.Int32, userID),
                CreateParameter("@Password", DbType.String, password)
            };

            try
            {            
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改用户密码失败");
            }
        }

        /// <summary>
        /// 获取指定的用户
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public User GetUser(int userID)
        {
            string sql = @"select * from ""Users"" where UserID=@UserID";
            DbParameter[] ps = new DbParameter[1]{
                CreateParameter("@UserID", DbType.Int32, userID)
            };
            // Null is returned when no user has that ID.
            User user = null;

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        if (reader.Read())
                        {
                            user = new User();
                            this.Fill(reader, user);
                        }
                    }, 
                    FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取用户失败");
            }

            return user;
        }

        /// <summary>
        /// 根据登录名获取指定的用户
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public User GetUserByLoginName(string loginName, bool? isStop)
        {
            // The login-name condition is always present, so optional clauses can follow with "
            // and " without the 1=1 used elsewhere.
            StringBuilder sb = new StringBuilder(@"select * from ""Users"" where ""LoginName""=@LoginName");
            List<DbParameter> ps = new List<DbParameter>();
            ps.Add(CreateParameter("@LoginName", DbType.String, loginName));
            
            // Null matches users whether stopped or not; true or false restricts the match to that
            // IsStop state.
            if (isStop != null)
            {
                sb.Append(" and IsStop=@IsStop");
                ps.Add(CreateParameter("@IsStop", DbType.Int16, isStop));
            }

            User user = null;

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        // Only the first matching row is used; if two users share a login name,
                        // which one comes back depends on the order the database returns them.
                        if (reader.Read())
                        {
                            user = new User();
                            this.Fill(reader, user);
                        }
                    }, 
                    FormatSql(sb.ToString()), ps.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据登录名获取用户失败");
            }

            return user;
        }

        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <param name="isStop"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<User> GetUserList(bool? isStop, UserType? type)
        {
            StringBuilder sb = new StringBuilder(@"select * from ""Users"" where 1=1");
            List<DbParameter> ps = new List<DbParameter>();
            if (isStop != null)
            {
                sb.Append(" and IsStop=@IsStop");
                ps.Add(CreateParameter("@IsStop", DbType.Int16, isStop));
            }
            // A null type leaves the list unfiltered by type.
            if (type != null)
            {
                // bin_and is Firebird's bitwise AND, so a user matches when every bit of the
                // requested type is set in the stored Type: a stored 6 with a filter of 2 gives 2
                // and matches, while a filter of 1 gives 0 and does not.
                sb.Append(" and bin_and(Type,@Type)=@Type");
                // The single @Type parameter serves both places it appears in the condition above.
                ps.Add(CreateParameter("@Type", DbType.Int32, type));
            }

            List<User> list = new List<User>();

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        while (reader.Read())
                        {
                            User user = new User();
                            this.Fill(reader, user);
                            list.Add(user);
                        }
                    },
                    FormatSql(sb.ToString()), ps.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取用户列表失败");
            }

            return list;
        }

        public int GetUserCount(bool? isStop)
        {
            // The count column is aliased c so the reader below can fetch it by that name.
            StringBuilder sb = new StringBuilder("select count(*) c from \"Users\" where 1=1");
            List<DbParameter> ps = new List<DbParameter>();
            if (isStop != null)
            {
                sb.Append(" and IsStop=@IsStop");
                ps.Add(CreateParameter("@IsStop", DbType.Int16, isStop));
            }

            // Starts at 0 and stays 0 if the query yields no row.
            int count = 0;
            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        if (reader.Read())
                        {
                            count = reader.GetInt("c");
                        }
                    },
                    FormatSql(sb.ToString()), ps.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取用户数量失败");
            }

            return count;
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int DeleteUser(int userID)
        {
            string sql = @"delete from ""Users"" where UserID=@UserID";
            // Deletes by key; the result of ExecuteNonQuery is passed back unchanged.
            DbParameter[] ps = new DbParameter[1]{CreateParameter("@UserID", DbType.Int32, userID)};

            try
            {            
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除用户失败");
            }
        }

        /// <summary>
        /// Every user query in this class maps its rows here: Permission is cast from the stored
        /// Int64 to Permissions, Type is read as a UserType, and OperateTime comes back through
        /// GetDateTimeFromLong from the ticks written by AddUser and UpdateUser.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, User user)
        {
            user.UserID = reader.GetInt("UserID");
            user.Name = reader.GetString("Name");
            user.LoginName = reader.GetString("LoginName");
            user.Password = reader.GetString("Password");
            user.Permission = (Permissions)reader.GetLong("Permission");
            user.Type = reader.Get<UserType>("Type");
            user.IsStop = reader.GetBoolFromInt("IsStop");
            user.Operator = reader.GetInt("Operator");
            user.OperateTime = reader.GetDateTimeFromLong("OperateTime");
        }
    }
}
