/*
 * Stores and loads print-quote parts in the Part table and maps each row to and from a
 * Printery.Model.Part, and also sums material amounts per customer and material. Every method
 * builds SQL with named parameters, passes it through FormatSql, runs it on DalTemplate, and
 * rethrows any failure through HandleException with a method-specific message. All reads of whole
 * parts go through ExecuteReader callbacks that call Fill, the single place where columns become
 * properties. The column set must therefore stay in step across AddPart's insert, UpdatePart's SET
 * list and Fill. Flag properties are written as Int16 and read back with GetBoolFromInt, and the
 * manuscript id list is kept in one text column as comma-separated ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using Torravio.Common;
using Torravio.Common.Data;
using Torravio.Common.Data.Transaction;
using Printery.Dal;

namespace Dal
{
    /// <summary>
    /// 部件数据库访问
    /// </summary>
    public class PartDal : BaseDal
    {
        /// <summary>
        /// 添加部件
        /// </summary>
        /// <param name="part"></param>
        public void AddPart(Printery.Model.Part part)
        {
            // The new id comes from GetGenerateID keyed by the table name before the insert runs,
            // so it is known up front and written into @PartID instead of being produced by the
            // database.
            int partID = GetGenerateID("Part");
            // Column list and values list must line up one for one; any column added here also
            // needs a parameter below, a read in Fill, and an entry in UpdatePart if it is
            // editable.
            string sql = @"insert into Part(PartID,""Name"",Processing,Material,P,Width,Height,Amount,JustAmount,WasteAmount,IsBorrow,OpenSize,IsCustomerMaterial,MaterialRemark,MaterialFee, FinalMaterialFee,FinalMaterialFeeRemark,Manuscripts,PrintMode,PrintRemark,PrintFee,FinalPrintFee,FinalPrintFeeRemark,Multiple,IsOverSize,IsOtherColor,ArtFee,FinalArtFee,ArtFeeRemark,
                                BackPrintFee,BackFinalPrintFee,BackIsOtherColor,BackArtFee,BackFinalArtFee, BackArtFeeRemark,IsSameOfBack,Machine,IsNeedSplit,MaterialCalculateLog,MaterialHasError,PrintFeeCalculateLog,PrintFeeHasError,BackPrintFeeCalculateLog,BackPrintFeeHasError,TempletFee,TempletRemark,FinalTempletFee,PrintPapers)
                            values(@PartID,@Name,@Processing,@Material,@P,@Width,@Height,@Amount,@JustAmount,@WasteAmount,@IsBorrow,@OpenSize,@IsCustomerMaterial,@MaterialRemark,@MaterialFee,@FinalMaterialFee,@FinalMaterialFeeRemark,@Manuscripts,@PrintMode,@PrintRemark,@PrintFee,@FinalPrintFee,@FinalPrintFeeRemark,@Multiple,@IsOverSize,@IsOtherColor,@ArtFee,@FinalArtFee,@ArtFeeRemark,
                                @BackPrintFee,@BackFinalPrintFee,@BackIsOtherColor,@BackArtFee,@BackFinalArtFee, @BackArtFeeRemark,@IsSameOfBack,@Machine,@IsNeedSplit,@MaterialCalculateLog,@MaterialHasError,@PrintFeeCalculateLog,@PrintFeeHasError,@BackPrintFeeCalculateLog,@BackPrintFeeHasError,@TempletFee,@TempletRemark,@FinalTempletFee,@PrintPapers);
                            ";
            // Flag properties are passed as Int16 to match the GetBoolFromInt reads in Fill.
            // Manuscripts is read through ToArray, so a null list throws before any SQL runs.
            DbParameter[] param = new DbParameter[]{
                CreateParameter("@PartID",DbType.Int32, partID),
                CreateParameter("@Name",DbType.String, part.Name),
                CreateParameter("@Processing",DbType.Int32, part.Processing),
                CreateParameter("@Material",DbType.Int32, part.Material),
                CreateParameter("@P",DbType.Int32, part.P),
                CreateParameter("@Width",DbType.Int32, part.Width),
                CreateParameter("@Height",DbType.Int32, part.Height),
                CreateParameter("@Amount",DbType.Int32, part.Amount),
                CreateParameter("@JustAmount",DbType.Int32, part.JustAmount),
                CreateParameter("@WasteAmount",DbType.Int32, part.WasteAmount),
                CreateParameter("@IsBorrow",DbType.Int16, part.IsBorrow),
                CreateParameter("@OpenSize",DbType.Int32, part.OpenSize),
                CreateParameter("@IsCustomerMaterial",DbType.Int16, part.IsCustomerMaterial),
                CreateParameter("@MaterialRemark",DbType.String, part.MaterialRemark),
                CreateParameter("@MaterialFee",DbType.Decimal, part.MaterialFee),
                CreateParameter("@FinalMaterialFee",DbType.Decimal, part.FinalMaterialFee),
                CreateParameter("@FinalMaterialFeeRemark",DbType.String, part.FinalMaterialFeeRemark),
                CreateParameter("@Manuscripts",DbType.String, StringUtils.Join(part.Manuscripts.ToArray(),",","")),
                CreateParameter("@PrintMode",DbType.Int32, part.PrintMode),
                CreateParameter("@PrintRemark",DbType.String, part.PrintRemark),
                CreateParameter("@PrintFee",DbType.Decimal, part.PrintFee),
                CreateParameter("@FinalPrintFee",DbType.Decimal, part.FinalPrintFee),
                CreateParameter("@FinalPrintFeeRemark",DbType.String, part.FinalPrintFeeRemark),
                CreateParameter("@Multiple",DbType.Int32, part.Multiple),
                CreateParameter("@IsOverSize",DbType.Int16, part.IsOverSize),
                CreateParameter("@IsOtherColor",DbType.Int16, part.IsOtherColor),
                CreateParameter("@ArtFee",DbType.Decimal, part.ArtFee),
                CreateParameter("@FinalArtFee",DbType.Decimal, part.FinalArtFee),
                CreateParameter("@ArtFeeRemark",DbType.String, part.ArtFeeRemark),
                
                CreateParameter("@BackPrintFee",DbType.Decimal, part.BackPrintFee),
                CreateParameter("@BackFinalPrintFee",DbType.Decimal, part.BackFinalPrintFee),
                CreateParameter("@BackIsOtherColor",DbType.Int16, part.BackIsOtherColor),
                CreateParameter("@BackArtFee",DbType.Decimal, part.BackArtFee),
                CreateParameter("@BackFinalArtFee",DbType.Decimal, part.BackFinalArtFee),
                CreateParameter("@BackArtFeeRemark",DbType.String, part.BackArtFeeRemark),
                CreateParameter("@IsSameOfBack",DbType.Int16, part.IsSameOfBack),
                
                CreateParameter("@Machine",DbType.Int32, part.Machine),
                CreateParameter("@IsNeedSplit",DbType.Int16, part.IsNeedSplit),

                CreateParameter("@MaterialCalculateLog",DbType.String, part.MaterialCalculateLog),
                CreateParameter("@MaterialHasError",DbType.Int16, part.MaterialHasError),
                CreateParameter("@PrintFeeCalculateLog",DbType.String, part.PrintFeeCalculateLog),
                CreateParameter("@PrintFeeHasError",DbType.Int16, part.PrintFeeHasError),
                CreateParameter("@BackPrintFeeCalculateLog",DbType.String, part.BackPrintFeeCalculateLog),
                CreateParameter("@BackPrintFeeHasError",DbType.Int16, part.BackPrintFeeHasError),
                CreateParameter("@TempletFee",DbType.Decimal, part.TempletFee),
                CreateParameter("@FinalTempletFee",DbType.Decimal, part.FinalTempletFee),
                CreateParameter("@TempletRemark",DbType.String, part.TempletRemark),
                CreateParameter("@PrintPapers",DbType.Int32, part.PrintPapers)
            };

            // The statement and the id assignment sit inside the scope, and Complete is only
            // reached after both finish without an exception.
            using (TransactionScope ts = new TransactionScope())
            {
                try
                {
                    // The scalar result is not used; the row's id is the one already generated
                    // above.
                    DalTemplate.ExecuteScalar(FormatSql(sql), param);
                    // The caller's object gets its id only after the insert returns, so on failure
                    // it keeps whatever PartID it had.
                    part.PartID = partID;
                }
                catch (Exception ex)
                {
                    // Throwing here skips ts.Complete, so a failed insert never reaches the
                    // completion call.
                    throw HandleException(ex, "添加部件失败");
                }

                ts.Complete();
            }
        }

        /// <summary>
        /// 删除部件
        /// </summary>
        /// <param name="partID"></param>
        public int DeletePart(int partID)
        {
            // Only the Part row is deleted; this method touches no other table.
            string sql = @"delete from Part where PartID=@PartID";
            DbParameter[] param = new DbParameter[]{
                CreateParameter("@PartID",DbType.Int32, partID)
            };
            int rowCount = 0;
            try
            {
                // The affected row count is returned: 1 when the id existed, 0 when it did not,
                // with no exception for a missing id.
                rowCount = DalTemplate.ExecuteNonQuery(FormatSql(sql), param);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除部件失败");
            }

            return rowCount;
        }

        /// <summary>
        /// 修改部件
        /// </summary>
        /// <param name="part"></param>
        public int UpdatePart(Printery.Model.Part part)
        {
            // Every column except PartID and Processing is set, so a part's owning quote cannot be
            // changed through this method and part.Processing is ignored. The WHERE clause uses
            // part.PartID, so the object must carry a stored id such as one set by AddPart or
            // Fill.
            string sql = @"update Part set ""Name""=@Name,Material=@Material,P=@P,Width=@Width,Height=@Height,Amount=@Amount,JustAmount=@JustAmount,WasteAmount=@WasteAmount,IsBorrow=@IsBorrow,OpenSize=@OpenSize,IsCustomerMaterial=@IsCustomerMaterial,MaterialRemark=@MaterialRemark,MaterialFee=@MaterialFee,FinalMaterialFee=@FinalMaterialFee,FinalMaterialFeeRemark=@FinalMaterialFeeRemark,
                                Manuscripts=@Manuscripts,PrintMode=@PrintMode,PrintRemark=@PrintRemark,PrintFee=@PrintFee,FinalPrintFee=@FinalPrintFee,FinalPrintFeeRemark=@FinalPrintFeeRemark,Multiple=@Multiple,IsOverSize=@IsOverSize,IsOtherColor=@IsOtherColor,ArtFee=@ArtFee,FinalArtFee=@FinalArtFee,ArtFeeRemark=@ArtFeeRemark,
                                BackPrintFee=@BackPrintFee,BackFinalPrintFee=@BackFinalPrintFee,BackIsOtherColor=@BackIsOtherColor,BackArtFee=@BackArtFee,BackFinalArtFee=@BackFinalArtFee,BackArtFeeRemark=@BackArtFeeRemark,IsSameOfBack=@IsSameOfBack,Machine=@Machine,IsNeedSplit=@IsNeedSplit,
                                MaterialCalculateLog=@MaterialCalculateLog,MaterialHasError=@MaterialHasError,PrintFeeCalculateLog=@PrintFeeCalculateLog,PrintFeeHasError=@PrintFeeHasError,BackPrintFeeCalculateLog=@BackPrintFeeCalculateLog,BackPrintFeeHasError=@BackPrintFeeHasError,TempletFee=@TempletFee,TempletRemark=@TempletRemark,FinalTempletFee=@FinalTempletFee,PrintPapers=@PrintPapers where PartID=@PartID";
            // The same parameter set as AddPart minus @Processing; flags go in as Int16 and a null
            // Manuscripts list throws before the update runs.
            DbParameter[] param = new DbParameter[]{
                CreateParameter("@Name",DbType.String, part.Name),
                CreateParameter("@PartID",DbType.Int32, part.PartID),
                CreateParameter("@Material",DbType.Int32, part.Material),
                CreateParameter("@P",DbType.Int32, part.P),
                CreateParameter("@Width",DbType.Int32, part.Width),
                CreateParameter("@Height",DbType.Int32, part.Height),
                CreateParameter("@Amount",DbType.Int32, part.Amount),
                CreateParameter("@JustAmount",DbType.Int32, part.JustAmount),
                CreateParameter("@WasteAmount",DbType.Int32, part.WasteAmount),
                CreateParameter("@IsBorrow",DbType.Int16, part.IsBorrow),
                CreateParameter("@OpenSize",DbType.Int32, part.OpenSize),
                CreateParameter("@IsCustomerMaterial",DbType.Int16, part.IsCustomerMaterial),
                CreateParameter("@MaterialRemark",DbType.String, part.MaterialRemark),
                CreateParameter("@MaterialFee",DbType.Decimal, part.MaterialFee),
                CreateParameter("@FinalMaterialFee",DbType.Decimal, part.FinalMaterialFee),
                CreateParameter("@FinalMaterialFeeRemark",DbType.String, part.FinalMaterialFeeRemark),
                CreateParameter("@Manuscripts",DbType.String, StringUtils.Join(part.Manuscripts.ToArray(),",","")),
                CreateParameter("@PrintMode",DbType.Int32, part.PrintMode),
                CreateParameter("@PrintRemark",DbType.String, part.PrintRemark),
                CreateParameter("@PrintFee",DbType.Decimal, part.PrintFee),
                CreateParameter("@FinalPrintFee",DbType.Decimal, part.FinalPrintFee),
                CreateParameter("@FinalPrintFeeRemark",DbType.String, part.FinalPrintFeeRemark),
                CreateParameter("@Multiple",DbType.Int32, part.Multiple),
                CreateParameter("@IsOverSize",DbType.Int16, part.IsOverSize),
                CreateParameter("@IsOtherColor",DbType.Int16, part.IsOtherColor),
                CreateParameter("@ArtFee",DbType.Decimal, part.ArtFee),
                CreateParameter("@FinalArtFee",DbType.Decimal, part.FinalArtFee),
                CreateParameter("@ArtFeeRemark",DbType.String, part.ArtFeeRemark),
                
                CreateParameter("@BackPrintFee",DbType.Decimal, part.BackPrintFee),
                CreateParameter("@BackFinalPrintFee",DbType.Decimal, part.BackFinalPrintFee),
                CreateParameter("@BackIsOtherColor",DbType.Int16, part.BackIsOtherColor),
                CreateParameter("@BackArtFee",DbType.Decimal, part.BackArtFee),
                CreateParameter("@BackFinalArtFee",DbType.Decimal, part.BackFinalArtFee),
                CreateParameter("@BackArtFeeRemark",DbType.String, part.BackArtFeeRemark),
                CreateParameter("@IsSameOfBack",DbType.Int16, part.IsSameOfBack),
                
                CreateParameter("@Machine",DbType.Int32, part.Machine),
                CreateParameter("@IsNeedSplit",DbType.Int16, part.IsNeedSplit),

                CreateParameter("@MaterialCalculateLog",DbType.String, part.MaterialCalculateLog),
                CreateParameter("@MaterialHasError",DbType.Int16, part.MaterialHasError),
                CreateParameter("@PrintFeeCalculateLog",DbType.String, part.PrintFeeCalculateLog),
                CreateParameter("@PrintFeeHasError",DbType.Int16, part.PrintFeeHasError),
                CreateParameter("@BackPrintFeeCalculateLog",DbType.String, part.BackPrintFeeCalculateLog),
                CreateParameter("@BackPrintFeeHasError",DbType.Int16, part.BackPrintFeeHasError),
                CreateParameter("@TempletFee",DbType.Decimal, part.TempletFee),
                CreateParameter("@FinalTempletFee",DbType.Decimal, part.FinalTempletFee),
                CreateParameter("@TempletRemark",DbType.String, part.TempletRemark),
                CreateParameter("@PrintPapers",DbType.Int32, part.PrintPapers)
            };

            int rowCount = 0;
            try
            {
                // Returns the affected row count, so 0 means no row had this PartID and nothing
                // was changed.
                rowCount = DalTemplate.ExecuteNonQuery(FormatSql(sql), param);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改部件失败");
            }

            return rowCount;
        }

        /// <summary>
        /// 根据ID获取部件
        /// </summary>
        /// <param name="partID"></param>
        public Printery.Model.Part GetPart(int partID)
        {
            string sql = @"select * from Part where PartID=@PartID";
            DbParameter[] param = new DbParameter[]{
                CreateParameter("@PartID",DbType.Int32, partID)
            };

            // Stays null when no row matches, so callers must check for null before use.
            Printery.Model.Part part = null;
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // Only the first row the reader returns is mapped; any further rows are not
                    // read.
                    if (reader.Read())
                    {
                        // A fresh object is created per call, so the result shares no state with
                        // earlier calls.
                        part = new Printery.Model.Part();
                        Fill(reader, part);
                    }
                }, FormatSql(sql), param);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取部件失败");
            }

            return part;
        }

        /// <summary>
        /// 根据报价单ID获取部件
        /// </summary>
        /// <param name="processingID"></param>
        /// <returns></returns>
        public List<Printery.Model.Part> GetPartByProcessing(int processingID)
        {
            string sql = @"select * from Part where Processing=@Processing";
            DbParameter[] param = new DbParameter[]{
                CreateParameter("@Processing",DbType.Int32, processingID)
            };

            // Starts empty and is returned as is when the quote has no parts, so the result is
            // never null.
            List<Printery.Model.Part> list = new List<Printery.Model.Part>();
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // Each row becomes its own new Part, so the returned objects are independent
                    // of one another.
                    while (reader.Read())
                    {
                        Printery.Model.Part part = new Printery.Model.Part();
                        Fill(reader, part);
                        list.Add(part);
                    }
                }, FormatSql(sql), param);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据报价单获取部件失败");
            }

            return list;
        }

        /// <summary>
        /// 根据材料获取使用此材料的部件数量
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        public int GetPartCountByMaterial(int material)
        {
            // count(*) always yields exactly one row, so an unused material gives 0; the count
            // covers parts of every quote whatever its type or status.
            string sql = @"select count(*) c from Part p where p.Material=@Material";
            int count = 0;
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    if (reader.Read())
                    {
                        // The value is read by the alias c given in the SQL, so the alias and this
                        // name must match.
                        count = reader.GetInt("c");
                    }
                }, FormatSql(sql), new DbParameter[] { CreateParameter("@Material", DbType.Int32, material) });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取部件数量失败");
            }

            return count;
        }

        /// <summary>
        /// 获取客户材料统计数据
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="beginOrderDate"></param>
        /// <param name="endOrderDate"></param>
        /// <returns></returns>
        public List<Printery.Model.CustomerMaterialStat> GetCustomerMaterialStat(int? customer, DateTime? beginOrderDate, DateTime? endOrderDate)
        {
            // Per customer and material it sums three things: all Amount, Amount where the part
            // uses customer material, and Amount where it is both customer material and borrowed.
            // Example: two parts of the same customer and material, 100 with IsCustomerMaterial=1
            // and IsBorrow=1 and 50 with IsCustomerMaterial=0, give Amount 150, CustomerAmount
            // 100, BorrowAmount 100. A borrowed part without the customer-material flag adds
            // nothing to BorrowAmount.
            StringBuilder sb = new StringBuilder(@"select p.Material,p2.Customer,sum(p.Amount) Amount,
                                                    sum(case when p.IsCustomerMaterial=1 then p.Amount else 0 end) CustomerAmount,
                                                    sum(case when p.IsCustomerMaterial=1 and p.IsBorrow=1 then p.Amount else 0 end) BorrowAmount
                                                    from Part p join Processing p2 on p.Processing=p2.ProcessingID 
                                                    where p2.Type=@Type and p2.Status!=@StatusCancell");
            // Only quotes of type Processing count, and cancelled quotes are left out whatever the
            // other filters say.
            List<DbParameter> paramList = new List<DbParameter>();
            paramList.Add(CreateParameter("@Type", DbType.Int32, Printery.Model.ProcessingType.Processing));
            paramList.Add(CreateParameter("@StatusCancell", DbType.Int32, Printery.Model.ProcessingStatus.Cancelled));
            // Each optional filter adds its clause and parameter only when given, so passing all
            // three as null returns stats across all customers and all order times.
            if (customer != null)
            {
                sb.Append(" and p2.Customer=@Customer");
                paramList.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }

            // The begin bound uses the date part only, so any time of day on beginOrderDate is
            // dropped and that whole day is included through >=.
            if (beginOrderDate != null)
            {
                sb.Append(" and p2.OrderTime>=@BeginOrderDate");
                paramList.Add(CreateParameter("@BeginOrderDate", DbType.DateTime, beginOrderDate.Value.Date.Ticks));
            }

            if (endOrderDate != null)
            {
                // The end bound is midnight after endOrderDate with a strict <, so orders at any
                // time on the end day still count. Example: begin day D and end day E select
                // OrderTime from D 00:00 up to but not including (E+1) 00:00.
                sb.Append(" and p2.OrderTime<@EndOrderDate");
                paramList.Add(CreateParameter("@EndOrderDate", DbType.DateTime, endOrderDate.Value.Date.AddDays(1).Ticks));
            }
            // Appended after all filters because GROUP BY must follow the WHERE clause; there is
            // no ORDER BY, so row order is whatever the database returns.
            sb.Append(" group by p2.Customer,p.Material");
            List<Printery.Model.CustomerMaterialStat> list = new List<Printery.Model.CustomerMaterialStat>();
            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        // One stat object per customer and material pair produced by the grouping.
                        Printery.Model.CustomerMaterialStat stat = new Printery.Model.CustomerMaterialStat();
                        stat.Material = reader.GetInt("Material");
                        stat.Customer = reader.GetInt("Customer");
                        // The three sums are read through GetInt like plain integer columns.
                        stat.Amount = reader.GetInt("Amount");
                        stat.CustomerAmount = reader.GetInt("CustomerAmount");
                        stat.BorrowAmount = reader.GetInt("BorrowAmount");
                        list.Add(stat);
                    }
                }, FormatSql(sb.ToString()), paramList.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询客户材料统计失败");
            }

            return list;
        }

        /// <summary>
        /// 数据赋值
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="part"></param>
        protected void Fill(DataReaderWrapper reader, Printery.Model.Part part)
        {
            // Columns are read by name, so the column order of select * does not matter, but every
            // name read here must exist in the Part table or the read fails.
            part.PartID = reader.GetInt("PartID");
            part.Name = reader.GetString("Name");
            part.Processing = reader.GetInt("Processing");
            part.Material = reader.GetInt("Material");
            part.P = reader.GetInt("P");
            part.Width = reader.GetInt("Width");
            part.Height = reader.GetInt("Height");
            part.Amount = reader.GetInt("Amount");
            part.JustAmount = reader.GetInt("JustAmount");
            part.WasteAmount = reader.GetInt("WasteAmount");
            // Int16 flags written by AddPart and UpdatePart come back as bools through
            // GetBoolFromInt.
            part.IsBorrow = reader.GetBoolFromInt("IsBorrow");
            part.OpenSize = reader.GetInt("OpenSize");
            part.IsCustomerMaterial = reader.GetBoolFromInt("IsCustomerMaterial");
            part.MaterialRemark = reader.GetString("MaterialRemark");
            part.MaterialFee = reader.GetDecimal("MaterialFee");
            part.FinalMaterialFee = reader.GetDecimal("FinalMaterialFee");
            part.FinalMaterialFeeRemark = reader.GetString("FinalMaterialFeeRemark");
            // The manuscript ids come back as one comma-separated text column.
            string manuscripts = reader.GetString("Manuscripts");
            // A null or empty value leaves part.Manuscripts as it is.
            if (!string.IsNullOrEmpty(manuscripts))
            {
                // Each comma-separated piece is parsed as an int. For example "3,7" appends 3 and
                // 7. A non-numeric piece, including an empty one from a stray comma, makes
                // int.Parse throw a FormatException.
                string[] ids = manuscripts.Split(new char[] { ',' });
                foreach (string msid in ids)
                {
                    // Ids are appended to the list the Part already holds, so the list is not
                    // cleared first.
                    part.Manuscripts.Add(int.Parse(msid));
                }
            }
            
            // PrintMode is read through the generic Get into the enum type, while AddPart and
            // UpdatePart write it as Int32.
            part.PrintMode = reader.Get<Printery.Model.PrintMode>("PrintMode");
            part.PrintRemark = reader.GetString("PrintRemark");
            part.PrintFee = reader.GetDecimal("PrintFee");
            part.FinalPrintFee = reader.GetDecimal("FinalPrintFee");
            part.FinalPrintFeeRemark = reader.GetString("FinalPrintFeeRemark");
            part.Multiple = reader.GetInt("Multiple");
            part.IsOverSize = reader.GetBoolFromInt("IsOverSize");
            part.IsOtherColor = reader.GetBoolFromInt("IsOtherColor");
            part.ArtFee = reader.GetDecimal("ArtFee");
            part.FinalArtFee = reader.GetDecimal("FinalArtFee");
            part.ArtFeeRemark = reader.GetString("ArtFeeRemark");

            // The back-side fee and colour fields mirror the front-side ones read above, alongside
            // IsSameOfBack.
            part.BackPrintFee = reader.GetDecimal("BackPrintFee");
            part.BackFinalPrintFee = reader.GetDecimal("BackFinalPrintFee");
            part.BackIsOtherColor = reader.GetBoolFromInt("BackIsOtherColor");
            part.BackArtFee = reader.GetDecimal("BackArtFee");
            part.BackFinalArtFee = reader.GetDecimal("BackFinalArtFee");
            part.BackArtFeeRemark = reader.GetString("BackArtFeeRemark");
            part.IsSameOfBack = reader.GetBoolFromInt("IsSameOfBack");

            part.Machine = reader.GetInt("Machine");
            part.IsNeedSplit = reader.GetBoolFromInt("IsNeedSplit");
            
            // Each calculation log text is paired with its own error flag: material, print fee,
            // and back print fee.
            part.MaterialCalculateLog = reader.GetString("MaterialCalculateLog");
            part.MaterialHasError = reader.GetBoolFromInt("MaterialHasError");
            part.PrintFeeCalculateLog = reader.GetString("PrintFeeCalculateLog");
            part.PrintFeeHasError = reader.GetBoolFromInt("PrintFeeHasError");
            part.BackPrintFeeCalculateLog = reader.GetString("BackPrintFeeCalculateLog");
            part.BackPrintFeeHasError = reader.GetBoolFromInt("BackPrintFeeHasError");
            part.TempletFee = reader.GetDecimal("TempletFee");
            part.FinalTempletFee = reader.GetDecimal("FinalTempletFee");
            part.TempletRemark = reader.GetString("TempletRemark");
            // PrintPapers is read as an int like the other counts; it is the last column mapped.
            part.PrintPapers = reader.GetInt("PrintPapers");
        }
    }
}
