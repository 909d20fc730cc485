/*
 * Stores and loads printing-process settings for parts as PartArt rows: it inserts one row under a
 * freshly generated ID, deletes all rows of a part, and reads rows either by their own ID or by
 * part with an optional front/back filter. Each method builds parameterized SQL, passes it through
 * FormatSql, runs it via DalTemplate and rethrows any failure as the exception returned by
 * HandleException with a message. Both read methods share Fill to map a row onto a PartArt, so its
 * column list must stay in step with the insert.
 */
using System;
using Torravio.Common.Data;
using System.Text;
using System.Data.Common;
using Printery.Model;
using System.Data;
using Printery.Dal;
using System.Collections.Generic;

namespace Dal
{
    /// <summary>
    /// 部件印刷工艺数据访问
    /// </summary>
    public class PartArtDal : BaseDal
    {
        /// <summary>
        /// 添加部件印刷工艺，并设置其ID
        /// </summary>
        /// <param name="partArt"></param>
        public void AddPartArt(PartArt partArt)
        {
            // The ID is taken before the insert but copied into partArt only after the statement
            // succeeds, so a failed insert leaves the object's PartArtID as it was.
            int id = GetGenerateID("PartArt");
            string sql = @"insert into PartArt(PartArtID,Part,Art,IsBack,Data,Fee,FinalFee,FinalFeeRemark,CalculateLog,HasError)
                            values(@PartArtID,@Part,@Art,@IsBack,@Data,@Fee,@FinalFee,@FinalFeeRemark,@CalculateLog,@HasError);
                            ";

            var parms = new List<DbParameter>();
            parms.Add(CreateParameter("@PartArtID", DbType.Int32, id));
            parms.Add(CreateParameter("@Part", DbType.Int32, partArt.Part));
            parms.Add(CreateParameter("@Art", DbType.Int32, partArt.Art));
            // IsBack and HasError are stored as Int16 numbers here; Fill turns them back into
            // booleans with GetBoolFromInt.
            parms.Add(CreateParameter("@IsBack", DbType.Int16, partArt.IsBack));
            parms.Add(CreateParameter("@Data", DbType.String, partArt.Data));
            parms.Add(CreateParameter("@Fee", DbType.Decimal, partArt.Fee));
            parms.Add(CreateParameter("@FinalFee", DbType.Decimal, partArt.FinalFee));
            parms.Add(CreateParameter("@FinalFeeRemark", DbType.String, partArt.FinalFeeRemark));
            parms.Add(CreateParameter("@CalculateLog", DbType.String, partArt.CalculateLog));
            parms.Add(CreateParameter("@HasError", DbType.Int16, partArt.HasError));

            try
            {
                // The scalar result is ignored because the statement only inserts; the ID set
                // afterwards is the generated one.
                DalTemplate.ExecuteScalar(FormatSql(sql), parms.ToArray());
                partArt.PartArtID = id;
            }
            catch (Exception ex)
            {
                // Callers receive whatever exception HandleException builds from the original
                // error and this message.
                throw HandleException(ex, "添加部件印刷工艺失败");
            }
        }

        /// <summary>
        /// 删除部件的所有印刷工艺，返回删除的行数
        /// </summary>
        /// <param name="partID"></param>
        /// <returns></returns>
        public int DeletePartArt(int partID)
        {
            string sql = "delete from PartArt where Part=@Part";

            var parms = new List<DbParameter>();
            parms.Add(CreateParameter("@Part", DbType.Int32, partID));

            try
            {
                // The count of deleted rows is returned; a part with no rows gives 0 rather than
                // an error.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除部件的印刷工艺设置失败");
            }
        }
        
        /// <summary>
        /// 根据印刷工艺的ID获取印刷工艺，若不存在则返回null
        /// </summary>
        /// <param name="partArtID"></param>
        /// <returns></returns>
        public PartArt GetPartArt(int partArtID)
        {
            StringBuilder sb = new StringBuilder("select * from PartArt where PartArtID=@PartArtID");

            var parms = new List<DbParameter>();
            parms.Add(CreateParameter("@PartArtID", DbType.Int32, partArtID));

            PartArt partArt = null;

            try
            {
                DalTemplate.ExecuteReader(reader =>
                {
                    // Only the first row is read; when nothing matches, partArt stays null and
                    // null is returned.
                    if (reader.Read())
                    {
                        partArt = new PartArt();
                        Fill(reader, partArt);
                    }
                }, FormatSql(sb.ToString()), parms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取部件印刷工艺失败");
            }

            return partArt;
        }

        /// <summary>
        /// 根据部件的ID和是否反面获取印刷工艺
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="isBack"></param>
        /// <returns></returns>
        public List<PartArt> GetPartArt(int partID, bool? isBack)
        {
            StringBuilder sb = new StringBuilder("select * from PartArt where Part=@Part");

            List<DbParameter> parms = new List<DbParameter>();
            parms.Add(CreateParameter("@Part", DbType.Int32, partID));

            // A null isBack leaves the filter off, so GetPartArt(5, null) returns every row of
            // part 5, while GetPartArt(5, true) appends the IsBack condition and returns only
            // back-side rows.
            if (isBack.HasValue)
            {
                sb.Append(" and IsBack=@IsBack");
                parms.Add(CreateParameter("@IsBack", DbType.Int16, isBack));
            }

            // The list starts empty, so a part with no rows yields an empty list, never null.
            List<PartArt> list = new List<PartArt>();
            try
            {
                DalTemplate.ExecuteReader(reader =>
                {
                    while (reader.Read())
                    {
                        PartArt art = new PartArt();
                        Fill(reader, art);

                        list.Add(art);
                    }
                }, FormatSql(sb.ToString()), parms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取部件印刷工艺失败");
            }

            return list;
        }

        #region Protected methods

        /// <summary>
        /// Fill reads columns by name from the current reader row, so any query using it must
        /// select all ten columns listed here.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PartArt partArt)
        {
            partArt.PartArtID = reader.GetInt("PartArtID");
            partArt.Part = reader.GetInt("Part");
            partArt.Art = reader.GetInt("Art");
            // GetBoolFromInt reverses the Int16 encoding written by AddPartArt.
            partArt.IsBack = reader.GetBoolFromInt("IsBack");
            partArt.Fee = reader.GetDecimal("Fee");
            partArt.Data = reader.GetString("Data");

            partArt.FinalFee = reader.GetDecimal("FinalFee");
            partArt.FinalFeeRemark = reader.GetString("FinalFeeRemark");
            partArt.CalculateLog = reader.GetString("CalculateLog");
            partArt.HasError = reader.GetBoolFromInt("HasError");
        }

        #endregion
    }
}
