/*
 * Stores and reads named print-art groups in the PrintArtsGroup table. It uses the same pattern as
 * the other access classes: parameterized SQL through FormatSql and DalTemplate, failures rethrown
 * through HandleException, and rows mapped by Fill. Unlike the formula and machine tables, adding
 * a group writes the ID already set on the entity instead of generating one.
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
    public class PrintArtsGroupDal : BaseDal
    {
        /// <summary>
        /// 添加印刷工艺分组信息
        /// </summary>
        /// <param name="printGroup">印刷工艺分组</param>
        public void AddPrintArtGroup(PrintArtsGroup printGroup)
        {
            // The caller must set a unique PrintArtsGroupID beforehand, because this method
            // generates none and writes the entity's value as it is.
            string sql = @"insert into PrintArtsGroup(PrintArtsGroupID,Name)
                            values(@PrintArtsGroupID,@Name);
                            ";
            DbParameter[] ps =
               { 
                   CreateParameter("@PrintArtsGroupID",DbType.Int32,printGroup.PrintArtsGroupID),
                   CreateParameter("@Name",DbType.String,printGroup.Name),    
               };
            try
            {
                // ExecuteNonQuery is used here and its result is discarded; the entity is not
                // changed by a successful insert.
                DalTemplate.ExecuteNonQuery(FormatSql(sql), ps);
            }
            catch (Exception e)
            {
                throw HandleException(e, "添加印刷工艺分组失败");
            }
        }


        /// <summary>
        /// 获取印刷工艺分组
        /// </summary>
        /// <param name="artGroupID">印刷工艺分组ID</param>
        /// <returns></returns>
        public PrintArtsGroup GetArtGroup(int artGroupID)
        {
            string sql = "select * from PrintArtsGroup where PrintArtsGroupID=@PrintArtsGroupID";
            DbParameter[] parameters =
            {
                CreateParameter("@PrintArtsGroupID",DbType.Int32,artGroupID),
            };
            // Stays null when no group has this ID.
            PrintArtsGroup artGroup = null;

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    // Only the first row is read.
                    if (reader.Read())
                    {
                        artGroup = new PrintArtsGroup();
                        Fill(reader, artGroup);
                    }
                }, FormatSql(sql), parameters);

            }
            catch (Exception e)
            {
                throw HandleException(e, "获取印刷工艺分组失败");
            }
            return artGroup;
        }

        /// <summary>
        /// 获取所有印刷工艺分组
        /// </summary>
        /// <returns></returns>
        public List<PrintArtsGroup> GetAllArtGroup()
        {
            string sql = "select * from PrintArtsGroup";
            // An empty table gives an empty list, not null.
            List<PrintArtsGroup> list = new List<PrintArtsGroup>();

            try
            {
                DalTemplate.ExecuteReader(delegate(DataReaderWrapper reader)
                {
                    while (reader.Read())
                    {
                        PrintArtsGroup entity = new PrintArtsGroup();
                        Fill(reader, entity);
                        list.Add(entity);
                    }
                }, FormatSql(sql));
            }
            catch (Exception e)
            {
                throw HandleException(e, "获取印刷工艺分组失败");
            }
            return list;
        }


        /// <summary>
        /// Maps the table's two columns; the names must match the table exactly.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PrintArtsGroup artGroup)
        {
            artGroup.PrintArtsGroupID = reader.GetInt("PrintArtsGroupID");
            artGroup.Name = reader.GetString("Name");    
        }
    }
}
