/*
 * Reads and writes TempletCalculate rows, each pairing a print machine, a customer and a
 * TempletType with a Price and a CustomerPrice. Every method builds parameterized SQL, passes it
 * through FormatSql and runs it on DalTemplate, and the reader callbacks hand each row to Fill,
 * which copies columns onto the model by name. Database failures are not returned as codes: each
 * method throws whatever HandleException produces for its fixed message. New keys come from
 * GetGenerateID rather than from the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Printery.Model;
using System.Data.Common;
using Torravio.Common.Data;
using System.Data;

namespace Dal
{
    /// <summary>
    /// Depends on BaseDal for GetGenerateID, CreateParameter, FormatSql, HandleException and
    /// DalTemplate, and declares no fields of its own.
    /// </summary>
    public class TempletCalculateDal : Printery.Dal.BaseDal
    {
        public void AddTempletCalculate(TempletCalculate tCalculate)
        {
            // The key is fetched before the insert so the row and the model get the same value; it
            // is consumed even if the insert then fails.
            int tCalculateID = GetGenerateID("TempletCalculate");
            string sql = @"insert into TempletCalculate(TempletCalculateID,PrintMachine,Customer,TempletType,Price,CustomerPrice)
                            values(@TempletCalculateID,@PrintMachine,@Customer,@TempletType,@Price,@CustomerPrice);
                            ";
            DbParameter[] paras = new DbParameter[]{
                CreateParameter("@TempletCalculateID",DbType.Int32,tCalculateID),
                CreateParameter("@PrintMachine",DbType.Int32,tCalculate.PrintMachine),
                CreateParameter("@Customer",DbType.Int32,tCalculate.Customer),
                CreateParameter("@TempletType",DbType.Int32,tCalculate.TempletType),
                CreateParameter("@Price",DbType.Decimal,tCalculate.Price),
                CreateParameter("@CustomerPrice",DbType.Decimal,tCalculate.CustomerPrice)
            };

            try
            {
                DalTemplate.ExecuteScalar(FormatSql(sql), paras);
                // Set only after the statement has run without throwing, so on failure the
                // caller's object keeps its previous ID.
                tCalculate.TempletCalculateID = tCalculateID;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加版房费用设置失败");
            }

        }

        /// <summary>
        /// Matches on the key alone and returns whatever ExecuteNonQuery reports.
        /// </summary>
        public int DeleteTempletCalculate(int tCalculateID)
        {
            string sql = "delete from TempletCalculate where TempletCalculateID=@TempletCalculateID";
            DbParameter[] paras = new DbParameter[] 
            {
                CreateParameter("@TempletCalculateID",DbType.Int32,tCalculateID)
            };
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), paras);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除版房费用计算公式失败");
            }
        }

        /// <summary>
        /// Only Price and CustomerPrice change; PrintMachine, Customer and TempletType on the
        /// passed object are ignored, so reassigning a setting to another machine, customer or type
        /// takes a delete followed by an add.
        /// </summary>
        public int UpdateTempletCalculate(TempletCalculate tCalculate)
        {
            string sql = "update TempletCalculate set Price=@Price,CustomerPrice=@CustomerPrice where TempletCalculateID=@TempletCalculateID";
            DbParameter[] paras = new DbParameter[] 
            {
                CreateParameter("@TempletCalculateID",DbType.Int32,tCalculate.TempletCalculateID),
                CreateParameter("@Price",DbType.Decimal,tCalculate.Price),
                CreateParameter("@CustomerPrice",DbType.Decimal,tCalculate.CustomerPrice)
            };
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), paras);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改版房费用设置失败");
            }
            
        }

        public TempletCalculate GetTempletCalculate(int tCalculateID)
        {
            string sql = "select * from TempletCalculate where TempletCalculateID=@TempletCalculateID";
            DbParameter[] paras = new DbParameter[] 
            {
                CreateParameter("@TempletCalculateID",DbType.Int32,tCalculateID)
            };

            // Assigned inside the lambda through the closure, and it stays null when no row has
            // the key, so callers must check for null.
            TempletCalculate tCalculate = null;

            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    // Only the first row is read, since the key identifies at most one setting.
                    if (reader.Read())
                    {
                        tCalculate = new TempletCalculate();

                        Fill(reader, tCalculate);
                    }
                }, FormatSql(sql), paras);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取版房费用设置失败");
            }


            return tCalculate;
        }

        /// <summary>
        /// Loads the whole table in one pass and returns an empty list, not null, when the table
        /// has no rows.
        /// </summary>
        public List<TempletCalculate> GetAllTempletCalculate()
        {
            string sql = "select * from TempletCalculate";
            List<TempletCalculate> list = new List<TempletCalculate>();
            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    while (reader.Read())
                    {
                        TempletCalculate tCalculate = new TempletCalculate();
                        Fill(reader, tCalculate);

                        list.Add(tCalculate);
                    }
                }, FormatSql(sql));
 
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取版房费用设置失败");
            }
            return list;
        }

        public TempletCalculate GetTempletCalculateByTempletTypeMachine(TempletType templetType, int? machineID,int? customer)
        {
            StringBuilder stbSql = new StringBuilder("select * from TempletCalculate where TempletType=@TempletType");
            List<DbParameter> paras = new List<DbParameter>();
            // The enum is passed as Int32, matching how AddTempletCalculate writes it.
            paras.Add(CreateParameter("@TempletType",DbType.Int32,templetType));
            if (machineID.HasValue)
            {
                stbSql.Append(" and PrintMachine=@PrintMachine");
                paras.Add(CreateParameter("@PrintMachine", DbType.Int32, machineID));
            }
            if (customer.HasValue)
            {
                stbSql.Append(" and Customer=@Customer");
                paras.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }

            TempletCalculate tCalculate = null;

            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    // Only the first matching row is taken; when filters are left out several rows
                    // may match, and with no ORDER BY the database decides which one comes first.
                    if (reader.Read())
                    {
                        tCalculate = new TempletCalculate();
                        Fill(reader, tCalculate);
                    }
                }, FormatSql(stbSql.ToString()), paras.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据版房类型和机台获取版房费设置失败");
            }
            return tCalculate;
        }

        /// <summary>
        /// Unlike the lookup above, this returns every row for the machine across all customers and
        /// types, and an empty list when none match.
        /// </summary>
        public List<TempletCalculate> GetTempletCalculateByMachine(int machineID)
        {
            string sql = "select * from TempletCalculate where PrintMachine=@PrintMachine";
            DbParameter[] paras = new DbParameter[] 
            {
                CreateParameter("@PrintMachine",DbType.Int32,machineID)
            };
            List<TempletCalculate> list = new List<TempletCalculate>();
            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    while (reader.Read())
                    {
                        TempletCalculate tCalculate = new TempletCalculate();
                        Fill(reader, tCalculate);

                        list.Add(tCalculate);
                    }
                }, FormatSql(sql), paras);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据版房类型和机台获取版房费用计算公式失败");
            }
            return list;
        }

        /// <summary>
        /// Columns are read by name, so the select * queries rely on each of these columns being
        /// present. TempletType comes back through Get&lt;TempletType&gt;, which turns the stored
        /// Int32 into the enum.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, TempletCalculate tCalculate)
        {
            tCalculate.TempletCalculateID = reader.GetInt("TempletCalculateID");
            tCalculate.PrintMachine = reader.GetInt("PrintMachine");
            tCalculate.Customer = reader.GetInt("Customer");
            tCalculate.TempletType = reader.Get<TempletType>("TempletType");
            tCalculate.Price = reader.GetDecimal("Price");
            tCalculate.CustomerPrice = reader.GetDecimal("CustomerPrice");
        }
    }
}
