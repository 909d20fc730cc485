/*
 * Adds and loads print-arts records from the PrintArts table, each with an ID, a name, a
 * calculator string, a group number and an IsDouble flag. The insert binds the ID already set on
 * the object. The readers return one record by ID, all records, or the records matching an
 * optional IsDouble filter. Every reader hands each select * row to Fill, which maps it onto a
 * PrintArts.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Text;
using Torravio.Common.Data;
using Printery.Model;

namespace Dal
{
    //印刷工艺
    public class PrintArtsDal : Printery.Dal.BaseDal
    {
        /// <summary>
        /// 添加印刷工艺
        /// </summary>
        /// <param name="printArts"></param>
        public void AddPrintArts(PrintArts printArts)
        {
            string sql = @"insert into PrintArts(PrintArtsID,Name,Calculator,""Group"",IsDouble)
                            values(@PrintArtsID,@Name,@Calculator,@Group,@IsDouble);
                            ";
            // Group is quoted in the SQL because GROUP is a reserved word; IsDouble is bound as
            // Int16 and read back in Fill with GetBoolFromInt.
            DbParameter[] ps = new DbParameter[5]{
                CreateParameter("@PrintArtsID", DbType.Int32, printArts.PrintArtsID),
                CreateParameter("@Name", DbType.String, printArts.Name),
                CreateParameter("@Calculator", DbType.String, printArts.Calculator),
                CreateParameter("@Group", DbType.Int32, printArts.Group),
                CreateParameter("@IsDouble", DbType.Int16, printArts.IsDouble)
            };
            try
            {
                // Nothing is copied back to the object afterwards, since its PrintArtsID was
                // supplied by the caller.
                DalTemplate.ExecuteNonQuery(FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加印刷工艺失败");
            }
        }


        /// <summary>
        /// 获取印刷工艺
        /// </summary>
        /// <returns></returns>
        public PrintArts GetPrintArts(int artsID)
        {
            string sql = @"select * from PrintArts where PrintArtsID=@PrintArtsID";
            // Stays null if no row has that ID, and null is returned.
            PrintArts arts = null;
            DbParameter[] ps = new DbParameter[1]{
                CreateParameter("@PrintArtsID", DbType.Int32, artsID)
            };

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        if (reader.Read())
                        {
                            arts = new PrintArts();
                            this.Fill(reader, arts);
                        }
                    }, FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
               throw HandleException(ex, "获取印刷工艺失败"); 
            }

            return arts;
        }

        /// <summary>
        /// 获取所有印刷工艺
        /// </summary>
        /// <returns></returns>
        public List<PrintArts> GetAllPrintArts()
        {
            string sql = @"select * from PrintArts ";
            // An empty table gives an empty list, not null.
            List<PrintArts> list = new List<PrintArts>();

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        while (reader.Read())
                        {
                            PrintArts arts = new PrintArts();
                            this.Fill(reader, arts);
                            list.Add(arts);
                        }
                    }, FormatSql(sql), new DbParameter[0]);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取所有印刷工艺失败");
            }

            return list;
        }

        /// <summary>
        /// With isDouble null this returns the same rows as GetAllPrintArts; otherwise only rows
        /// whose IsDouble equals the given value are returned.
        /// </summary>
        public List<PrintArts> GetPrintArtsList(bool? isDouble)
        {
            // The always-true 1=1 lets each optional filter be appended as " and ..." without
            // tracking whether it is the first condition.
            StringBuilder sb = new StringBuilder("select * from PrintArts where 1=1");
            List<DbParameter> ps = new List<DbParameter>();
            if (isDouble != null)
            {
                sb.Append(" and IsDouble=@IsDouble");
                // With no filter the parameter list stays empty and ToArray passes zero
                // parameters, matching a query with no placeholders.
                ps.Add(CreateParameter("@IsDouble", DbType.Int16, isDouble.Value));
            }

            List<PrintArts> list = new List<PrintArts>();

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        while (reader.Read())
                        {
                            PrintArts arts = new PrintArts();
                            this.Fill(reader, arts);
                            list.Add(arts);
                        }
                    }, FormatSql(sb.ToString()), ps.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取所有印刷工艺失败");
            }

            return list;
        }


        /// <summary>
        /// Reads IsDouble before Group, unlike the column order in the insert; order does not
        /// matter because each column is looked up by name.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PrintArts arts)
        {
            arts.PrintArtsID = reader.GetInt("PrintArtsID");
            arts.Name = reader.GetString("Name");
            arts.Calculator = reader.GetString("Calculator");
            arts.IsDouble = reader.GetBoolFromInt("IsDouble");
            arts.Group = reader.GetInt("Group");
        }
    }
}
