/*
 * Stores and reads fee formulas for print modes in the PrintModeCalculate table, each linking a
 * machine and a print mode to an Expression text. Every method builds parameterized SQL, hands it
 * through FormatSql to DalTemplate, and rethrows failures through HandleException with a message
 * naming the operation. Rows are turned into entities only by Fill inside reader callbacks. New
 * rows take their key from GetGenerateID. A formula can be looked up by its ID, by machine alone,
 * or by machine and print mode together.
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
    public class PrintModeCalculateDal : BaseDal
    {
        /// <summary>
        /// 添加印刷方式费用计算公式信息
        /// </summary>
        /// <param name="mCalculate">印刷方式费用计算公式</param>
        public void AddPrintModeCalculate(PrintModeCalculate mCalculate)
        {
            // The key is generated before the insert and written explicitly; it reaches the entity
            // only after the insert succeeds.
            int id = GetGenerateID("PrintModeCalculate");
            // All four columns are written from the entity as they are.
            string sql = @"insert into PrintModeCalculate(PrintModeCalculateID,PrintMachine,PrintMode,Expression)
                            values(@PrintModeCalculateID,@PrintMachine,@PrintMode,@Expression);
                            ";
            DbParameter[] ps =
               { 
                   CreateParameter("@PrintModeCalculateID",DbType.Int32,id),
                   CreateParameter("@PrintMachine",DbType.Int32,mCalculate.PrintMachine),                  
                   CreateParameter("@PrintMode",DbType.Int32,mCalculate.PrintMode),
                   CreateParameter("@Expression",DbType.String,mCalculate.Expression),           
               };
            try
            {
                // The scalar result is discarded, and the assignment below is skipped if the
                // insert throws, which leaves PrintModeCalculateID unchanged.
                DalTemplate.ExecuteScalar(FormatSql(sql), ps);
                mCalculate.PrintModeCalculateID = id;
            }
            catch (Exception e)
            {
                // throw rethrows the exception returned by HandleException, so callers never see e
                // directly.
                throw HandleException(e, "添加印刷方式费用计算公式失败");
            }
        }

        /// <summary>
        /// 删除印刷方式费用计算公式
        /// </summary>
        /// <param name="mCalculateID">印刷方式费用计算公式ID</param>
        /// <returns></returns>
        public int DeletePrintModeCalculate(int mCalculateID)
        {
            string sql = "delete from PrintModeCalculate where PrintModeCalculateID=@PrintModeCalculateID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintModeCalculateID",DbType.Int32,mCalculateID),

            };
            try
            {
                // The result of ExecuteNonQuery is passed straight back; an ID that matches no row
                // is not an error.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception e)
            {
                throw HandleException(e, "删除印刷方式费用计算公式失败");
            }
        }

        /// <summary>
        /// 修改印刷方式费用计算公式
        /// </summary>
        /// <param name="mCalculate">印刷方式费用计算公式</param>
        /// <returns></returns>
        public int UpdatePrintModeCalculate(PrintModeCalculate mCalculate)
        {
            // Only Expression is rewritten. PrintMachine and PrintMode changes on the entity are
            // ignored, so moving a formula to another machine or mode needs a delete and an add.
            string sql = @"update PrintModeCalculate set Expression=@Expression where PrintModeCalculateID=@PrintModeCalculateID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintModeCalculateID",DbType.Int32,mCalculate.PrintModeCalculateID),
                CreateParameter("@Expression",DbType.String,mCalculate.Expression),
            };
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception e)
            {
                throw HandleException(e, "修改印刷方式费用计算公式失败");
            }
        }

        /// <summary>
        /// 获取印刷方式费用计算公式
        /// </summary>
        /// <param name="mCalculateID">印刷方式费用计算公式ID</param>
        /// <returns></returns>
        public PrintModeCalculate GetPrintModeCalculate(int mCalculateID)
        {
            string sql = "select * from PrintModeCalculate where PrintModeCalculateID=@PrintModeCalculateID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintModeCalculateID",DbType.Int32,mCalculateID),
            };
            // Stays null when no row has this ID.
            PrintModeCalculate mCalculate = null;

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // if, not while: at most one row is read.
                    if (reader.Read())
                    {
                        mCalculate = new PrintModeCalculate();
                        Fill(reader, mCalculate);
                    }
                }, FormatSql(sql), parameters);

            }
            catch (Exception e)
            {
                throw HandleException(e, "获取印刷方式费用计算公式失败");
            }
            return mCalculate;
        }

        /// <summary>
        /// 获取所有印刷方式费用计算公式
        /// </summary>
        /// <returns></returns>
        public List<PrintModeCalculate> GetAllPrintModeCalculate()
        {
            string sql = "select * from PrintModeCalculate";
            // An empty table gives an empty list, not null.
            List<PrintModeCalculate> list = new List<PrintModeCalculate>();

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        PrintModeCalculate entity = new PrintModeCalculate();
                        Fill(reader, entity);
                        list.Add(entity);
                    }
                }, FormatSql(sql));
            }
            catch (Exception e)
            {
                throw HandleException(e, "获取印刷方式费用计算公式失败");
            }
            return list;
        }

        /// <summary>
        /// 根据印刷方式和机台获取费用计算公式
        /// </summary>
        /// <param name="printMode">印刷方式</param>
        /// <param name="machineID">机台</param>
        /// <returns></returns>
        public PrintModeCalculate GetPrintModeCalculateByPrintModeMachine(int printMode,int machineID)
        {
            // Both machine and print mode must match, and neither can be left out. With no order
            // by, if several rows match, the database decides which one is read first; the
            // PrintArtsCalculate lookup, by contrast, always picks the highest ID.
            string sql = "select * from PrintModeCalculate where PrintMachine=@PrintMachine and PrintMode=@PrintMode";
            DbParameter[] parameters =
            {
               CreateParameter("@PrintMachine",DbType.Int32,machineID),
               CreateParameter("@PrintMode",DbType.Int32,printMode),
            };
            PrintModeCalculate mCalculate = null;

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // Only the first matching row becomes the result; returns null when no formula
                    // exists for this pair.
                    if (reader.Read())
                    {
                        mCalculate = new PrintModeCalculate();
                        Fill(reader, mCalculate);
                    }
                }, FormatSql(sql), parameters);

            }
            catch (Exception e)
            {
                throw HandleException(e, "根据印刷方式和机台获取费用计算公式失败");
            }
            return mCalculate;
        }
        /// <summary>
        /// 根据机台获取印刷方式费用计算公式
        /// </summary>
        /// <param name="machineID"></param>
        /// <returns></returns>
        public List<PrintModeCalculate> GetPrintModeCalculateByMachine(int machineID)
        {
            // Returns every formula for the machine, across all print modes; an unknown machine
            // gives an empty list.
            string sql = "select * from PrintModeCalculate where PrintMachine=@PrintMachine";
            DbParameter[] parameters =
            {
               CreateParameter("@PrintMachine",DbType.Int32,machineID),
            };
            List<PrintModeCalculate> list = new List<PrintModeCalculate>();

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        PrintModeCalculate entity = new PrintModeCalculate();
                        Fill(reader, entity);
                        list.Add(entity);
                    }
                }, FormatSql(sql),parameters);
            }
            catch (Exception e)
            {
                throw HandleException(e, "根据机台获取印刷方式费用计算公式失败");
            }
            return list;
        }


        /// <summary>
        /// The column names must match the table exactly; all four properties, including the ID,
        /// are overwritten from the current row.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PrintModeCalculate mCalculate)
        {
            mCalculate.PrintModeCalculateID = reader.GetInt("PrintModeCalculateID");
            mCalculate.PrintMachine = reader.GetInt("PrintMachine");
            mCalculate.PrintMode = reader.GetInt("PrintMode");
            mCalculate.Expression = reader.GetString("Expression");

        
        }
    }
}
