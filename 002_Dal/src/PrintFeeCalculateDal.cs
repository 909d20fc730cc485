/*
 * Stores rows in the PrintFeeCalculate table, each holding a customer, a print machine and a
 * Config string. Adding takes a key from GetGenerateID and writes it back to the object only after
 * the insert succeeds. Updating rewrites Customer, PrintMachine and Config by key. Lookups work by
 * key, as a full list, or as the highest-keyed row matching an optional machine and customer, and
 * all of them map rows through the shared Fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using Printery.Dal;
using System.Data;
using Torravio.Common.Data;
using Printery.Model;

namespace Dal
{
    public class PrintFeeCalculateDal : BaseDal
    { 
        public void AddPrintFeeCalculate(PrintFeeCalculate pCalculate)
        {
            // The key comes from GetGenerateID for this table and is bound as
            // @PrintFeeCalculateID, instead of being produced by the insert itself.
            int generateID = GetGenerateID("PrintFeeCalculate");

            string sql = @"insert into PrintFeeCalculate(PrintFeeCalculateID,Customer,PrintMachine,Config)
                            values(@PrintFeeCalculateID,@Customer,@PrintMachine,@Config);
                            ";

            DbParameter[] parameters = new[] 
                                        {
                                            CreateParameter("@PrintFeeCalculateID",DbType.Int32,generateID),
                                            CreateParameter("@Customer",DbType.Int32,pCalculate.Customer),
                                            CreateParameter("@PrintMachine",DbType.Int32,pCalculate.PrintMachine),
                                            CreateParameter("@Config",DbType.String,pCalculate.Config),
                                        };

            // PrintFeeCalculateID is copied into the object only after ExecuteScalar returns; the
            // scalar result itself is not used.
            try
            {
                //执行新增
                DalTemplate.ExecuteScalar(FormatSql(sql), parameters);

                //设置新增后的ID
                pCalculate.PrintFeeCalculateID = generateID;
            }
            catch (Exception ex) { throw HandleException(ex, "添加印工费用计算设置失败"); }
        }

        /// <summary>
        /// Returns ExecuteNonQuery's result unchanged; the method itself does not report a missing
        /// key.
        /// </summary>
        public int DeletePrintFeeCalculate(int pCalculateID)
        {
            string sql = @"delete from PrintFeeCalculate where PrintFeeCalculateID=@PrintFeeCalculateID";

            DbParameter[] parameters = new[] { CreateParameter("@PrintFeeCalculateID", DbType.Int32, pCalculateID) };
            try
            {
                //执行删除，并返回结果
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "删除印工费用计算设置失败"); }
        }

        /// <summary>
        /// Every non-key column is rewritten, so a caller must pass a fully populated object.
        /// Fields left unset would overwrite the stored Customer, PrintMachine or Config.
        /// </summary>
        public int UpdatePrintFeeCalculate(PrintFeeCalculate pCalculate)
        {
            string sql = @"update PrintFeeCalculate set Customer=@Customer,PrintMachine=@PrintMachine,Config=@Config where PrintFeeCalculateID=@PrintFeeCalculateID";

            DbParameter[] parameters = new[] 
                                        {
                                            CreateParameter("@PrintFeeCalculateID",DbType.Int32,pCalculate.PrintFeeCalculateID),
                                            CreateParameter("@Customer",DbType.Int32,pCalculate.Customer),
                                            CreateParameter("@PrintMachine",DbType.Int32,pCalculate.PrintMachine),
                                            CreateParameter("@Config",DbType.String,pCalculate.Config),
                                        };

            try
            {
                //执行修改并返回结果
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);

            }
            catch (Exception ex) { throw HandleException(ex, "修改印工费用计算设置失败"); }
        }

        /// <summary>
        /// Returns null when no row has this key, since pCalculate is only created after Read
        /// succeeds.
        /// </summary>
        public PrintFeeCalculate GetPrintFeeCalculate(int pCalculateID)
        {
            string sql = @"select * from PrintFeeCalculate where PrintFeeCalculateID=@PrintFeeCalculateID";
            DbParameter[] parameters = new[] { CreateParameter("@PrintFeeCalculateID", DbType.Int32, pCalculateID) };

            PrintFeeCalculate pCalculate = null;

            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    if (reader.Read())
                    {
                        pCalculate = new PrintFeeCalculate();
                        Fill(reader, pCalculate);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "获取印工费用计算设置失败"); }
            return pCalculate;
        }

        public List<PrintFeeCalculate> GetAllPrintFeeCalculate()
        {
            string sql = @"select * from PrintFeeCalculate";

            // An empty parameter array is passed because the query has no placeholders.
            DbParameter[] parameters = new DbParameter[] { };

            List<PrintFeeCalculate> list = new List<PrintFeeCalculate>();
            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    while (reader.Read())
                    {
                        var pCalculate = new PrintFeeCalculate();
                        Fill(reader, pCalculate);
                        list.Add(pCalculate);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "获取印工费用计算设置失败"); }

            // An empty list, not null, comes back when the table has no rows.
            return list;
        }

        public PrintFeeCalculate GetPrintFeeCalculateByMachine(int? machineID,int? customer)
        {
            StringBuilder sb = new StringBuilder(@"select * from PrintFeeCalculate where 1=1");

            List<DbParameter> list = new List<DbParameter>();

            if (machineID.HasValue)
            {
                sb.Append(" and PrintMachine=@PrintMachine");
                list.Add(CreateParameter("@PrintMachine", DbType.Int32, machineID));
            }
            if (customer.HasValue)
            {
                sb.Append(" and Customer=@Customer");
                list.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }

            // Ordering by key descending and keeping rows 1 to 1 means that when several rows
            // match, the one with the largest PrintFeeCalculateID wins. For example, IDs 2 and 7
            // for the same machine yield 7.
            sb.Append(" order by PrintFeeCalculateID desc rows 1 to 1");

            PrintFeeCalculate calculate = null;

            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    if (reader.Read())
                    {
                        calculate = new PrintFeeCalculate();
                        Fill(reader, calculate);
                    }
                }, FormatSql(sb.ToString()), list.ToArray());
            }
            catch (Exception ex) { throw HandleException(ex, "根据机台获取印工费用计算设置失败"); }

            // Null means no row matched the given filters.
            return calculate;
        }
        /// <summary>
        /// Maps the four columns of the current row, and is shared by all three read methods.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PrintFeeCalculate pCalculate)
        {
            pCalculate.PrintFeeCalculateID = reader.GetInt("PrintFeeCalculateID");
            pCalculate.Customer = reader.GetInt("Customer");
            pCalculate.PrintMachine = reader.GetInt("PrintMachine");
            pCalculate.Config = reader.GetString("Config");
        }
    }
}
