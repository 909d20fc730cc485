/*
 * Maintains OpenSize rows, each holding a Papers count, a Spec enum and a default Width and
 * Height, through parameterised SQL run by DalTemplate. AddOpenSize takes a key from GetGenerateID
 * before inserting. Updates either rewrite all four values or only the two dimensions. Reads look
 * rows up by ID, by Spec and Papers together, by Papers alone, by an optional Spec, or return them
 * all, and every read maps rows through Fill. Each method throws what HandleException returns on
 * failure, and Fill writes its own mapping errors to debug output before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Torravio.Common;
using Torravio.Common.Data;
using Printery.Dal;
using Printery.Model;
using System.Data.OleDb;
using System.Data.Common;
using System.Diagnostics;

namespace Dal
{

    /// <summary>
    /// Holds no fields; every method builds its own SQL and parameters, so calls share no state.
    /// </summary>
    public class OpenSizeDal : BaseDal
    {
        #region Create
        /// <summary>
        /// 添加开度
        /// </summary>
        /// <param name="openSize"></param>
        public void AddOpenSize(OpenSize openSize)
        {
            // The ID is fetched before the insert so it can be bound as @OpenSizeID and later
            // copied back onto the object.
            int openSizeID = GetGenerateID("OpenSize");
            string sql = @"insert into OpenSize(OpenSizeID,Papers,Spec,Width,Height)
                            values(@OpenSizeID,@Papers,@Spec,@Width,@Height);
                           ";
            DbParameter[] parameters = new DbParameter[]
            {
                CreateParameter("@OpenSizeID",DbType.Int32,openSizeID),
                CreateParameter("@Papers",DbType.Int32, openSize.Papers),
                CreateParameter("@Spec",DbType.Int32, openSize.Spec),
                CreateParameter("@Width", DbType.Int32,  openSize.Width),
                CreateParameter("@Height",DbType.Int32, openSize.Height)
            
             };
            try
            {
                // The scalar result is not used; success is shown only by the call returning
                // without an exception.
                DalTemplate.ExecuteScalar(FormatSql(sql), parameters);
                // Set only after a successful insert, so a failed insert leaves
                // openSize.OpenSizeID unchanged.
                openSize.OpenSizeID = openSizeID;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加开度失败");
            }
        }
        #endregion
        #region Edit
        /// <summary>
        /// 删除开度
        /// </summary>
        /// <param name="openSizeID"></param>
        /// <returns></returns>
        public int DeleteOpenSize(int openSizeID)
        {
            string sql = "delete from OpenSize where OpenSizeID=@OpenSizeID";
            DbParameter[] parameters = new DbParameter[]
            {
                CreateParameter("@OpenSizeID",DbType.Int32,openSizeID)
            };
            try
            {
                // Returns the number of rows deleted, which is 0 when no row has that ID.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除开度失败");
            }
        }
        /// <summary>
        /// 修改开度
        /// </summary>
        /// <param name="openSize"></param>
        /// <returns></returns>
        public int UpdateOpenSize(OpenSize openSize)
        {
            // Rewrites Papers, Spec and both dimensions; the parameters below are listed in the
            // same order as the placeholders in this statement.
            string sql = "update OpenSize set Papers=@Papers,Spec=@Spec,Width=@Width,Height=@Height where OpenSizeID=@OpenSizeID";
            DbParameter[] parameters = new DbParameter[]
             {
                 CreateParameter("@Papers",DbType.Int32, openSize.Papers),
                CreateParameter("@Spec",DbType.Int32, openSize.Spec),
                CreateParameter("@Width", DbType.Int32,  openSize.Width),
                CreateParameter("@Height",DbType.Int32, openSize.Height),
                   CreateParameter("@OpenSizeID",DbType.Int32, openSize.OpenSizeID)
             };
            try
            {
                // Returns the affected-row count, which is 0 when no row has openSize.OpenSizeID.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改开度尺寸失败");
            }
        }
        /// <summary>
        /// 修改开度的默认尺寸
        /// </summary>
        /// <param name="openSizeID"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public int UpdateDefaultSize(int openSizeID,int width,int height)
        {
            // Changes only Width and Height and leaves Papers and Spec untouched, for callers that
            // hold only an ID and two dimensions.
            string sql = "update OpenSize set Width=@Width,Height=@Height where OpenSizeID=@OpenSizeID";
            DbParameter[] parameters = new DbParameter[]
             {
                CreateParameter("@Width", DbType.Int32,  width),
                CreateParameter("@Height",DbType.Int32, height),
                   CreateParameter("@OpenSizeID",DbType.Int32, openSizeID)
             };
            try
            {
                // Returns the affected-row count, which is 0 for an unknown openSizeID.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改开度的默认尺寸失败");
            }
        }
        #endregion
        #region Read
        /// <summary>
        /// 获取开度
        /// </summary>
        /// <param name="openSizeID"></param>
        /// <returns></returns>
        public OpenSize GetOpenSize(int openSizeID)
        {
            string sql = "select * from OpenSize where OpenSizeID=@OpenSizeID";
            DbParameter[] parameters = new DbParameter[]
            {
                CreateParameter("@OpenSizeID",DbType.Int32,openSizeID)
            };
            // Stays null unless a row is found, so callers must check for null.
            OpenSize openSize = null;
            try
            {
                DalTemplate.ExecuteReader(db =>
                {
                    if (db.Read())
                    {
                        openSize = new OpenSize();
                        Fill(db, openSize);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取开度失败");
            }
            return openSize;
        }
        /// <summary>
        /// 根据开度格式的种类和开度大小获取开度
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="papers"></param>
        /// <returns></returns>
        public OpenSize GetOpenSize(OpenSizeSpec spec, int papers)
        {
            // Both Papers and Spec must match; with no order by clause, if several rows match,
            // which one is mapped is left to the database.
            string sql = "select * from OpenSize where Papers=@Papers and Spec=@Spec";
            DbParameter[] parameters = new DbParameter[]
            {
                CreateParameter("@Papers",DbType.Int32,papers),
                CreateParameter("@Spec",DbType.Int32,spec)
            };
            OpenSize openSize = null;
            try
            {
                DalTemplate.ExecuteReader(db =>
                {
                    // Only the first matching row is read, and any others are ignored.
                    if (db.Read())
                    {
                        openSize = new OpenSize();
                        Fill(db, openSize);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取开度失败");
            }
            return openSize;
        }
        /// <summary>
        /// 获取开度列表
        /// </summary>
        /// <returns></returns>
        public List<OpenSize> GetAllOpenSize()
        {
            string sql = "select * from OpenSize";
            List<OpenSize> list = new List<OpenSize>();
            try
            {
                // An empty parameter array is passed because the statement has no placeholders;
                // every row is returned, in no set order.
                DalTemplate.ExecuteReader(db =>
                {
                    while (db.Read())
                    {
                        OpenSize openSize = new OpenSize();
                        Fill(db, openSize);
                        list.Add(openSize);
                    }
                }, FormatSql(sql), new DbParameter[0]);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取开度列表失败");
            }
            return list;
        }
        /// <summary>
        /// 根据开度数量获取开度尺寸
        /// </summary>
        /// <param name="papers"></param>
        /// <returns></returns>
        public List<OpenSize> GetOpenSizeByPapers(int papers)
        {
            string sql = "select * from OpenSize where Papers=@Papers";
            List<OpenSize> list = new List<OpenSize>();
            try
            {
                // The single @Papers parameter is passed directly rather than in an array; every
                // row with that Papers count is returned, across all Spec values.
                DalTemplate.ExecuteReader(db =>
                {
                    while (db.Read())
                    {
                        OpenSize openSize = new OpenSize();
                        Fill(db, openSize);
                        list.Add(openSize);
                    }
                }, FormatSql(sql), CreateParameter("@Papers",DbType.Int32,papers));
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据开度数量获取开度尺寸失败");
            }
            return list;
        }
        /// <summary>
        /// 根据开度格式获取开度列表
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        public List<OpenSize> GetOpenSizeList(OpenSizeSpec? spec)
        {
            List<OpenSize> list = new List<OpenSize>();
            // The 1=1 base lets the optional Spec filter start with " and"; with spec null every
            // row is returned.
            StringBuilder sb = new StringBuilder("select * from OpenSize where 1=1");
            List<DbParameter> parameters = new List<DbParameter>();
            if (spec != null)
            {
                sb.Append(" and Spec=@Spec");
                parameters.Add(CreateParameter("@Spec", DbType.Int32, spec));
            }
            // Appended after the filter so the order by always ends the statement; rows sort by
            // Papers and then by Spec, e.g. (2, A), (2, B), (4, A).
            sb.Append(" order by Papers, Spec");
            try
            {
                DalTemplate.ExecuteReader(db =>
                {
                    while (db.Read())
                    {
                        OpenSize openSize = new OpenSize();
                        Fill(db, openSize);
                        list.Add(openSize);
                    }
                }, FormatSql(sb.ToString()), parameters.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取开度列表失败");
            }
            return list;
        }
        #endregion
        #region Help
        /// <summary>
        /// 填充开度
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="openSize"></param>
        protected void Fill(DataReaderWrapper reader, OpenSize openSize)
        {
            // Any read or conversion error is written to debug output and rethrown with throw;,
            // which keeps the original stack trace; the calling method's catch then passes it to
            // HandleException.
            try
            {
                openSize.OpenSizeID = reader.GetInt("OpenSizeID");
                openSize.Papers = reader.GetInt("Papers");
                // Spec is stored as an integer and converted back to OpenSizeSpec here, matching
                // the DbType.Int32 used when writing it.
                openSize.Spec = reader.Get<OpenSizeSpec>("Spec");
                openSize.Width = reader.GetInt("Width");
                openSize.Height = reader.GetInt("Height");
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                throw;
            }
        }
        #endregion
    }

}
