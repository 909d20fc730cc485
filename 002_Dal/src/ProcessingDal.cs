/*
 * Stores, changes and reads printing orders in the Processing table, and builds per-customer and
 * per-day or per-month summaries from them. Each method builds a parameterized SQL string, passes
 * it through FormatSql and runs it with DalTemplate. On any exception it throws the result of
 * HandleException, given a fixed message. Rows become Processing objects through the shared Fill
 * method, so each query that feeds Fill selects every column. Times are kept as DateTime tick
 * counts in integer columns, and the date filters and groupings do arithmetic on those ticks.
 * Code, print flag, sub-order count, type and status are changed by their own single-purpose
 * updates rather than by UpdateProcessing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using Torravio.Common;
using Printery.Dal;
using Torravio.Common.Data;
using Printery.Model;

namespace Dal
{
    /// <summary>
    /// Has no fields of its own. Each method works only from its arguments and the database, so
    /// calls can come in any order.
    /// </summary>
    public class ProcessingDal : BaseDal
    {
        /// <summary>
        /// Inserts p as a new row under a key fetched before the insert. It writes every column,
        /// including status, print flag, sub-order links and lifecycle times, so callers must set
        /// those on p first.
        /// </summary>
        public void AddProcessing(Printery.Model.Processing p)
        {
            // The key is requested by table name rather than produced by the insert. That way it
            // is known before the row exists and can be sent as an ordinary parameter.
            int id = GetGenerateID("Processing");

            // Sub-order counts in Addin are maintained by RefreshAddin.
            string sql =
                @"insert into Processing(ProcessingID,ProcessingCode,Addin,AddinTo,IsPrinted,Customer,Type,Status,Name,Tel,Linkman,Amount,Unit,Width,Height,Remark,
                    ConsignMode,ConsignTime,Consignee,ConsignAddress,OrderTime,Operator,OperateTime,MaterialsFee,FinalMaterialsFee,MaterialsDiscount,MaterialsRemark,
                    TempletFee,TempletDiscount,TempletRemark,FinalTempletFee,PrintFee,PrintDiscount,PrintRemark,FinalPrintFee,
                    PostProcessFee,PostProcessDiscount,PostProcessRemark,FinalPostProcessFee,Fee,FinalFee,PreFee,TempletsRemark,PostProcessesRemark,ArtFee,FinalArtFee,
                    OpenSize,ConsignFee,ProductMode,FinishTime,FinishOperator,FactConsignTime,FactConsignOperator,CancellTime,CancellOperator,BargainFee,PSID,PSAmount)

                    values(@ProcessingID,@ProcessingCode,@Addin,@AddinTo,@IsPrinted,@Customer,@Type,@Status,@Name,@Tel,@Linkman,@Amount,@Unit,@Width,@Height,@Remark,
                    @ConsignMode,@ConsignTime,@Consignee,@ConsignAddress,@OrderTime,@Operator,@OperateTime,@MaterialsFee,@FinalMaterialsFee,@MaterialsDiscount,@MaterialsRemark,
                    @TempletFee,@TempletDiscount,@TempletRemark,@FinalTempletFee,@PrintFee,@PrintDiscount,@PrintRemark,@FinalPrintFee,
                    @PostProcessFee,@PostProcessDiscount,@PostProcessRemark,@FinalPostProcessFee,@Fee,@FinalFee,@PreFee,@TempletsRemark,@PostProcessesRemark,@ArtFee,@FinalArtFee,
                    @OpenSize,@ConsignFee,@ProductMode,@FinishTime,@FinishOperator,@FactConsignTime,@FactConsignOperator,@CancellTime,@CancellOperator,@BargainFee,@PSID,@PSAmount);
                    ";
            // Nullable times are sent as null when unset and as their Ticks count otherwise.
            // OrderTime and OperateTime are always sent as ticks. IsPrinted is sent as Int16,
            // which Fill reads back with GetBoolFromInt.
            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,id),
                CreateParameter("@ProcessingCode", DbType.String ,p.ProcessingCode),
                CreateParameter("@Addin", DbType.Int32 ,p.Addin),
                CreateParameter("@AddinTo", DbType.Int32 ,p.AddinTo),
                CreateParameter("@IsPrinted", DbType.Int16 ,p.IsPrinted),
                CreateParameter("@Customer", DbType.Int32 ,p.Customer),
                CreateParameter("@Type", DbType.Int32 ,p.Type),
                CreateParameter("@Status", DbType.Int32 ,p.Status),
                CreateParameter("@Name", DbType.String ,p.Name),
                CreateParameter("@Tel", DbType.String ,p.Tel),
                CreateParameter("@Linkman", DbType.String ,p.Linkman),
                CreateParameter("@Amount", DbType.Int32 ,p.Amount),
                CreateParameter("@Unit", DbType.String ,p.Unit),
                CreateParameter("@Width", DbType.Int32 ,p.Width),
                CreateParameter("@Height", DbType.Int32 ,p.Height),
                CreateParameter("@Remark", DbType.String ,p.Remark),
                CreateParameter("@ConsignMode", DbType.Int32 ,p.ConsignMode),
                CreateParameter("@ConsignTime", DbType.Int64, p.ConsignTime == null ? (long?)null : p.ConsignTime.Value.Ticks),
                CreateParameter("@OrderTime", DbType.Int64, p.OrderTime.Ticks),
                CreateParameter("@Consignee", DbType.String ,p.Consignee),
                CreateParameter("@ConsignAddress", DbType.String ,p.ConsignAddress),
                CreateParameter("@Operator", DbType.Int32 ,p.Operator),
                CreateParameter("@OperateTime", DbType.Int64, p.OperateTime.Ticks),
                CreateParameter("@MaterialsFee", DbType.Decimal ,p.MaterialsFee),
                CreateParameter("@MaterialsDiscount", DbType.Double ,p.MaterialsDiscount),
                CreateParameter("@MaterialsRemark", DbType.String ,p.MaterialsRemark),
                CreateParameter("@FinalMaterialsFee", DbType.Decimal ,p.FinalMaterialsFee),               
                CreateParameter("@TempletFee", DbType.Decimal ,p.TempletFee),
                CreateParameter("@TempletDiscount", DbType.Double ,p.TempletDiscount),
                CreateParameter("@TempletRemark", DbType.String ,p.TempletRemark),
                CreateParameter("@FinalTempletFee", DbType.Decimal ,p.FinalTempletFee),
                CreateParameter("@PrintFee", DbType.Decimal ,p.PrintFee),
                CreateParameter("@PrintDiscount", DbType.Double ,p.PrintDiscount),
                CreateParameter("@PrintRemark", DbType.String ,p.PrintRemark),
                CreateParameter("@FinalPrintFee", DbType.Decimal ,p.FinalPrintFee),
                
                CreateParameter("@PostProcessFee", DbType.Decimal ,p.PostProcessFee),
                CreateParameter("@PostProcessDiscount", DbType.Double ,p.PostProcessDiscount),
                CreateParameter("@PostProcessRemark", DbType.String ,p.PostProcessRemark),
                CreateParameter("@FinalPostProcessFee", DbType.Decimal ,p.FinalPostProcessFee),
                CreateParameter("@Fee", DbType.Decimal ,p.Fee),               
                CreateParameter("@FinalFee", DbType.Decimal ,p.FinalFee),
                CreateParameter("@PreFee", DbType.Decimal ,p.PreFee),
                CreateParameter("@TempletsRemark", DbType.String ,p.TempletsRemark),
                CreateParameter("@PostProcessesRemark", DbType.String ,p.PostProcessesRemark),
                CreateParameter("@ArtFee", DbType.Decimal ,p.ArtFee),
                CreateParameter("@FinalArtFee", DbType.Decimal ,p.FinalArtFee),
                CreateParameter("@OpenSize", DbType.Int32 ,p.OpenSize),
                CreateParameter("@ConsignFee", DbType.Decimal ,p.ConsignFee),
                CreateParameter("@ProductMode", DbType.Int32 ,p.ProductMode),
                CreateParameter("@FinishTime", DbType.Int64, p.FinishTime == null ? (long?)null : p.FinishTime.Value.Ticks),
                CreateParameter("@FinishOperator", DbType.Int32 ,p.FinishOperator),
                CreateParameter("@FactConsignTime", DbType.Int64, p.FactConsignTime == null ? (long?)null : p.FactConsignTime.Value.Ticks),
                CreateParameter("@FactConsignOperator", DbType.Int32 ,p.FactConsignOperator),
                CreateParameter("@CancellTime", DbType.Int64,p.CancellTime==null?(long?)null:p.CancellTime.Value.Ticks),
                CreateParameter("@CancellOperator", DbType.Int32 ,p.CancellOperator),
                CreateParameter("@BargainFee", DbType.Decimal ,p.BargainFee),
                CreateParameter("@PSID", DbType.Int32,p.PSID),
                CreateParameter("@PSAmount", DbType.Int32, p.PSAmount),
            };
            try
            {
                // The value returned by ExecuteScalar is not used. Success is judged only by the
                // absence of an exception.
                DalTemplate.ExecuteScalar(FormatSql(sql), pm);
                // Set only after the insert succeeds. If the insert throws, p keeps the
                // ProcessingID it had before.
                p.ProcessingID = id;

            }
            catch (Exception ex)
            {
                // HandleException returns an exception object, which is thrown here. The method
                // therefore never returns normally after a database failure.
                throw HandleException(ex, "添加报价单失败");
            }
        }
        /// <summary>
        /// Deletes the row with this ID and returns what ExecuteNonQuery reports. Rows whose
        /// AddinTo points at this ID are left in place, and no parent's Addin count is recomputed
        /// here.
        /// </summary>
        public int DeleteProcessing(int processingID)
        {
            string sql =
                @"delete from Processing where ProcessingID=@ProcessingID";
            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
            };
            try
            {
                // For a plain DELETE the reported number is the count of affected rows.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), pm);

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除报价单失败");
            }
        }
        /// <summary>
        /// Rewrites the editable fields of the row whose ID is p.ProcessingID. ProcessingCode,
        /// Addin, AddinTo, IsPrinted, Type, Status and the finish, delivery and cancel times and
        /// operators are not in the SET list, so the values p holds for them are ignored.
        /// UpdateProcessingCode, RefreshAddin, SetPrinted, UpdateType, Processed, FactConsign and
        /// Cancell change those instead.
        /// </summary>
        public int UpdateProcessing(Printery.Model.Processing p)
        {
            string sql =
                @"update Processing set Customer=@Customer,Name=@Name,Tel=@Tel,Linkman=@Linkman,Amount=@Amount,Unit=@Unit,
                        Width=@Width,Height=@Height,Remark=@Remark,ConsignMode=@ConsignMode,ConsignTime=@ConsignTime,Consignee=@Consignee,ConsignAddress=@ConsignAddress,
                        OrderTime=@OrderTime,Operator=@Operator,OperateTime=@OperateTime,MaterialsFee=@MaterialsFee,
                        MaterialsDiscount=@MaterialsDiscount,MaterialsRemark=@MaterialsRemark,FinalMaterialsFee=@FinalMaterialsFee,
                        TempletFee=@TempletFee,TempletDiscount=@TempletDiscount,TempletRemark=@TempletRemark,FinalTempletFee=@FinalTempletFee,
                        PrintFee=@PrintFee,PrintDiscount=@PrintDiscount,PrintRemark=@PrintRemark,FinalPrintFee=@FinalPrintFee,
                        PostProcessFee=@PostProcessFee,PostProcessDiscount=@PostProcessDiscount,PostProcessRemark=@PostProcessRemark,FinalPostProcessFee=@FinalPostProcessFee,Fee=@Fee,
                        FinalFee=@FinalFee,PreFee=@PreFee,TempletsRemark=@TempletsRemark,PostProcessesRemark=@PostProcessesRemark,ArtFee=@ArtFee,FinalArtFee=@FinalArtFee,OpenSize=@OpenSize,ConsignFee=@ConsignFee,ProductMode=@ProductMode,BargainFee=@BargainFee,PSID=@PSID,PSAmount=@PSAmount where ProcessingID=@ProcessingID";

            // The key comes from p, so p must already have been loaded or inserted. An ID that
            // matches no row updates nothing.
            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,p.ProcessingID),
                CreateParameter("@Customer", DbType.Int32 ,p.Customer),
                CreateParameter("@Name", DbType.String ,p.Name),
                CreateParameter("@Tel", DbType.String ,p.Tel),
                CreateParameter("@Linkman", DbType.String ,p.Linkman),
                CreateParameter("@Amount", DbType.Int32 ,p.Amount),
                CreateParameter("@Unit", DbType.String ,p.Unit),
                CreateParameter("@Width", DbType.Int32 ,p.Width),
                CreateParameter("@Height", DbType.Int32 ,p.Height),
                CreateParameter("@Remark", DbType.String ,p.Remark),
                CreateParameter("@ConsignMode", DbType.Int32 ,p.ConsignMode),
                CreateParameter("@ConsignTime", DbType.Int64, p.ConsignTime == null ? (long?)null : p.ConsignTime.Value.Ticks),
                CreateParameter("@Consignee", DbType.String ,p.Consignee),
                CreateParameter("@ConsignAddress", DbType.String ,p.ConsignAddress),
                CreateParameter("@OrderTime", DbType.Int64, p.OrderTime.Ticks),
                CreateParameter("@Operator", DbType.Int32 ,p.Operator),
                CreateParameter("@OperateTime", DbType.Int64, p.OperateTime.Ticks),
                CreateParameter("@MaterialsFee", DbType.Decimal ,p.MaterialsFee),
                CreateParameter("@MaterialsDiscount", DbType.Double ,p.MaterialsDiscount),
                CreateParameter("@MaterialsRemark", DbType.String ,p.MaterialsRemark),
                CreateParameter("@FinalMaterialsFee", DbType.Decimal ,p.FinalMaterialsFee),               
                CreateParameter("@TempletFee", DbType.Decimal ,p.TempletFee),
                CreateParameter("@TempletDiscount", DbType.Double ,p.TempletDiscount),
                CreateParameter("@TempletRemark", DbType.String ,p.TempletRemark),
                CreateParameter("@FinalTempletFee", DbType.Decimal ,p.FinalTempletFee),
                CreateParameter("@PrintFee", DbType.Decimal ,p.PrintFee),
                CreateParameter("@PrintDiscount", DbType.Double ,p.PrintDiscount),
                CreateParameter("@PrintRemark", DbType.String ,p.PrintRemark),
                CreateParameter("@FinalPrintFee", DbType.Decimal ,p.FinalPrintFee),
                CreateParameter("@PostProcessFee", DbType.Decimal ,p.PostProcessFee),
                CreateParameter("@PostProcessDiscount", DbType.Double ,p.PostProcessDiscount),
                CreateParameter("@PostProcessRemark", DbType.String ,p.PostProcessRemark),
                CreateParameter("@FinalPostProcessFee", DbType.Decimal ,p.FinalPostProcessFee),
                CreateParameter("@Fee", DbType.Decimal ,p.Fee),               
                CreateParameter("@FinalFee", DbType.Decimal ,p.FinalFee),
                CreateParameter("@PreFee", DbType.Decimal ,p.PreFee),
                CreateParameter("@TempletsRemark", DbType.String ,p.TempletsRemark),
                CreateParameter("@PostProcessesRemark", DbType.String ,p.PostProcessesRemark),
                CreateParameter("@ArtFee", DbType.Decimal ,p.ArtFee),
                CreateParameter("@FinalArtFee", DbType.Decimal ,p.FinalArtFee),
                CreateParameter("@OpenSize", DbType.Int32 ,p.OpenSize),
                CreateParameter("@ConsignFee", DbType.Decimal ,p.ConsignFee),
                CreateParameter("@ProductMode", DbType.Int32 ,p.ProductMode),
                CreateParameter("@BargainFee", DbType.Decimal ,p.BargainFee),  
                CreateParameter("@PSID", DbType.Int32 ,p.PSID),  
                CreateParameter("@PSAmount", DbType.Int32 ,p.PSAmount),  
            };
            try
            {
                // The affected-row count lets a caller see whether the ID matched a row.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), pm);

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改报价单失败");
            }
        }
        /// <summary>
        /// Changes only the code of one row. Nothing here compares the new code with existing ones,
        /// and GetProcessingByCode reads only the first row when codes repeat.
        /// </summary>
        public int UpdateProcessingCode(int processingID,string processingCode)
        {
            string sql =
                @"update Processing set ProcessingCode=@ProcessingCode where ProcessingID=@ProcessingID";

            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
                CreateParameter("@ProcessingCode", DbType.String ,processingCode),
            };
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), pm);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改报价单编号失败");
            }
        }
        /// <summary>
        /// Loads one order by its key. Returns null when no row has that ID.
        /// </summary>
        public Printery.Model.Processing GetProcessing(int processingID)
        {
            string sql =
                @"select * from Processing where ProcessingID=@ProcessingID";
            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
            };
            // Stays null unless the callback finds a row. The delegate assigns to this captured
            // local, so its value outlives the ExecuteReader call.
            Printery.Model.Processing p = null;
            try
            {
                // ExecuteReader hands the open reader to this callback, so all reading has to
                // happen inside it.
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // A single Read is enough because ProcessingID selects at most the one row
                    // with that key.
                    if (reader.Read())
                    {
                        p = new Printery.Model.Processing();
                        this.Fill(reader, p);
                    }

                }
                    , FormatSql(sql), pm);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单失败");
            }
            return p;
        }

        /// <summary>
        /// The lookup is limited to the Processing type, so an order of another type with the same
        /// code is never returned. Only the first match is read, and null means no match.
        /// </summary>
        public Printery.Model.Processing GetProcessingByCode(string processingCode)
        {
            // Type is part of the WHERE clause because the same table holds orders of several
            // types.
            string sql =
                @"select * from Processing where Type=@Type and ProcessingCode=@ProcessingCode";
            // The enum value is sent as Int32, the same way AddProcessing and UpdateType store
            // Type.
            DbParameter[] pm =
            {
                 CreateParameter("@Type", DbType.Int32 ,Printery.Model.ProcessingType.Processing),
                CreateParameter("@ProcessingCode", DbType.String ,processingCode),
            };
            Printery.Model.Processing p = null;
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // Only the first match is read, even if several rows share the code.
                    if (reader.Read())
                    {
                        p = new Printery.Model.Processing();
                        this.Fill(reader, p);
                    }

                }
                    , FormatSql(sql), pm);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单失败");
            }
            return p;
        }

        /// <summary>
        /// Copies the current reader row into p by column name, so column order does not matter,
        /// but every named column must be present. Ticks become DateTime values, IsPrinted becomes
        /// a bool from its integer, and Type, Status, ConsignMode and ProductMode become enums.
        /// Callers invoke it only after reader.Read has returned true.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, Printery.Model.Processing p)
        {
            p.ProcessingID = reader.GetInt("ProcessingID");
            p.Addin = reader.GetInt("Addin");
            p.AddinTo = reader.GetInt("AddinTo");
            p.IsPrinted = reader.GetBoolFromInt("IsPrinted");
            p.ProcessingCode = reader.GetString("ProcessingCode");
            p.Customer = reader.GetInt("Customer");
            p.Type = reader.Get<Printery.Model.ProcessingType>("Type");
            p.Status = reader.Get<Printery.Model.ProcessingStatus>("Status");
            p.Name = reader.GetString("Name");
            p.Tel = reader.GetString("Tel");
            p.Linkman = reader.GetString("Linkman");
            p.Amount = reader.GetInt("Amount");
            p.Unit = reader.GetString("Unit");
            p.Width = reader.GetInt("Width");
            p.Height = reader.GetInt("Height");
            p.Remark = reader.GetString("Remark");
            p.ConsignMode = reader.Get<Printery.Model.ConsignMode>("ConsignMode");
            // ConsignTime comes back null when it was stored as null, mirroring how AddProcessing
            // and UpdateProcessing write an unset value.
            p.ConsignTime = reader.GetNullableDateTimeFromLong("ConsignTime");
            p.Consignee = reader.GetString("Consignee");
            p.ConsignAddress = reader.GetString("ConsignAddress");
            // OrderTime and OperateTime are read as non-nullable DateTimes, matching how they are
            // always written as ticks.
            p.OrderTime = reader.GetDateTimeFromLong("OrderTime");
            p.Operator = reader.GetInt("Operator");
            p.OperateTime = reader.GetDateTimeFromLong("OperateTime");
            p.MaterialsFee = reader.GetDecimal("MaterialsFee");
            p.MaterialsDiscount = reader.GetDouble("MaterialsDiscount");
            p.MaterialsRemark = reader.GetString("MaterialsRemark");
            p.FinalMaterialsFee = reader.GetDecimal("FinalMaterialsFee");
            p.TempletFee = reader.GetDecimal("TempletFee");
            p.TempletDiscount = reader.GetDouble("TempletDiscount");
            p.TempletRemark = reader.GetString("TempletRemark");
            p.FinalTempletFee = reader.GetDecimal("FinalTempletFee");
            p.PrintFee = reader.GetDecimal("PrintFee");
            p.PrintDiscount = reader.GetDouble("PrintDiscount");
            p.PrintRemark = reader.GetString("PrintRemark");
            p.ArtFee =  reader.GetDecimal("ArtFee");
            p.FinalArtFee = reader.GetDecimal("FinalArtFee");
            p.FinalPrintFee = reader.GetDecimal("FinalPrintFee");
            p.PostProcessFee = reader.GetDecimal("PostProcessFee");
            p.PostProcessDiscount = reader.GetDouble("PostProcessDiscount");
            p.PostProcessRemark = reader.GetString("PostProcessRemark");
            p.FinalPostProcessFee = reader.GetDecimal("FinalPostProcessFee");
            p.Fee = reader.GetDecimal("Fee");
            p.FinalFee = reader.GetDecimal("FinalFee");
            p.PreFee = reader.GetDecimal("PreFee");
            p.TempletsRemark = reader.GetString("TempletsRemark");
            p.PostProcessesRemark = reader.GetString("PostProcessesRemark");
            p.OpenSize = reader.GetInt("OpenSize");
            p.ConsignFee = reader.GetDecimal("ConsignFee");
            p.ProductMode = reader.Get<Printery.Model.ProductMode>("ProductMode");
            p.BargainFee = reader.GetDecimal("BargainFee");
            p.PSID = reader.GetInt("PSID");
            // FinishTime, FinishOperator, FactConsignTime, FactConsignOperator, CancellTime and
            // CancellOperator are not read. Objects built here keep whatever the Processing
            // constructor gives those fields.
            p.PSAmount = reader.GetInt("PSAmount");
        }
        /// <summary>
        /// Changes only the print flag. The bool is sent as Int16, the same encoding the insert and
        /// the IsPrinted filters use.
        /// </summary>
        public int SetPrinted(int processingID, bool isPrinted)
        {
            string sql =
                @"update Processing set IsPrinted=@IsPrinted where ProcessingID=@ProcessingID";

            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
                CreateParameter("@IsPrinted", DbType.Int16 ,isPrinted),
            };
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), pm);

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "设置已打印状态失败");
            }
        }
        /// <summary>
        /// Recomputes Addin from scratch as the number of rows whose AddinTo is this ID. Three
        /// sub-orders give Addin = 3, and none gives 0. Because it recounts, running it twice does
        /// no harm. It has to be run on the parent after a sub-order is added or deleted for the
        /// stored count to match.
        /// </summary>
        public int RefreshAddin(int processingID)
        {
            string sql =
                @"update Processing set Addin = 
                            (
	                            select count(*) c from Processing p where p.AddinTo=@ProcessingID
                            ) where Processing.ProcessingID=@ProcessingID";

            // One parameter serves both the counting subquery and the outer WHERE, so both refer
            // to the same order.
            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
            };
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), pm);

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "更新附单数量失败");
            }

        }
        /// <summary>
        /// Lists the sub-orders of processingID, ordered by code as text. An empty list, never
        /// null, means there are none.
        /// </summary>
        public List<Printery.Model.Processing> GetAddin(int processingID)
        {
            string sql =
                @"select * from Processing where AddinTo=@Processing order by ProcessingCode";

            // The placeholder here is @Processing, not @ProcessingID, and this name has to match
            // the SQL above.
            DbParameter[] pm =
            {
                CreateParameter("@Processing", DbType.Int32 ,processingID),
            };
            List<Printery.Model.Processing> list = new List<Printery.Model.Processing>();
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // Reads every row, each into a fresh object, so list entries never share an
                    // instance.
                    while (reader.Read())
                    {
                        Printery.Model.Processing p = new Printery.Model.Processing();
                        this.Fill(reader, p);
                        list.Add(p);
                    }

                }
                    , FormatSql(sql), pm);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取附单列表失败");
            }
            return list;
        }
        /// <summary>
        /// Builds a WHERE clause from whichever filters are non-null and returns every matching
        /// row, highest ID first. With all arguments null or empty it returns the whole table.
        /// </summary>
        public List<Printery.Model.Processing> GetProcessingList(
            Printery.Model.ProcessingType? type,
            Printery.Model.ProcessingStatus? status,
            int? customer,
            bool? isPrinted, bool? isAddin, string name)
        {
            // The 1=1 lets each optional filter be appended as " and ..." without tracking whether
            // it comes first.
            StringBuilder sb = new StringBuilder("select * from Processing p where 1=1");
            List<DbParameter> pms = new List<DbParameter>();
            if (type != null)
            {
                sb.Append(" and p.Type=@Type");
                // The nullable enum is passed as is, so the database receives its underlying
                // integer.
                pms.Add(CreateParameter("@Type", DbType.Int32, type));
            }
            if (status != null)
            {
                // Status becomes a group that starts with the false 1=2, followed by one OR per
                // value from GetValues. Values A and B give (1=2 or p.Status=@StatusA or
                // p.Status=@StatusB). If GetValues yields nothing, the group stays false and no
                // rows match.
                sb.Append(" and (1=2");
                Printery.Model.ProcessingStatus[] ss = status.GetValues<Printery.Model.ProcessingStatus>();
                foreach (Printery.Model.ProcessingStatus s in ss)
                {
                    // Each parameter is named after the enum value's name, so several status
                    // parameters can coexist in one command.
                    string n = "@Status" + s.ToString();
                    sb.Append(" or p.Status=" + n);
                    pms.Add(CreateParameter(n, DbType.Int32, s));
                }
                sb.Append(")");
            }
            if (customer != null)
            {
                sb.Append(" and p.Customer=@Customer");
                pms.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }
            if (isPrinted != null)
            {
                sb.Append(" and p.IsPrinted=@IsPrinted");
                // The bool is sent as Int16 to match the stored encoding of IsPrinted.
                pms.Add(CreateParameter("@IsPrinted", DbType.Int16, isPrinted));
            }
            // isAddin true keeps sub-orders (AddinTo > 0), false keeps top-level orders (AddinTo =
            // 0), and null applies neither condition.
            if (isAddin != null)
            {
                if (isAddin.Value)
                {
                    sb.Append(" and p.AddinTo>0");
                }
                else
                {
                    sb.Append(" and p.AddinTo=0");
                }
            }
            // Name is matched as a substring: " abc " is trimmed and sent as %abc%. A name made
            // only of spaces passes IsNullOrEmpty and becomes %%, which matches every non-null
            // Name.
            if (!string.IsNullOrEmpty(name))
            {
                // Name is written in double quotes, so the database takes it as a quoted
                // identifier.
                sb.Append(" and p.\"Name\" like @Name");
                pms.Add(CreateParameter("@Name", DbType.String, "%" + name.Trim() + "%"));
            }
            sb.Append(" order by ProcessingID desc");
            List<Printery.Model.Processing> list = new List<Printery.Model.Processing>();
            try
            {
                // Parameters are turned into an array only once the clause is complete, so every
                // appended condition has its parameter.
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                    {
                        while (reader.Read())
                        {
                            Printery.Model.Processing p = new Printery.Model.Processing();
                            this.Fill(reader, p);
                            list.Add(p);
                        }

                    }
                    , FormatSql(sb.ToString()), pms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单列表失败");
            }
            return list;
        }
        /// <summary>
        /// Used for statistics. It always keeps only the Processing type and leaves out cancelled
        /// orders, whatever the other filters are.
        /// </summary>
        public List<Printery.Model.Processing> GetProcessingListForStat(
            int? customer,
             DateTime? beginOrderDate,
            DateTime? endOrderDate)
        {
            // Type and the not-cancelled condition are fixed in the base string, so the optional
            // filters follow with " and". Nothing passed in can bring cancelled or other-type
            // orders back.
            StringBuilder sb = new StringBuilder("select * from Processing p where p.Type=@Type and p.Status!=@StatusCancell");
            List<DbParameter> pms = new List<DbParameter>();
            // The fixed values are added first, ahead of the optional parameters appended below.
            pms.Add(CreateParameter("@Type", DbType.Int32, Printery.Model.ProcessingType.Processing)); 
            pms.Add(CreateParameter("@StatusCancell", DbType.Int32, Printery.Model.ProcessingStatus.Cancelled));            
            if (customer != null)
            {
                sb.Append(" and p.Customer=@Customer");
                pms.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }
            // The begin bound is inclusive from midnight: .Date drops the time of day before Ticks
            // is taken. So a 10:30 value still keeps orders from 00:00 of that day.
            if (beginOrderDate != null)
            {
                sb.Append(" and p.OrderTime>=@BeginOrderDate");
                pms.Add(CreateParameter("@BeginOrderDate", DbType.DateTime, beginOrderDate.Value.Date.Ticks));
            }
            // The end bound is exclusive at midnight after the given day, so the whole end day is
            // included. An end value of 23:00 on day D becomes a bound of D+1 00:00.
            if (endOrderDate != null)
            {
                sb.Append(" and p.OrderTime<@EndOrderDate");
                pms.Add(CreateParameter("@EndOrderDate", DbType.DateTime, endOrderDate.Value.Date.AddDays(1).Ticks));
            }
           
            // Highest ID first, the same order as the filtered list.
            sb.Append(" order by ProcessingID desc");
            List<Printery.Model.Processing> list = new List<Printery.Model.Processing>();
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        Printery.Model.Processing p = new Printery.Model.Processing();
                        this.Fill(reader, p);
                        list.Add(p);
                    }

                }
                    , FormatSql(sb.ToString()), pms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取统计表的报价单列表失败");
            }
            return list;
        }
        /// <summary>
        /// Counts rows under the same type, status, customer, printed and sub-order filters as the
        /// unpaged GetProcessingList. It has no name filter, so once a name is given that list and
        /// this count can differ.
        /// </summary>
        public int GetProcessingCount(
          Printery.Model.ProcessingType? type,
          Printery.Model.ProcessingStatus? status,
          int? customer,
          bool? isPrinted, bool? isAddin)
        {
            // The count is aliased c, the name the reader uses below.
            StringBuilder sb = new StringBuilder("select count(*) c from Processing p where 1=1");
            List<DbParameter> pms = new List<DbParameter>();
            if (type != null)
            {
                sb.Append(" and p.Type=@Type");
                pms.Add(CreateParameter("@Type", DbType.Int32, type));
            }
            if (status != null)
            {
                // Same status group as in GetProcessingList: an empty set of values leaves it
                // false and the count becomes 0.
                sb.Append(" and (1=2");
                Printery.Model.ProcessingStatus[] ss = status.GetValues<Printery.Model.ProcessingStatus>();
                foreach (Printery.Model.ProcessingStatus s in ss)
                {
                    string n = "@Status" + s.ToString();
                    sb.Append(" or p.Status=" + n);
                    pms.Add(CreateParameter(n, DbType.Int32, s));
                }
                sb.Append(")");
            }
            if (customer != null)
            {
                sb.Append(" and p.Customer=@Customer");
                pms.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }
            if (isPrinted != null)
            {
                sb.Append(" and p.IsPrinted=@IsPrinted");
                pms.Add(CreateParameter("@IsPrinted", DbType.Int16, isPrinted));
            }
            if (isAddin != null)
            {
                if (isAddin.Value)
                {
                    sb.Append(" and p.AddinTo>0");
                }
                else
                {
                    sb.Append(" and p.AddinTo=0");
                }
            }
            // Stays 0 only if no row is read. A count(*) without GROUP BY always returns one row,
            // holding 0 when nothing matches.
            int count = 0;
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    if (reader.Read())
                    {
                        count = reader.GetInt("c");
                    }

                }
                , FormatSql(sb.ToString()), pms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单数量失败");
            }
            return count;
        }
        /// <summary>
        /// Returns one row per customer, holding the sums of each fee column over the Processing-type
        /// orders that are not cancelled, within the date range. Orders outside the filters add
        /// nothing. A customer with no matching orders has no row. Rows come in no set order.
        /// </summary>
        public List<Printery.Model.ProcessingFeeStat> GetProcessingFeeStat(
            int? customer,
             DateTime? beginOrderDate,
            DateTime? endOrderDate)
        {
            // Each sum is aliased with the name of the column it adds up, and the reader below
            // fetches the values by those names.
            StringBuilder sb = new StringBuilder(@"select p.Customer,sum(p.ConsignFee) ConsignFee,sum(p.MaterialsFee) MaterialsFee,sum(p.FinalMaterialsFee) FinalMaterialsFee,
                                sum(p.TempletFee) TempletFee,sum(p.FinalTempletFee) FinalTempletFee,sum(p.PrintFee) PrintFee,sum(p.FinalPrintFee) FinalPrintFee,sum(p.ArtFee) ArtFee,sum(p.FinalArtFee) FinalArtFee,
                                sum(p.PostProcessFee) PostProcessFee,sum(p.FinalPostProcessFee) FinalPostProcessFee,sum(p.Fee) Fee,sum(p.FinalFee) FinalFee,sum(p.BargainFee) BargainFee,sum(p.PreFee) PreFee
                                from Processing p where p.Type=@Type and p.Status!=@StatusCancell");
            List<DbParameter> pms = new List<DbParameter>();
            // Type and the cancelled status are fixed filters, as in GetProcessingListForStat, so
            // both methods see the same set of orders.
            pms.Add(CreateParameter("@Type", DbType.Int32, Printery.Model.ProcessingType.Processing));
            pms.Add(CreateParameter("@StatusCancell", DbType.Int32, Printery.Model.ProcessingStatus.Cancelled));
            if (customer != null)
            {
                sb.Append(" and p.Customer=@Customer");
                pms.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }
            if (beginOrderDate != null)
            {
                sb.Append(" and p.OrderTime>=@BeginOrderDate");
                // Same whole-day bounds as the list query: inclusive from midnight of the begin
                // day, exclusive from midnight after the end day.
                pms.Add(CreateParameter("@BeginOrderDate", DbType.DateTime, beginOrderDate.Value.Date.Ticks));
            }
            if (endOrderDate != null)
            {
                sb.Append(" and p.OrderTime<@EndOrderDate");
                pms.Add(CreateParameter("@EndOrderDate", DbType.DateTime, endOrderDate.Value.Date.AddDays(1).Ticks));
            }

            // Grouping by Customer yields one row per customer. Without a customer filter, every
            // customer with at least one matching order appears.
            sb.Append(" group by p.Customer");
            List<Printery.Model.ProcessingFeeStat> list = new List<Printery.Model.ProcessingFeeStat>();
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        // Each row becomes a separate stat object. The per-customer sums are read
                        // as decimals by alias.
                        Printery.Model.ProcessingFeeStat feeStat = new Printery.Model.ProcessingFeeStat();
                        feeStat.Customer = reader.GetInt("Customer");
                        feeStat.MaterialsFee = reader.GetDecimal("MaterialsFee");
                        feeStat.FinalMaterialsFee = reader.GetDecimal("FinalMaterialsFee");
                        feeStat.TempletFee = reader.GetDecimal("TempletFee");
                        feeStat.FinalTempletFee = reader.GetDecimal("FinalTempletFee");
                        feeStat.PrintFee = reader.GetDecimal("PrintFee");
                        feeStat.ArtFee = reader.GetDecimal("ArtFee");
                        feeStat.FinalArtFee = reader.GetDecimal("FinalArtFee");
                        feeStat.FinalPrintFee = reader.GetDecimal("FinalPrintFee");
                        feeStat.PostProcessFee = reader.GetDecimal("PostProcessFee");
                        feeStat.FinalPostProcessFee = reader.GetDecimal("FinalPostProcessFee");
                        feeStat.Fee = reader.GetDecimal("Fee");
                        feeStat.FinalFee = reader.GetDecimal("FinalFee");
                        feeStat.BargainFee = reader.GetDecimal("BargainFee");
                        feeStat.PreFee = reader.GetDecimal("PreFee");
                        feeStat.ConsignFee = reader.GetDecimal("ConsignFee");
                        list.Add(feeStat);
                    }

                }
                    , FormatSql(sb.ToString()), pms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询报价单费用失败");
            }
            return list;
        }
        /// <summary>
        /// Applies the same filters as the unpaged list, plus a keyword and optional order and
        /// consign date ranges, and returns one page with the total number of matches. The SQL goes
        /// to ExecutePager in three pieces: the column list "*", the FROM/WHERE fragment and the
        /// ORDER BY. The total arrives through ref.
        /// </summary>
        public PageList<Printery.Model.Processing> GetProcessingList(int pageIndex, int pageSize,
            Printery.Model.ProcessingType? type,
            Printery.Model.ProcessingStatus? status,
            int? customer,
            bool? isPrinted, bool? isAddin,
            string keyword, DateTime? beginOrderDate, DateTime? endOrderDate, DateTime? beginConsignDate, DateTime? endConsignDate)
        {
            int total = 0;
            // The fragment starts at "from" because ExecutePager supplies the select part and the
            // column list separately.
            StringBuilder sb = new StringBuilder("from Processing p where 1=1");
            List<DbParameter> pms = new List<DbParameter>();
            if (type != null)
            {
                sb.Append(" and p.Type=@Type");
                pms.Add(CreateParameter("@Type", DbType.Int32, type));
            }
            if (status != null)
            {
                sb.Append(" and (1=2");
                Printery.Model.ProcessingStatus[] ss = status.GetValues<Printery.Model.ProcessingStatus>();
                foreach (Printery.Model.ProcessingStatus s in ss)
                {
                    string n = "@Status" + s.ToString();
                    sb.Append(" or p.Status=" + n);
                    pms.Add(CreateParameter(n, DbType.Int32, s));
                }
                sb.Append(")");
            }
            if (customer != null)
            {
                sb.Append(" and p.Customer=@Customer");
                pms.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }
            if (isPrinted != null)
            {
                sb.Append(" and p.IsPrinted=@IsPrinted");
                pms.Add(CreateParameter("@IsPrinted", DbType.Int16, isPrinted));
            }
            if (isAddin != null)
            {
                if (isAddin.Value)
                {
                    sb.Append(" and p.AddinTo>0");
                }
                else
                {
                    sb.Append(" and p.AddinTo=0");
                }
            }
            // One @Keyword parameter is reused for Name, Tel, Linkman and Remark. A row matches
            // when any of these contains the trimmed keyword.
            if (!string.IsNullOrEmpty(keyword))
            {
                sb.Append(" and( p.\"Name\" like @Keyword or p.Tel like @Keyword or p.Linkman like @Keyword "
                    + " or p.Remark like @Keyword "
                    + ")");
                pms.Add(CreateParameter("@Keyword", DbType.String, "%" + keyword.Trim() + "%"));
            }
            if (beginOrderDate != null)
            {
                sb.Append(" and p.OrderTime>=@BeginOrderDate");
                // Bounds here drop the time of day, so whole days are compared, as in the other
                // date filters.
                pms.Add(CreateParameter("@BeginOrderDate", DbType.DateTime, beginOrderDate.Value.Date.Ticks));
            }
            if (endOrderDate != null)
            {
                sb.Append(" and p.OrderTime<@EndOrderDate");
                pms.Add(CreateParameter("@EndOrderDate", DbType.DateTime, endOrderDate.Value.Date.AddDays(1).Ticks));
            }
            // A row whose ConsignTime is null fails both comparisons in SQL. Giving either consign
            // bound therefore drops orders with no consign time.
            if (beginConsignDate != null)
            {
                sb.Append(" and p.ConsignTime>=@BeginConsignTime");
                pms.Add(CreateParameter("@BeginConsignTime", DbType.DateTime, beginConsignDate.Value.Date.Ticks));
            }
            if (endConsignDate != null)
            {
                sb.Append(" and p.ConsignTime<@EndConsignTime");
                pms.Add(CreateParameter("@EndConsignTime", DbType.DateTime, endConsignDate.Value.Date.AddDays(1).Ticks));
            }
            // The page object is created before the query so the callback can add rows to it.
            PageList<Printery.Model.Processing> list = new PageList<Printery.Model.Processing>(pageIndex, pageSize);
            try
            {
               
                // The ORDER BY goes through FormatSql as its own piece, apart from the WHERE
                // fragment, so ExecutePager can place it where paging needs it.
                DalTemplate.ExecutePager(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        Printery.Model.Processing p = new Printery.Model.Processing();
                        this.Fill(reader, p);
                        list.Add(p);
                    }
                }, "*", FormatSql(sb.ToString()),FormatSql("order by ProcessingID desc"),ref total,pageIndex,pageSize, pms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单列表失败");
            }
            // RecordCount is the number of matches across all pages, not the number of rows in
            // this page.
            list.RecordCount = total;
            return list;
        }
        /// <summary>
        /// Looks up pages of Processing-type orders by a partial code. A null or empty code returns
        /// every order of that type, newest first.
        /// </summary>
        public PageList<Printery.Model.Processing> GetProcessingList(int pageIndex, int pageSize, string processCode)
        {
            // Type is fixed to Processing, and only the code filter is optional.
            int total = 0;
            StringBuilder sb = new StringBuilder("from Processing p where p.Type=@Type");
            List<DbParameter> pms = new List<DbParameter>();
            pms.Add(CreateParameter("@Type", DbType.Int32, Printery.Model.ProcessingType.Processing));
            if (!string.IsNullOrEmpty(processCode))
            {
                sb.Append(" and p.ProcessingCode like @ProcessingCode");
                // A substring match on the trimmed code: "12" also finds "120" and "312".
                pms.Add(CreateParameter("@ProcessingCode", DbType.String, "%" + processCode.Trim() + "%"));
            }
           
            PageList<Printery.Model.Processing> list = new PageList<Printery.Model.Processing>(pageIndex, pageSize);
            try
            {

                DalTemplate.ExecutePager(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        Printery.Model.Processing p = new Printery.Model.Processing();
                        this.Fill(reader, p);
                        list.Add(p);
                    }
                }, "*", FormatSql(sb.ToString()), FormatSql("order by ProcessingID desc"), ref total, pageIndex, pageSize, pms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据编号查询打工单失败");
            }
            // The total comes through ref from ExecutePager, as in the filtered pager above.
            list.RecordCount = total;
            return list;
        }
        /// <summary>
        /// 已加工
        /// </summary>
        /// <param name="processingID"></param>
        /// <param name="operatorID"></param>
        /// <param name="processTime"></param>
        /// <returns></returns>
        public int Processed(int processingID, int operatorID, DateTime processTime)
        {
            // Sets the status to Processed and records the operator and time in FinishTime and
            // FinishOperator. The current status is not checked, so whatever status the row had is
            // replaced.
            string sql =
                @"update Processing set Status=@Status,FinishTime=@FinishTime,FinishOperator=@FinishOperator where ProcessingID=@ProcessingID";

            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
                CreateParameter("@Status", DbType.Int32 ,Printery.Model.ProcessingStatus.Processed),
                CreateParameter("@FinishOperator", DbType.Int32 ,operatorID),
                CreateParameter("@FinishTime", DbType.Int64 ,processTime.Ticks),
            };
            try
            {
                // FinishTime set here is the value GetFinishTimeDayStat groups by.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), pm);

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "设置报价单已加工失败");
            }
        }
        /// <summary>
        /// 已交货
        /// </summary>
        /// <param name="processingID"></param>
        /// <param name="operatorID"></param>
        /// <param name="processTime"></param>
        /// <returns></returns>
        public int FactConsign(int processingID, int operatorID, DateTime processTime)
        {
            // Sets the status to Delived and records the actual delivery time and operator.
            // FinishTime is not touched, so it keeps whatever value it already had.
            string sql =
                @"update Processing set Status=@Status,FactConsignTime=@FactConsignTime,FactConsignOperator=@FactConsignOperator where ProcessingID=@ProcessingID";

            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
                CreateParameter("@Status", DbType.Int32 ,Printery.Model.ProcessingStatus.Delived),
                CreateParameter("@FactConsignOperator", DbType.Int32 ,operatorID),
                CreateParameter("@FactConsignTime", DbType.Int64 ,processTime.Ticks),
            };
            try
            {
                // The returned count tells whether the ID matched a row.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), pm);

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "设置报价单已交货失败");
            }
        }

        
        /// <summary>
        /// 撤消
        /// </summary>
        /// <param name="processingID"></param>
        /// <param name="operatorID"></param>
        /// <param name="processTime"></param>
        /// <returns></returns>
        public int Cancell(int processingID, int operatorID, DateTime processTime)
        {
            // Sets the status to Cancelled with cancel time and operator. The row stays in the
            // table, and the statistics queries leave it out by its status.
            string sql =
                @"update Processing set Status=@Status,CancellTime=@CancellTime,CancellOperator=@CancellOperator where ProcessingID=@ProcessingID";

            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
                CreateParameter("@Status", DbType.Int32 ,Printery.Model.ProcessingStatus.Cancelled),
                CreateParameter("@CancellOperator", DbType.Int32 ,operatorID),
                CreateParameter("@CancellTime", DbType.Int64 ,processTime.Ticks),
            };
            try
            {
                // The current status is not checked before it is overwritten.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), pm);

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "设置报价单已撤消失败");
            }
        }
        /// <summary>
        /// Changing the type moves the order into or out of every query here that fixes Type to
        /// Processing, including GetMaxCode and all the statistics.
        /// </summary>
        public int UpdateType(int processingID,Printery.Model.ProcessingType type)
        {
             string sql =
                @"update Processing set Type=@Type where ProcessingID=@ProcessingID";

            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
                CreateParameter("@Type", DbType.Int32 ,type),
            };
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), pm);

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "更新报价单类型失败");
            }
        }
        /// <summary>
        /// Returns the highest numeric code among top-level Printery orders, or 0 when there are
        /// none because of coalesce. Each such code has to convert to int for the query to run.
        /// Sub-order codes are skipped through AddinTo = 0.
        /// </summary>
        public int GetMaxCode()
        {
            // Casting before max compares codes as numbers. For codes "9" and "10" a text max
            // would be "9", while the int max is 10.
            string sql =
                @"select coalesce( max(cast(p.ProcessingCode as int)),0) MaxCode from Processing p where p.AddinTo=0 and p.Type=@Type";

            DbParameter[] pm =
            {
                 CreateParameter("@Type", DbType.Int32 ,Printery.Model.ProcessingType.Processing),
            };
            // Starts at 0. Because of coalesce, the query itself also yields 0 when no code
            // matches.
            int code =0;
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    if (reader.Read())
                    {
                        code = reader.GetInt("MaxCode");
                    }

                }
                    , FormatSql(sql), pm);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取最大编号失败");
            }
            return code;
        }
        /// <summary>
        /// 获取附单的最大编号
        /// </summary>
        /// <param name="processingID"></param>
        /// <returns></returns>
        public string GetMaxAddingProcessingCode(int processingID)
        {
            // Unlike GetMaxCode, max here compares codes as text, so "9" ranks above "10". With no
            // sub-orders the aggregate returns one row whose value is null.
            string sql =
                @"select max(p.ProcessingCode) ProcessingCode from Processing p where p.AddinTo=@ProcessingID";

            DbParameter[] pm =
            {
                CreateParameter("@ProcessingID", DbType.Int32 ,processingID),
            };
            // Stays null when the reader gives no row.
            string code = null;
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    if (reader.Read())
                    {
                        code = reader.GetString("ProcessingCode");
                    }

                }
                    , FormatSql(sql), pm);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取最大附单编号失败");
            }
            return code;
        }

        /// <summary>
        /// Returns one row per calendar day of OrderTime with the number of orders, the sum of
        /// FinalFee and the sum of BargainFee. Only non-cancelled Processing-type orders count,
        /// within optional begin and end days. Rows come in no set order.
        /// </summary>
        public List<Printery.Model.ProcessingDaySortedStat> GetOrderTimeDayStat( 
            DateTime? beginDate, DateTime? endDate)
        {
            // The day key is the date of the stored ticks (864000000000 a day), for example
            // "2024-03-05". It is turned back into a DateTime with DateTime.Parse.
            StringBuilder sb = new StringBuilder(@"select sum(p.FinalFee) Fee,sum(p.BargainFee) BargainFee,count(*) Amount ,
                                                cast(date '0001-01-01'+p.OrderTime/864000000000 as varchar(10)) OperateDay
                                                from Processing p where p.Type=@ProcessingType and p.Status!=@ProcessingStatusCancelled");
            // Integer division drops the time of day. Ticks for 3 days and 5 hours divide to 3,
            // which is added to the year-1 base date, the same point from which DateTime ticks are
            // counted.
            List<DbParameter> pms = new List<DbParameter>();
            pms.Add(CreateParameter("@ProcessingType", DbType.Int32,Printery.Model.ProcessingType.Processing));
            // Cancelled orders are left out, the same rule as in the per-customer statistics.
            pms.Add(CreateParameter("@ProcessingStatusCancelled", DbType.Int32,Printery.Model.ProcessingStatus.Cancelled));
            if (beginDate != null)
            {
                sb.Append(" and p.OrderTime>=@BeinDate");
                // Begin and end use the same whole-day bounds as the other date filters, applied
                // to OrderTime.
                pms.Add(CreateParameter("@BeinDate", DbType.DateTime,beginDate.Value.Date.Ticks));
            }
            if (endDate != null)
            {
                sb.Append(" and p.OrderTime<@EndDate");
                pms.Add(CreateParameter("@EndDate", DbType.DateTime, endDate.Value.Date.AddDays(1).Ticks));
            }
            // The GROUP BY repeats the select expression exactly, because the alias OperateDay is
            // not used for grouping. The two expressions must stay identical.
            sb.Append(" group by cast(date '0001-01-01'+p.OrderTime/864000000000 as varchar(10))");
            List<Printery.Model.ProcessingDaySortedStat> list = new List<Printery.Model.ProcessingDaySortedStat>();
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        Printery.Model.ProcessingDaySortedStat stat = new Printery.Model.ProcessingDaySortedStat();                       
                        // Parses the text key back into a DateTime at midnight of that day.
                        stat.Day = DateTime.Parse( reader.GetString("OperateDay"));
                        stat.Amount = reader.GetInt("Amount");
                        // Fee holds the sum of FinalFee, not of the Fee column, because of the
                        // alias in the SQL.
                        stat.Fee = reader.GetDecimal("Fee");
                        stat.BargainFee = reader.GetDecimal("BargainFee");
                        list.Add(stat);
                    }

                }
                    , FormatSql(sb.ToString()), pms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取根据开单日期统计的报价单数量和金额失败");
            }
            return list;
        }
        /// <summary>
        /// The same per-day grouping, but by FinishTime and only for Processed or Delived orders.
        /// Orders still open or cancelled are excluded by status.
        /// </summary>
        public List<Printery.Model.ProcessingDaySortedStat> GetFinishTimeDayStat(
          DateTime? beginDate, DateTime? endDate)
        {
            StringBuilder sb = new StringBuilder(@"select sum(p.FinalFee) Fee,sum(p.BargainFee) BargainFee,count(*) Amount ,
                                                cast(date '0001-01-01'+p.FinishTime/864000000000 as varchar(10)) OperateDay
                                                from Processing p where p.Type=@ProcessingType and (p.Status=@StatusProcessed or p.Status=@StatusDelived)");
            List<DbParameter> pms = new List<DbParameter>();
            pms.Add(CreateParameter("@ProcessingType", DbType.Int32, Printery.Model.ProcessingType.Processing));
            pms.Add(CreateParameter("@StatusProcessed", DbType.Int32, Printery.Model.ProcessingStatus.Processed));
            // Delived is included because delivered orders passed the processed stage.
            pms.Add(CreateParameter("@StatusDelived", DbType.Int32, Printery.Model.ProcessingStatus.Delived));
            if (beginDate != null)
            {
                // The bounds are compared with FinishTime here, not OrderTime.
                sb.Append(" and p.FinishTime>=@BeinDate");
                pms.Add(CreateParameter("@BeinDate", DbType.DateTime, beginDate.Value.Date.Ticks));
            }
            if (endDate != null)
            {
                sb.Append(" and p.FinishTime<@EndDate");
                pms.Add(CreateParameter("@EndDate", DbType.DateTime, endDate.Value.Date.AddDays(1).Ticks));
            }
            // Grouping repeats the FinishTime day expression from the select.
            sb.Append(" group by cast(date '0001-01-01'+p.FinishTime/864000000000 as varchar(10))");
            List<Printery.Model.ProcessingDaySortedStat> list = new List<Printery.Model.ProcessingDaySortedStat>();
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        Printery.Model.ProcessingDaySortedStat stat = new Printery.Model.ProcessingDaySortedStat();
                        stat.Day = DateTime.Parse(reader.GetString("OperateDay"));
                        stat.Amount = reader.GetInt("Amount");
                        stat.Fee = reader.GetDecimal("Fee");
                        stat.BargainFee = reader.GetDecimal("BargainFee");
                        list.Add(stat);
                    }

                }
                    , FormatSql(sb.ToString()), pms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取根据完工日期统计的报价单数量和金额失败");
            }
            return list;
        }
        /// <summary>
        /// Groups delivered orders by the day of FactConsignTime, which FactConsign sets together
        /// with the Delived status.
        /// </summary>
        public List<Printery.Model.ProcessingDaySortedStat> GetFactConsignTimeDayStat(
         DateTime? beginDate, DateTime? endDate)
        {
            StringBuilder sb = new StringBuilder(@"select sum(p.FinalFee) Fee,sum(p.BargainFee) BargainFee,count(*) Amount ,
                                                cast(date '0001-01-01'+p.FactConsignTime/864000000000 as varchar(10)) OperateDay
                                                from Processing p where p.Type=@ProcessingType and p.Status=@StatusDelived");
            List<DbParameter> pms = new List<DbParameter>();
            pms.Add(CreateParameter("@ProcessingType", DbType.Int32, Printery.Model.ProcessingType.Processing));  
            // Only Delived counts, so only rows that have a FactConsignTime to group by are kept.
            pms.Add(CreateParameter("@StatusDelived", DbType.Int32, Printery.Model.ProcessingStatus.Delived));
            if (beginDate != null)
            {
                sb.Append(" and p.FactConsignTime>=@BeinDate");
                pms.Add(CreateParameter("@BeinDate", DbType.DateTime, beginDate.Value.Date.Ticks));
            }
            if (endDate != null)
            {
                sb.Append(" and p.FactConsignTime<@EndDate");
                pms.Add(CreateParameter("@EndDate", DbType.DateTime, endDate.Value.Date.AddDays(1).Ticks));
            }
            // Grouping repeats the FactConsignTime day expression from the select.
            sb.Append(" group by cast(date '0001-01-01'+p.FactConsignTime/864000000000 as varchar(10))");
            List<Printery.Model.ProcessingDaySortedStat> list = new List<Printery.Model.ProcessingDaySortedStat>();
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        Printery.Model.ProcessingDaySortedStat stat = new Printery.Model.ProcessingDaySortedStat();
                        stat.Day = DateTime.Parse(reader.GetString("OperateDay"));
                        stat.Amount = reader.GetInt("Amount");
                        stat.Fee = reader.GetDecimal("Fee");
                        stat.BargainFee = reader.GetDecimal("BargainFee");
                        list.Add(stat);
                    }

                }
                    , FormatSql(sb.ToString()), pms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取根据交货日期统计的报价单数量和金额失败");
            }
            return list;
        }

        /// <summary>
        /// Like GetOrderTimeDayStat but one row per calendar month. The key joins year, month and
        /// "1" with dashes, so month 3 of year Y gives "Y-3-1", and Day then holds the first day of
        /// that month. Begin and end still cut by whole days, so a range starting on the 15th
        /// counts only part of that month.
        /// </summary>
        public List<Printery.Model.ProcessingDaySortedStat> GetOrderTimeMonthStat(
    DateTime? beginDate, DateTime? endDate)
        {
            StringBuilder sb = new StringBuilder(@"select sum(p.FinalFee) Fee,sum(p.BargainFee) BargainFee,count(*) Amount ,
                                                extract(year from date '0001-01-01'+p.OrderTime/864000000000)||'-'||extract(month from date '0001-01-01'+p.OrderTime/864000000000)||'-1' OperateDay
                                                from Processing p where p.Type=@ProcessingType and p.Status!=@ProcessingStatusCancelled");
            List<DbParameter> pms = new List<DbParameter>();
            pms.Add(CreateParameter("@ProcessingType", DbType.Int32, Printery.Model.ProcessingType.Processing));
            // Cancelled orders are left out, as in the daily OrderTime statistics.
            pms.Add(CreateParameter("@ProcessingStatusCancelled", DbType.Int32, Printery.Model.ProcessingStatus.Cancelled));
            if (beginDate != null)
            {
                sb.Append(" and p.OrderTime>=@BeinDate");
                pms.Add(CreateParameter("@BeinDate", DbType.DateTime, beginDate.Value.Date.Ticks));
            }
            if (endDate != null)
            {
                sb.Append(" and p.OrderTime<@EndDate");
                pms.Add(CreateParameter("@EndDate", DbType.DateTime, endDate.Value.Date.AddDays(1).Ticks));
            }
            // The GROUP BY must repeat the same year-month expression as the select.
            sb.Append(" group by extract(year from date '0001-01-01'+p.OrderTime/864000000000)||'-'||extract(month from date '0001-01-01'+p.OrderTime/864000000000)||'-1'");
            List<Printery.Model.ProcessingDaySortedStat> list = new List<Printery.Model.ProcessingDaySortedStat>();
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        Printery.Model.ProcessingDaySortedStat stat = new Printery.Model.ProcessingDaySortedStat();
                        // The month key has no zero padding, and DateTime.Parse reads it as the
                        // first day of that month.
                        stat.Day = DateTime.Parse(reader.GetString("OperateDay"));
                        stat.Amount = reader.GetInt("Amount");
                        stat.Fee = reader.GetDecimal("Fee");
                        stat.BargainFee = reader.GetDecimal("BargainFee");
                        list.Add(stat);
                    }

                }
                    , FormatSql(sb.ToString()), pms.ToArray());
            }
            catch (Exception ex)
            {
                // The message repeats the daily OrderTime one, so a failure here and a failure
                // there report the same text.
                throw HandleException(ex, "获取根据开单日期统计的报价单数量和金额失败");
            }
            return list;
        }
    }
}
