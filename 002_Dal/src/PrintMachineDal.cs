/*
 * Stores and reads print machines in the PrintMachine table, each with a name, an optional
 * purchase date and a description. BuyDate is saved as the DateTime tick count in an Int64
 * parameter, or as null, and is read back through GetNullableDateTimeFromLong, so the write and
 * read sides must stay paired. Each method builds parameterized SQL for DalTemplate, maps rows
 * through Fill, and rethrows failures via HandleException. New machines get their key from
 * GetGenerateID before the insert.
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
    /// 机台数据访问
    /// </summary>
    public class PrintMachineDal : BaseDal
    {
        /// <summary>
        /// 添加一个机台
        /// </summary>
        /// <param name="machine">机台</param>
        public void AddPrintMachine(PrintMachine machine)
        {
            // The key is drawn first and copied to the entity only after the insert succeeds, so a
            // failed add leaves PrintMachineID unchanged.
            int id = GetGenerateID("PrintMachine");
            // Name is quoted because it is a reserved word in Firebird; the quotes make it case
            // sensitive, so the column must exist as Name in exactly that case.
            string sql = @"insert into PrintMachine(PrintMachineID,""Name"",BuyDate,Describe)
                            values(@PrintMachineID,@Name,@BuyDate,@Describe);
                             ";
            // BuyDate goes in as DateTime.Ticks, a count of 100-nanosecond intervals; the (long?)
            // cast lets the conditional pass null through when no date is set.
            DbParameter[] ps =
               { 
                   CreateParameter("@PrintMachineID",DbType.Int32,id),
                   CreateParameter("@Name",DbType.String,machine.Name),
                   CreateParameter("@BuyDate",DbType.Int64,machine.BuyDate==null?(long?)null:machine.BuyDate.Value.Ticks),
                   CreateParameter("@Describe",DbType.String,machine.Describe),
               };
            try
            {
                DalTemplate.ExecuteScalar(FormatSql(sql), ps);
                machine.PrintMachineID = id;
            }
            catch (Exception e)
            {
                throw HandleException(e, "添加机台失败");
            }
        }

        /// <summary>
        /// 删除一个机台
        /// </summary>
        /// <param name="machineID">机台ID</param>
        /// <returns></returns>
        public int DeletePrintMachine(int machineID)
        {
            string sql = "delete from PrintMachine where PrintMachineID=@PrintMachineID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintMachineID",DbType.Int32,machineID),

            };
            try
            {
                // Returns ExecuteNonQuery's result unchanged; a missing ID is not reported as an
                // error.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception e)
            {
                throw HandleException(e, "删除机台失败");
            }
        }

        /// <summary>
        /// 修改一个机台
        /// </summary>
        /// <param name="machine">机台</param>
        /// <returns></returns>
        public int UpdatePrintMachine(PrintMachine machine)
        {
            // Unlike the formula tables, this rewrites every non-key column, so a null BuyDate on
            // the entity clears the stored date. Name is quoted here for the same reason as in the
            // insert.
            string sql = @"update PrintMachine set ""Name""=@Name,BuyDate=@BuyDate,Describe=@Describe where PrintMachineID=@PrintMachineID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintMachineID",DbType.Int32,machine.PrintMachineID),
                CreateParameter("@Name",DbType.String,machine.Name),
                CreateParameter("@BuyDate",DbType.Int64,machine.BuyDate==null?(long?)null:machine.BuyDate.Value.Ticks),
                CreateParameter("@Describe",DbType.String,machine.Describe),
                
            };
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception e)
            {
                throw HandleException(e, "修改机台失败");
            }
        }

        /// <summary>
        /// 获取一个机台
        /// </summary>
        /// <param name="machineID">机台ID</param>
        /// <returns></returns>
        public PrintMachine GetPrintMachine(int machineID)
        {
            string sql = "select * from PrintMachine where PrintMachineID=@PrintMachineID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintMachineID",DbType.Int32,machineID),

            };
            // Stays null when no machine has this ID.
            PrintMachine machine = null;

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // Only the first row is read.
                    if (reader.Read())
                    {
                        machine = new PrintMachine();
                        Fill(reader, machine);
                    }
                }, FormatSql(sql), parameters);

            }
            catch (Exception e)
            {
                throw HandleException(e, "获取机台失败");
            }
            return machine;
        }

        /// <summary>
        /// 获取所有机台
        /// </summary>
        /// <returns></returns>
        public List<PrintMachine> GetAllPrintMachine()
        {
            string sql = "select * from PrintMachine";
            // An empty table gives an empty list, not null.
            List<PrintMachine> list = new List<PrintMachine>();

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        PrintMachine machine = new PrintMachine();
                        Fill(reader, machine);
                        list.Add(machine);
                    }
                }, FormatSql(sql));

            }
            catch (Exception e)
            {
                throw HandleException(e, "获取所有机台失败");
            }
            return list;
        }


        /// <summary>
        /// All four properties, the ID included, are overwritten from the current row.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PrintMachine machine)
        {
            machine.PrintMachineID = reader.GetInt("PrintMachineID");
            machine.Name = reader.GetString("Name");
            // Reads the Int64 ticks column back through the long-based getter, which mirrors the
            // Ticks conversion used by the add and update methods.
            machine.BuyDate = reader.GetNullableDateTimeFromLong("BuyDate");
            machine.Describe = reader.GetString("Describe");
        }
    }
}
