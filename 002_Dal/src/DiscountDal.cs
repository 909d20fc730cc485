/*
 * Reads and writes rows of the Discount table for Discount objects, with one method per SQL
 * statement. Each method builds parameters with CreateParameter, passes the SQL through FormatSql
 * and runs it via DalTemplate. Inserts take their key from GetGenerateID before the statement
 * runs, and copy it into the object only once the insert has not thrown. Every read method gives
 * ExecuteReader a callback that builds objects with the shared Fill, so the column-to-property
 * mapping lives in one place. Any exception is handed to HandleException with a message, and
 * whatever that returns is thrown in its place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Printery.Dal;
using Torravio.Common.Data;
using Printery.Model;
using System.Data.Common;
using System.Data;

namespace Dal
{
    /// <summary>
    /// Holds no fields of its own, so each call builds its SQL and parameters afresh and calls do
    /// not depend on one another.
    /// </summary>
    public class DiscountDal : BaseDal
    {
        public void AddDiscount(Discount discount)
        {
            // A fresh key is taken from GetGenerateID for the Discount table and written into the
            // insert as @DiscountID, rather than being left to the database.
            int generateID = GetGenerateID("Discount");

            string sql = @"insert into Discount(DiscountID,Customer,Materials,Templet,Workshop,PostProcess,Operator,OperateTime)
                            values(@DiscountID,@Customer,@Materials,@Templet,@Workshop,@PostProcess,@Operator,@OperateTime);
                            ";

            // OperateTime is stored as its Ticks count in a 64-bit column, for example one second
            // is 10,000,000 ticks. Fill turns it back with GetDateTimeFromLong, so both sides must
            // keep using ticks.
            DbParameter[] parameters = new[] 
                                        {
                                            CreateParameter("@DiscountID",DbType.Int32,generateID),
                                            CreateParameter("@Customer",DbType.Int32,discount.Customer),
                                            CreateParameter("@Materials",DbType.Int32,discount.Materials),
                                            CreateParameter("@Templet",DbType.Int32,discount.Templet),
                                            CreateParameter("@Workshop",DbType.Int32,discount.Workshop),
                                            CreateParameter("@PostProcess",DbType.Int32,discount.PostProcess),
                                            CreateParameter("@Operator",DbType.Int32,discount.Operator),
                                            CreateParameter("@OperateTime",DbType.Int64,discount.OperateTime.Ticks),
                                        };

            // ExecuteScalar runs the insert and its return value is discarded. DiscountID is set
            // only after it returns without throwing; on failure the object keeps its previous ID.
            try
            {
                //执行新增
                DalTemplate.ExecuteScalar(FormatSql(sql), parameters);

                //设置新增后的ID
                discount.DiscountID = generateID;
            }
            catch (Exception ex) { throw HandleException(ex, "添加客户折扣失败"); }
        }

        /// <summary>
        /// Deletes the row with the given key and returns ExecuteNonQuery's result unchanged; this
        /// method does not check that result, so callers must read it to learn whether anything was
        /// removed.
        /// </summary>
        public int DeleteDiscount(int discountID)
        {
            string sql = @"delete from Discount where DiscountID=@DiscountID";
            
            DbParameter[] parameters = new[]  {CreateParameter("@DiscountID",DbType.Int32,discountID)};
                                        

            try
            {
                //执行删除，并返回结果
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "删除客户折扣失败"); }
        }

        /// <summary>
        /// Removes every discount row for one customer, so the result may cover zero, one or
        /// several rows.
        /// </summary>
        public int DeleteDiscountByCustomer(int customerID)
        {
            string sql = @"delete from Discount where Customer=@Customer";
            
            DbParameter[] parameters = new[]  {CreateParameter("@Customer",DbType.Int32,customerID)};
                                        

            try
            {
                //执行删除，并返回结果
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "根据客户删除折扣信息失败"); }
        }

        /// <summary>
        /// The SET list leaves out Customer, so an update keeps the customer the row was inserted
        /// with. The WHERE uses discount.DiscountID, so the object must carry the key set by
        /// AddDiscount or by Fill.
        /// </summary>
        public int UpdateDiscount(Discount discount)
        {
            string sql = @"update Discount set Materials=@Materials,Templet=@Templet,Workshop=@Workshop,PostProcess=@PostProcess,Operator=@Operator,OperateTime=@OperateTime where DiscountID=@DiscountID";

            DbParameter[] parameters = new[] 
                                        {
                                            CreateParameter("@DiscountID",DbType.Int32,discount.DiscountID),
                                            CreateParameter("@Materials",DbType.Int32,discount.Materials),
                                            CreateParameter("@Templet",DbType.Int32,discount.Templet),
                                            CreateParameter("@Workshop",DbType.Int32,discount.Workshop),
                                            CreateParameter("@PostProcess",DbType.Int32,discount.PostProcess),
                                            CreateParameter("@Operator",DbType.Int32,discount.Operator),
                                            CreateParameter("@OperateTime",DbType.Int64,discount.OperateTime.Ticks),
                                        };

            try
            {
                //执行修改并返回结果
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
                
            }
            catch (Exception ex) { throw HandleException(ex, "修改客户折扣失败"); }
        }

        /// <summary>
        /// Returns null when no row has this ID, because discount is only created inside the
        /// callback after Read succeeds.
        /// </summary>
        public Discount GetDiscount(int discountID)
        {
            string sql = @"select * from Discount where DiscountID=@DiscountID";

            DbParameter[] parameters = new[] { CreateParameter("@DiscountID", DbType.Int32, discountID) };

            Discount discount = null;
            try
            {
                // The callback assigns the captured local discount, which is returned after
                // ExecuteReader finishes.
                DalTemplate.ExecuteReader((reader) =>
                {
                    if (reader.Read())
                    {
                        discount = new Discount();
                        Fill(reader, discount);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "获取客户折扣信息失败"); }

            return discount;
        }

        public Discount GetDiscountByCustomer(int customerID)
        { 
            // Sorting by DiscountID descending and keeping rows 1 to 1 picks the single row with
            // the largest DiscountID for this customer. For example, rows with IDs 4 and 9 for
            // customer 2 give the one with ID 9.
            string sql = @"select * from Discount where Customer=@Customer order by DiscountID desc rows 1 to 1";

            DbParameter[] parameters = new[] { CreateParameter("@Customer", DbType.Int32, customerID) };

            Discount discount = null;
            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    if (reader.Read())
                    {
                        discount = new Discount();
                        Fill(reader, discount);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "根据客户获取折扣信息失败"); }

            // Null means the customer has no discount row at all.
            return discount;
        }

        public List<Discount> GetDiscountList(int? customerID)
        {
            // The constant 1=1 lets each optional filter be appended as " and ..." without
            // tracking whether a condition is already present.
            StringBuilder sb = new StringBuilder(@"select * from Discount where 1=1");

            List<DbParameter> paramList = new List<DbParameter>();

            // With customerID null no filter is added and every discount row is returned. With 5
            // the SQL becomes "... where 1=1 and Customer=@Customer" bound to 5.
            if (customerID.HasValue)
            {
                sb.Append(" and Customer=@Customer");
                paramList.Add(CreateParameter("@Customer", DbType.Int32, customerID));
            }

            // An empty list, not null, is returned when nothing matches.
            List<Discount> list = new List<Discount>();

            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    while (reader.Read())
                    {
                        Discount discount = new Discount();
                        Fill(reader, discount);
                        list.Add(discount);
                    }
                }, FormatSql(sb.ToString()), paramList.ToArray());
            }
            catch (Exception ex) { throw HandleException(ex, "获取折扣信息列表失败"); }

            return list;
        }

        /// <summary>
        /// Maps the reader's current row onto the object and is used by all three read methods.
        /// Materials, Templet, Workshop and PostProcess are read as nullable ints; the key,
        /// Customer and Operator are read as plain ints; OperateTime comes from its stored tick
        /// count.
        /// </summary>
        protected void Fill(DataReaderWrapper reader,Discount discount)
        {
            discount.DiscountID = reader.GetInt("DiscountID");
            discount.Customer = reader.GetInt("Customer");
            discount.Materials = reader.Get<int?>("Materials");
            discount.Templet = reader.Get<int?>("Templet");
            discount.Workshop = reader.Get<int?>("Workshop");
            discount.PostProcess = reader.Get<int?>("PostProcess");
            discount.Operator = reader.GetInt("Operator");
            discount.OperateTime = reader.GetDateTimeFromLong("OperateTime");
        }
    }

}
