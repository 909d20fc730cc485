/*
 * Inserts and reads PostProcessGroup rows, each holding just an ID and a Name, through
 * DalTemplate. Unlike the add methods for comrades and open sizes, AddPostProcessGroup generates
 * no key and inserts whatever PostProcessGroupID the caller has set. Both reads map rows with
 * Fill, and failures are thrown as whatever HandleException returns.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using System.Data;
using Printery.Model;
using Torravio.Common;
using Torravio.Common.Data;
using Printery.Dal;
using System.Data.OleDb;
using System.Data.Common;

namespace Dal
{

    public class PostProcessGroupDal: BaseDal
    {
        #region Create
        /// <summary>
        /// 添加后加工组
        /// </summary>
        /// <param name="postGroup"></param>
        public void AddPostProcessGroup(PostProcessGroup postGroup)
        {
           
            // The caller must set postGroup.PostProcessGroupID before calling, because it is
            // inserted exactly as given and nothing is copied back onto the object.
            string sql = @"insert into PostProcessGroup(PostProcessGroupID,Name)
                            values(@PostProcessGroupID,@Name);
                            ";
            DbParameter[] parameters = new DbParameter[]
            {
                CreateParameter("@PostProcessGroupID",DbType.Int32,postGroup.PostProcessGroupID),
                CreateParameter("@Name",DbType.String, postGroup.Name)
             };
            try
            {
                // The affected-row count is discarded, so success is shown only by the absence of
                // an exception.
                DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加后加工组失败");
            }
        }
        #endregion
        #region Read
        /// <summary>
        /// 获取后加工分组
        /// </summary>
        /// <param name="postGroupID"></param>
        /// <returns></returns>
        public PostProcessGroup GetPostProcessGroup(int postGroupID)
        {
            string sql = "select * from PostProcessGroup where PostProcessGroupID=@PostProcessGroupID";
            DbParameter[] parameters = new DbParameter[]
            {
                CreateParameter("@PostProcessGroupID",DbType.Int32,postGroupID)
            };
            // Stays null unless a row with that ID is found, and only the first row is mapped.
            PostProcessGroup postGroup = null;
            try
            {
                DalTemplate.ExecuteReader(db =>
                {
                    if (db.Read())
                    {
                        postGroup = new PostProcessGroup();
                        Fill(db, postGroup);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取后加工分组失败");
            }
            return postGroup;
        }

        /// <summary>
        /// 获取所有的后加工分组
        /// </summary>
        /// <returns></returns>
        public List<PostProcessGroup> GetAllPostProcessGroup()
        {
            string sql = "select * from PostProcessGroup";
            List<PostProcessGroup> list = new List<PostProcessGroup>();
            try
            {
                // Every row is returned, in no set order, since the statement has no order by
                // clause.
                DalTemplate.ExecuteReader(db =>
                {
                    while (db.Read())
                    {
                        PostProcessGroup postGroup = new PostProcessGroup();
                        Fill(db, postGroup);
                        list.Add(postGroup);
                    }
                }, FormatSql(sql), new DbParameter[0]);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取后加工分组失败");
            }
            return list;
        }
        #endregion
        #region Help
        /// <summary>
        /// 填充后加工分组
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="postGroup"></param>
        protected void Fill(DataReaderWrapper reader, PostProcessGroup postGroup)
        {
            // Reads the two columns by name into the object the caller supplied.
            postGroup.PostProcessGroupID = reader.GetInt("PostProcessGroupID");
            postGroup.Name = reader.GetString("Name");
        }
        #endregion
    }

}
