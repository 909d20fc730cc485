/*
 * Reads and writes Templet rows through BaseDal. Each method builds parameterized SQL, passes it
 * through FormatSql so table and column names are quoted, and wraps failures with HandleException.
 * New keys are drawn from the Templet generator before inserting. Every read maps rows through
 * Fill, so Fill's column names must match the table. The list query pages over templets joined to
 * their processing rows, filtered by processing type, customer flag, factory and order date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torravio.Common;
using Printery.Model;
using Printery.Common.Exceptions;
using Printery.Dal;
using System.Data.Common;
using System.Data;
using Torravio.Common.Data;
using System.Data.SqlClient;

namespace Dal
{
    /// <summary>
    /// Each instance gets its own embedded Firebird template from the BaseDal constructor.
    /// </summary>
    public class TempletDal:BaseDal
    {
        #region 添加
        public void AddTemplet(Templet templet)
        {
            // The generator has already advanced before the insert runs, so a failed insert leaves
            // that number unused. The id is copied to the object only after ExecuteScalar returns,
            // so on failure TempletID keeps its old value.
            int id = GetGenerateID("Templet");
            string sql = @"insert into Templet(TempletID,Processing,TempletType,IsCustomer,ObverseAmount,ReverseAmount,Factory,Remark,Fee,FinalFee,FinalFeeRemark,Part,CalculateLog,HasError)
                            values(@TempletID,@Processing,@TempletType,@IsCustomer,@ObverseAmount,@ReverseAmount,@Factory,@Remark,@Fee,@FinalFee,@FinalFeeRemark,@Part,@CalculateLog,@HasError);
                            ";
            // IsCustomer and HasError are sent as Int16 values, and Fill turns them back into
            // booleans.
            DbParameter[] parameters = {
                                           CreateParameter("@TempletID",DbType.Int32,id),
                                           CreateParameter("@Processing",DbType.Int32,templet.Processing),
                                           CreateParameter("@TempletType",DbType.Int32,templet.TempletType),
                                           CreateParameter("@IsCustomer",DbType.Int16,templet.IsCustomer),
                                           CreateParameter("@ObverseAmount",DbType.Int32,templet.ObverseAmount),
                                           CreateParameter("@ReverseAmount",DbType.Int32,templet.ReverseAmount),
                                           CreateParameter("@Factory",DbType.Int32,templet.Factory),
                                           CreateParameter("@Remark",DbType.String,templet.Remark),
                                           CreateParameter("@Fee",DbType.Decimal,templet.Fee),
                                           CreateParameter("@FinalFee",DbType.Decimal,templet.FinalFee),
                                           CreateParameter("@FinalFeeRemark",DbType.String,templet.FinalFeeRemark),
                                           CreateParameter("@Part",DbType.Int32,templet.Part),
                                           CreateParameter("@CalculateLog",DbType.String,templet.CalculateLog),
                                           CreateParameter("@HasError",DbType.Int16,templet.HasError)
                                       };
            try
            {
                // ExecuteScalar only runs the insert; its result is ignored.
                DalTemplate.ExecuteScalar(FormatSql(sql), parameters);
                templet.TempletID = id;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加版房失败");
            }
        }
        #endregion

        #region 删除
        public int DeleteTemplet(int templetID)
        {
            string sql = "delete from Templet where TempletID=@TempletID";
            DbParameter[] parameters = { 
                                           CreateParameter("@TempletID",DbType.Int32,templetID) 
                                       };
            try
            {
                // Returns the number of deleted rows, which is 0 when no templet has this id.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {

                throw HandleException(ex, "删除版房失败");
            }
        }
        #endregion

        #region 修改
        public int UpdateTemplet(Templet templet)
        {
            // Processing and Part are absent from the set list, so an update never moves a templet
            // to another processing or part; they keep their inserted values.
            string sql = "update Templet set TempletType=@TempletType,IsCustomer=@IsCustomer,ObverseAmount=@ObverseAmount,ReverseAmount=@ReverseAmount,Factory=@Factory,Remark=@Remark,Fee=@Fee,FinalFee=@FinalFee,FinalFeeRemark=@FinalFeeRemark,CalculateLog=@CalculateLog,HasError=@HasError where TempletID=@TempletID";
            DbParameter[] parameters = { 
                                           CreateParameter("@TempletID",DbType.Int32,templet.TempletID),
                                           CreateParameter("@TempletType",DbType.Int32,templet.TempletType),
                                           CreateParameter("@IsCustomer",DbType.Int16,templet.IsCustomer),
                                           CreateParameter("@ObverseAmount",DbType.Int32,templet.ObverseAmount),
                                           CreateParameter("@ReverseAmount",DbType.Int32,templet.ReverseAmount),
                                           CreateParameter("@Factory",DbType.Int32,templet.Factory),
                                           CreateParameter("@Remark",DbType.String,templet.Remark),
                                           CreateParameter("@Fee",DbType.Decimal,templet.Fee),
                                           CreateParameter("@FinalFee",DbType.Decimal,templet.FinalFee),
                                           CreateParameter("@FinalFeeRemark",DbType.String,templet.FinalFeeRemark),
                                           CreateParameter("@CalculateLog",DbType.String,templet.CalculateLog),
                                           CreateParameter("@HasError",DbType.Int16,templet.HasError) 
                                       };
            try
            {
                // Returns the affected-row count; 0 means no row had this TempletID and nothing
                // was written.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {

                throw HandleException(ex, "修改版房失败");
            }
        }
        #endregion

        #region 获取
        public Templet GetTemplet(int templetID)
        {
            string sql = "select * from Templet where TempletID=@TempletID";
            DbParameter[] parameters = { 
                                           CreateParameter("@TempletID",DbType.Int32,templetID) 
                                       };
            // Stays null when no row matches, so callers get null rather than an exception.
            Templet templet = null;
            try
            {
                DalTemplate.ExecuteReader(reader =>
                    {
                        if (reader.Read())
                        {
                            templet = new Templet();
                            Fill(reader, templet);
                        }
                    }, FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取版房失败");
            }
            return templet;
        }

        public List<Templet> GetTempletByProcessing(int processingID)
        {
            // Lists every templet of one processing, in whatever order the database returns them.
            string sql = "select * from Templet where Processing=@Processing";
            DbParameter[] parameters = { 
                                           CreateParameter("@Processing",DbType.Int32,processingID) 
                                       };
            // An empty list, not null, is returned when nothing matches.
            List<Templet> list = new List<Templet>();
            try
            {
                DalTemplate.ExecuteReader(reader =>
                {
                    while (reader.Read())
                    {
                        Templet templet = new Templet();
                        Fill(reader, templet);
                        list.Add(templet);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据报价单获取版房失败");
            }
            return list;
        }

        public List<Templet> GetTempletByPart(int partID)
        {
            // Same mapping as the processing lookup, filtered on the Part column instead.
            string sql = "select * from Templet where Part=@Part";
            DbParameter[] parameters = { 
                                           CreateParameter("@Part",DbType.Int32,partID) 
                                       };
            List<Templet> list = new List<Templet>();
            try
            {
                DalTemplate.ExecuteReader(reader =>
                {
                    while (reader.Read())
                    {
                        Templet templet = new Templet();
                        Fill(reader, templet);
                        list.Add(templet);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据部件获取版房失败");
            }
            return list;
        }

        public PageList<Templet> GetTempletList(int pageIndex, int pageSize, int? factory, DateTime? beginDate, DateTime? endDate)
        {
            // Only non-customer templets whose processing is a job (Processing type) are listed. The join
            // means templets without a matching processing are excluded.
            StringBuilder condition = new StringBuilder("from Templet t join Processing p on t.Processing=p.ProcessingID where p.Type=@ProcessType and t.IsCustomer=0");
            List<DbParameter> parameters = new List<DbParameter>();

            // The processing type is an enum value bound as Int32.
            parameters.Add(CreateParameter("@ProcessType", DbType.Int32, ProcessingType.Processing));

            int totalCount = 0;
            if (factory.HasValue)
            {
                condition.Append(" and t.Factory=@Factory");
                parameters.Add(CreateParameter("@Factory", DbType.Int32, factory));
            }
            if (beginDate.HasValue)
            {
                condition.Append(" and p.OrderTime>=@BeginDate");
                // The begin date is cut to midnight and bound as its tick count, so the whole
                // first day is included.
                parameters.Add(CreateParameter("@BeginDate", DbType.DateTime, beginDate.Value.Date.Ticks));
            }
            if (endDate.HasValue)
            {
                condition.Append(" and p.OrderTime<@EndDate");
                // The end bound is midnight of the following day, compared with strict less-than,
                // so every order on the end day is included. For example, an end date at 15:30
                // becomes the next midnight.
                parameters.Add(CreateParameter("@EndDate", DbType.DateTime, endDate.Value.Date.AddDays(1).Ticks));
            }
            // ExecutePager takes the field list outside FormatSql, so the alias is passed already
            // quoted to match the "t" that FormatSql makes in the from clause. Only the templet's
            // columns are selected, which keeps Fill's column names unambiguous.
            PageList<Templet> list = new PageList<Templet>(pageIndex, pageSize);
            try
            {
                //按照版房列表排序
                DalTemplate.ExecutePager(reader =>
                {
                    while (reader.Read())
                    {
                        Templet templet = new Templet();
                        Fill(reader, templet);
                        list.Add(templet);
                    }
                }, "\"t\".*", FormatSql(condition.ToString()), FormatSql(" order by TempletID desc"), ref totalCount, pageIndex, pageSize, parameters.ToArray());

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询版房列表失败");
            }
            // RecordCount comes from the total ExecutePager wrote through the ref argument, not
            // from how many rows this page holds.
            list.RecordCount = totalCount;
            return list;
        }
        #endregion

        /// <summary>
        /// Maps the reader's current row onto an existing Templet, so callers must have called
        /// reader.Read() first. IsCustomer is read with GetBoolean, while HasError is read with
        /// GetBoolFromInt.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, Templet templet)
        {
            templet.TempletID = reader.GetInt("TempletID");
            templet.Processing = reader.GetInt("Processing");
            templet.TempletType = reader.Get<TempletType>("TempletType");
            templet.IsCustomer = reader.GetBoolean("IsCustomer");
            templet.ObverseAmount = reader.GetInt("ObverseAmount");
            templet.ReverseAmount = reader.GetInt("ReverseAmount");
            templet.Factory = reader.GetInt("Factory");
            templet.Remark = reader.GetString("Remark");
            templet.Fee = reader.GetDecimal("Fee");
            templet.FinalFee = reader.GetDecimal("FinalFee");
            templet.FinalFeeRemark = reader.GetString("FinalFeeRemark");
            templet.Part = reader.GetInt("Part");
            templet.CalculateLog = reader.GetString("CalculateLog");
            templet.HasError = reader.GetBoolFromInt("HasError");
        }

    }
}
