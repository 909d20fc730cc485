/*
 * Adds and loads post-process types, each a row of PostProcessType with an ID, a name, a
 * calculator string and a group number. Fill maps a select * row back onto a PostProcessType, and
 * both readers use it, one for a single ID and one for the whole table.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Text;
using Torravio.Common.Data;
using Printery.Model;

namespace Dal
{
    //后加工类型
    public class PostProcessTypeDal : Printery.Dal.BaseDal
    {
        /// <summary>
        /// 添加后加工类型
        /// </summary>
        /// <param name="postProcessType"></param>
        public void AddPostProcessType(PostProcessType postProcessType)
        {
            // The ID comes from the caller.
            string sql = @"insert into PostProcessType(PostProcessTypeID,Name,Calculator,""Group"")
                            values(@PostProcessTypeID,@Name,@Calculator,@Group);
                            ";
            // Group is quoted in the SQL above because GROUP is a reserved word in SQL; the
            // parameter name @Group needs no quoting.
            DbParameter[] ps = new DbParameter[4]{
                CreateParameter("@PostProcessTypeID", DbType.Int32, postProcessType.PostProcessTypeID),
                CreateParameter("@Name", DbType.String, postProcessType.Name),
                CreateParameter("@Calculator", DbType.String, postProcessType.Calculator),
                CreateParameter("@Group", DbType.Int32, postProcessType.Group)
            };
            try
            {
                // The insert returns no rows, so the result of ExecuteScalar is dropped and the
                // call is made only for its effect; nothing is copied back to the object.
                DalTemplate.ExecuteScalar(FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加后加工类型失败");
            }
        }

        /// <summary>
        /// 获取后加工类型
        /// </summary>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public PostProcessType GetPostProcessType(int typeID)
        {
            string sql = @"select * from PostProcessType where PostProcessTypeID=@PostProcessTypeID";
            // Stays null, and is returned as null, when no row has that ID.
            PostProcessType type = null;
            DbParameter[] ps = new DbParameter[1]{CreateParameter("@PostProcessTypeID", DbType.Int32, typeID)};

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        if (reader.Read())
                        {
                            type = new PostProcessType();
                            this.Fill(reader, type);
                        }
                    }, FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取后加工类型失败");
            }

            return type;
        }

        /// <summary>
        /// 获取所有后加工类型
        /// </summary>
        /// <returns></returns>
        public List<PostProcessType> GetAllPostProcessType()
        {
            string sql = @"select * from PostProcessType";
            // The list is created before the query, so an empty table yields an empty list, never
            // null.
            List<PostProcessType> list = new List<PostProcessType>();

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        // Each row becomes a new PostProcessType; the query has no parameters, so
                        // an empty array is passed below.
                        while (reader.Read())
                        {
                            PostProcessType type = new PostProcessType();
                            this.Fill(reader, type);
                            list.Add(type);
                        }
                    }, FormatSql(sql), new DbParameter[0]);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取所有后加工类型失败");
            }

            return list;
        }

        /// <summary>
        /// Shared by both readers; columns are matched by name, so any change to the table's column
        /// names must be made here as well.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PostProcessType type)
        {
            type.PostProcessTypeID = reader.GetInt("PostProcessTypeID");
            type.Name = reader.GetString("Name");
            type.Calculator = reader.GetString("Calculator");
            type.Group = reader.GetInt("Group");
        }
    }
}
