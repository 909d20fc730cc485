/*
 * Stores and looks up post-processing cost formulas in the PostProcessCalculate table, each tying
 * a print machine, a post-process type and a customer to a Config string. Rows are added with a
 * generated ID, and afterwards only Config can be changed. Lookups return one row by ID, all rows,
 * the rows of one machine, or the highest-ID row matching a type with optional machine and
 * customer filters. Every read maps rows through Fill, and failures are rethrown as the exception
 * HandleException builds from the error and a message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using Torravio.Common;
using Torravio.Common.Data;
using Printery.Model;
using Printery.Dal;


namespace Dal
{
    public class PostProcessCalculateDal : BaseDal
    {

        public void AddPostProcessCalculate(PostProcessCalculate pCalculate)
        {
            // The ID is reserved from the generator first and written to the object only after the
            // insert succeeds, so a failed insert leaves the object's ID unchanged.
            int pCalculateID = GetGenerateID("PostProcessCalculate");

            string sqlString = @"insert into PostProcessCalculate(PostProcessCalculateID,PrintMachine,PostProcessType,Customer,Config)
                            values(@PostProcessCalculateID,@PrintMachine,@PostProcessType,@Customer,@Config);
                            ";
            DbParameter[] parms = new DbParameter[]{
              CreateParameter("@PostProcessCalculateID",DbType.Int32,pCalculateID)
                ,CreateParameter("@PrintMachine",DbType.Int32,pCalculate.PrintMachine)
                ,CreateParameter("@PostProcessType",DbType.Int32,pCalculate.PostProcessType)
                ,CreateParameter("@Customer",DbType.Int32,pCalculate.Customer)
                ,CreateParameter("@Config",DbType.String,pCalculate.Config)
            };

            try
            {
                // ExecuteScalar runs the insert, and its return value is not used.
                DalTemplate.ExecuteScalar(FormatSql(sqlString), parms);
                pCalculate.PostProcessCalculateID = pCalculateID;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加后加工费用计算公式失败");
            }
        }

        public int DeletePostProcessCalculate(int pCalculateID)
        {
            string sqlString = "delete from PostProcessCalculate where PostProcessCalculateID=@PostProcessCalculateID";

            DbParameter[] parms = new DbParameter[]{ 
                CreateParameter("@PostProcessCalculateID",DbType.Int32,pCalculateID)
            };
          
            try
            {
                // Returns the count of deleted rows, which is 0 when the ID is unknown.
                return DalTemplate.ExecuteNonQuery(FormatSql(sqlString), parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除后加工费用计算公式失败");
            }
        }

        public int UpdatePostProcessCalculate(PostProcessCalculate pCalculate)
        {
            // Only Config is updated; PrintMachine, PostProcessType and Customer keep their
            // inserted values, so changing those needs a new row.
            string sqlString = "update PostProcessCalculate set Config=@Config where PostProcessCalculateID=@PostProcessCalculateID";

            DbParameter[] parms = new DbParameter[]{
                CreateParameter("@PostProcessCalculateID",DbType.Int32,pCalculate.PostProcessCalculateID)
                ,CreateParameter("@Config",DbType.String,pCalculate.Config)
            };

            try
            {
                // Returns the number of rows changed, 0 when the ID matches nothing.
                return DalTemplate.ExecuteNonQuery(FormatSql(sqlString),parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改后加工费用计算公式失败");
            }
        }

        public PostProcessCalculate GetPostProcessCalculate(int pCalculateID)
        {
            // Null is returned when no row has this ID.
            PostProcessCalculate pCalculate = null;

            string sqlString = "select * from PostProcessCalculate where PostProcessCalculateID=@PostProcessCalculateID";
            DbParameter[] parms = new DbParameter[]{ 
                CreateParameter("@PostProcessCalculateID",DbType.Int32,pCalculateID)
            };

            try
            {
                DalTemplate.ExecuteReader(reader =>
                {
                    if (reader.Read())
                    {
                        pCalculate = new PostProcessCalculate();
                        Fill(reader,pCalculate);
                    }
                }, FormatSql(sqlString), parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取后加工费用计算公式失败");
            }

            return pCalculate;
        }

        public List<PostProcessCalculate> GetAllPostProcessCalculate()
        {
            List<PostProcessCalculate> list = new List<PostProcessCalculate>();

            // Unfiltered and unordered; an empty table yields an empty list rather than null.
            string sqlString = "select * from PostProcessCalculate ";

            try
            {
                DalTemplate.ExecuteReader(reader =>
                {
                    while (reader.Read())
                    {
                        PostProcessCalculate pCalculate = new PostProcessCalculate();

                        Fill(reader, pCalculate);
                        list.Add(pCalculate);
                    }
                }, FormatSql(sqlString));
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取后加工费用计算公式失败");
            }

            return list;
        }

        public PostProcessCalculate GetPostProcessCalculateByTypeMachine(int postProcessType,int? machineID,int? customer)
        {
            PostProcessCalculate pCalculate = null;


            // PostProcessType is always filtered on; the machine and customer filters are added
            // only when given, and a null argument means no filter on that column rather than a
            // match on a null value.
            StringBuilder builder = new StringBuilder("select * from PostProcessCalculate where PostProcessType=@PostProcessType");

            List<DbParameter> parms = new List<DbParameter>();
            parms.Add(CreateParameter("@PostProcessType", DbType.Int32, postProcessType));

            if (machineID.HasValue)
            {
                builder.Append(" and PrintMachine=@PrintMachine");
                parms.Add(CreateParameter("@PrintMachine",DbType.Int32,machineID));
            }
            if (customer.HasValue)
            {
                builder.Append(" and Customer=@Customer");
                parms.Add(CreateParameter("@Customer", DbType.Int32, customer));
            }

            // Firebird's rows 1 to 1 keeps only the first row after sorting by ID descending, so
            // the highest matching ID wins: with matching rows 12 and 17, the formula with ID 17
            // is returned.
            builder.Append(" order by PostProcessCalculateID desc rows 1 to 1");

            try
            {
                DalTemplate.ExecuteReader(reader =>
                {
                    // Null is returned when no row matches the filters.
                    if (reader.Read())
                    {
                        pCalculate = new PostProcessCalculate();
                        Fill(reader, pCalculate);
                    }
                }, FormatSql(builder.ToString()), parms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据后加工和机台获取费用计算公式失败");
            }

            return pCalculate;
        }


        public List<PostProcessCalculate> GetPostProcessCalculateByMachine(int machineID)
        {
            List<PostProcessCalculate> list = new List<PostProcessCalculate>();

            // Returns every formula for the machine across all types and customers, in no defined
            // order, and an empty list when there are none.
            string sqlString = "select * from PostProcessCalculate where PrintMachine=@PrintMachine";
            DbParameter[] parms = new DbParameter[]{
                CreateParameter("@PrintMachine",DbType.Int32,machineID)
            };

            try
            {
                DalTemplate.ExecuteReader(reader =>
                {
                    while (reader.Read())
                    {
                        PostProcessCalculate pCalculate = new PostProcessCalculate();

                        Fill(reader, pCalculate);
                        list.Add(pCalculate);
                    }
                }, FormatSql(sqlString), parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据机台获取后加工费用计算公式失败");
            }

            return list;
        }

        #region 内部函数

        /// <summary>
        /// PrintMachine and Customer are read as plain ints, and all five columns are read by name,
        /// so each query feeding this must return every one of them.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PostProcessCalculate pCalculate)
        {
            pCalculate.PostProcessCalculateID = reader.GetInt("PostProcessCalculateID");
            pCalculate.PrintMachine = reader.GetInt("PrintMachine");
            pCalculate.PostProcessType = reader.GetInt("PostProcessType");
            pCalculate.Customer = reader.GetInt("Customer");
            pCalculate.Config = reader.GetString("Config");
        }


        #endregion
    }
}
