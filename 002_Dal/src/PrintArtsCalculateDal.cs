/*
 * Stores and reads fee-formula rows in the PrintArtsCalculate table, each linking a print art, a
 * machine and a customer to a Config text. Every method builds parameterized SQL, passes it
 * through FormatSql to DalTemplate, and turns any failure into the exception returned by
 * HandleException with a message naming the operation. Reads run inside a reader callback that
 * hands each row to Fill, the single place where column names are mapped to properties. Inserts
 * take a new key from GetGenerateID before writing. The lookup by print art can also narrow by
 * machine and customer, and returns only the match with the highest ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using Torravio.Common.Data;
using Printery.Model;
using Printery.Dal;

namespace Dal
{
    /// <summary>
    /// Uses BaseDal for ID generation, parameter creation, SQL formatting and exception wrapping,
    /// and declares no fields of its own, so each call stands alone.
    /// </summary>
    public class PrintArtsCalculateDal : BaseDal
    {
        /// <summary>
        /// 添加印刷工艺费用计算公式信息
        /// </summary>
        /// <param name="aCalculate">印刷工艺费用计算公式</param>
        public void AddPrintArtsCalculate(PrintArtsCalculate aCalculate)
        {
            // The key is drawn before the insert so it can be written explicitly into
            // PrintArtsCalculateID; if the insert throws, the entity's PrintArtsCalculateID is
            // left as it was.
            int id = GetGenerateID("PrintArtsCalculate");
            // All five columns are written from the entity as they are, with PrintMachine,
            // Customer and PrintArts sent as Int32 values.
            string sql = @"insert into PrintArtsCalculate(PrintArtsCalculateID,PrintMachine,Customer,PrintArts,Config)
                            values(@PrintArtsCalculateID,@PrintMachine,@Customer,@PrintArts,@Config);
                            ";
            DbParameter[] ps =
               { 
                   CreateParameter("@PrintArtsCalculateID",DbType.Int32,id),
                   CreateParameter("@PrintMachine",DbType.Int32,aCalculate.PrintMachine),    
                   CreateParameter("@Customer",DbType.Int32,aCalculate.Customer),  
                   CreateParameter("@PrintArts",DbType.Int32,aCalculate.PrintArts),
                   CreateParameter("@Config",DbType.String,aCalculate.Config), 
               };
            try
            {
                // The scalar result is discarded; the new key reaches the entity only through the
                // assignment below, which runs only when the insert did not throw.
                DalTemplate.ExecuteScalar(FormatSql(sql), ps);
                aCalculate.PrintArtsCalculateID = id;
            }
            catch (Exception e)
            {
                // throw rethrows whatever HandleException returns, so callers receive that
                // exception rather than e itself.
                throw HandleException(e, "添加印刷工艺费用计算公式失败");
            }
        }

        /// <summary>
        /// 删除印刷工艺费用计算公式
        /// </summary>
        /// <param name="aCalculateID">印刷工艺费用计算公式ID</param>
        /// <returns></returns>
        public int DeletePrintArtsCalculate(int aCalculateID)
        {
            string sql = "delete from PrintArtsCalculate where PrintArtsCalculateID=@PrintArtsCalculateID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintArtsCalculateID",DbType.Int32,aCalculateID),

            };
            try
            {
                // The result of ExecuteNonQuery is passed straight back; deleting an ID that
                // matches no row is not treated as an error here.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception e)
            {
                throw HandleException(e, "删除印刷工艺费用计算公式失败");
            }
        }

        /// <summary>
        /// 修改印刷工艺费用计算公式
        /// </summary>
        /// <param name="aCalculate">印刷工艺费用计算公式</param>
        /// <returns></returns>
        public int UpdatePrintArtsCalculate(PrintArtsCalculate aCalculate)
        {
            // Only Config is rewritten. Changes to PrintMachine, Customer or PrintArts on the
            // entity are not saved, so moving a formula to another combination needs a delete and
            // an add.
            string sql = @"update PrintArtsCalculate set Config=@Config where PrintArtsCalculateID=@PrintArtsCalculateID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintArtsCalculateID",DbType.Int32,aCalculate.PrintArtsCalculateID),
                CreateParameter("@Config",DbType.String,aCalculate.Config),
            };
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception e)
            {
                throw HandleException(e, "修改印刷工艺费用计算公式失败");
            }
        }

        /// <summary>
        /// 获取印刷工艺费用计算公式
        /// </summary>
        /// <param name="aCalculateID">印刷工艺费用计算公式ID</param>
        /// <returns></returns>
        public PrintArtsCalculate GetPrintArtsCalculate(int aCalculateID)
        {
            string sql = "select * from PrintArtsCalculate where PrintArtsCalculateID=@PrintArtsCalculateID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintArtsCalculateID",DbType.Int32,aCalculateID),
            };
            // Stays null when no row matches, which is how callers learn that the ID is unknown.
            PrintArtsCalculate aCalculate = null;

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // if, not while: at most one row is read, which fits a lookup by key.
                    if (reader.Read())
                    {
                        aCalculate = new PrintArtsCalculate();
                        Fill(reader, aCalculate);
                    }
                }, FormatSql(sql), parameters);

            }
            catch (Exception e)
            {
                throw HandleException(e, "获取印刷工艺费用计算公式失败");
            }
            return aCalculate;
        }

        /// <summary>
        /// 获取所有印刷工艺费用计算公式
        /// </summary>
        /// <returns></returns>
        public List<PrintArtsCalculate> GetAllPrintArtsCalculate()
        {
            string sql = "select * from PrintArtsCalculate";
            // Created before the query so an empty table yields an empty list, not null.
            List<PrintArtsCalculate> list = new List<PrintArtsCalculate>();

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        PrintArtsCalculate entity = new PrintArtsCalculate();
                        Fill(reader, entity);
                        list.Add(entity);
                    }
                }, FormatSql(sql));
            }
            catch (Exception e)
            {
                throw HandleException(e, "获取印刷工艺费用计算公式失败");
            }
            return list;
        }


        /// <summary>
        /// 根据印刷工艺和机台获取费用计算公式
        /// </summary>
        /// <param name="printArts">印刷工艺</param>
        /// <param name="machineID">机台</param>
        /// <param name="customer">客户</param>
        /// <returns></returns>
        public PrintArtsCalculate GetPrintArtsCalculateByPrintArtsMachine(int printArts ,int? machineID, int? customer)
        {
            // The PrintArts condition is always applied; the machine and customer conditions are
            // appended only when a value is given, and each appended clause gets its own
            // parameter.
            StringBuilder sql = new StringBuilder("select * from PrintArtsCalculate where PrintArts=@PrintArts");
            List<DbParameter> parameters = new List<DbParameter>();
            parameters.Add(CreateParameter("@PrintArts", DbType.Int32, printArts));
            // A null machineID drops the machine condition entirely, so rows for any machine
            // qualify; it does not search for rows whose PrintMachine is null.
            if (machineID.HasValue)
            {
                sql.Append(" and PrintMachine=@PrintMachine");
                parameters.Add(CreateParameter("@PrintMachine", DbType.Int32, machineID));
            }
            // Example: printArts=5, machineID=null, customer=3 produces "where
            // PrintArts=@PrintArts and Customer=@Customer order by PrintArtsCalculateID desc rows
            // 1 to 1" with two parameters.
            if (customer.HasValue)
            {
                sql.Append(" and Customer=@Customer");
                parameters.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }
            // Sorting by descending ID and taking rows 1 to 1 returns only one row, so when
            // several formulas fit the filters, the one with the highest PrintArtsCalculateID
            // wins.
            sql.Append(" order by PrintArtsCalculateID desc  rows 1 to 1");
            PrintArtsCalculate aCalculate = null;

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    if (reader.Read())
                    {
                        aCalculate = new PrintArtsCalculate();
                        Fill(reader, aCalculate);
                    }
                }, FormatSql(sql.ToString()), parameters.ToArray());

            }
            catch (Exception e)
            {
                throw HandleException(e, "根据印刷工艺和机台获取费用计算公式失败");
            }
            return aCalculate;
        }

        /// <summary>
        /// 根据机台获取印刷工艺费用计算公式
        /// </summary>
        /// <param name="machineID"></param>
        /// <returns></returns>
        public List<PrintArtsCalculate> GetPrintArtsCalculateByMachine(int machineID)
        {
            // Returns every formula for the machine, whatever its print art or customer; an
            // unknown machine gives an empty list.
            string sql = "select * from PrintArtsCalculate where PrintMachine=@PrintMachine";
            DbParameter[] parameters =
            {
               CreateParameter("@PrintMachine",DbType.Int32,machineID),
            };
           List<PrintArtsCalculate> list = new List<PrintArtsCalculate>();

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        PrintArtsCalculate entity = new PrintArtsCalculate();
                        Fill(reader, entity);
                        list.Add(entity);
                    }
                }, FormatSql(sql),parameters);
            }
            catch (Exception e)
            {
                throw HandleException(e, "根据机台获取印刷工艺费用计算公式失败");
            }
            return list;
        }


        /// <summary>
        /// These column names must match the table exactly, and all five properties are
        /// overwritten, including the ID.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PrintArtsCalculate aCalculate)
        {
            aCalculate.PrintArtsCalculateID = reader.GetInt("PrintArtsCalculateID");
            aCalculate.PrintMachine = reader.GetInt("PrintMachine");
            aCalculate.PrintArts = reader.GetInt("PrintArts");
            aCalculate.Customer = reader.GetInt("Customer");
            aCalculate.Config = reader.GetString("Config");    
        }
    }
}
