/*
 * Data access for the Material table: inserting with a generated ID, deleting, updating
 * descriptive fields, price and stock separately, and reading single rows or filtered lists. Every
 * read maps rows through Fill, which reads columns by name, so each query must return all the
 * columns Fill reads. GetCustomerMaterialList does not use the stored Stock and LockedStock but
 * recomputes both per customer from MaterialInOut rows, aliasing the results to those column
 * names. Failures are rethrown as the exception HandleException builds from the error and a
 * message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using FirebirdSql.Data.FirebirdClient;
using Printery.Model;
using Model = Printery.Model;
using Torravio.Common;
using Torravio.Common.Data;
using Printery.Dal;

namespace Dal
{
    public class MaterialDal:BaseDal
    {
        /// <summary>
        /// 添加材料
        /// </summary>
        public void AddMaterial(Model.Material material)
        {
            // The ID is reserved from the generator before the insert runs.
            int materialID = GetGenerateID("Material");

            // "Type" is a quoted identifier, so the database matches it exactly as written; the
            // update and list queries quote it the same way.
            string sqlString = @"insert into Material(MaterialID,Name,Unit,ProcessPrice,Stock,LockedStock,Spec,GM,TPrice,Width,Height,""Type"")
                            values(@MaterialID,@Name,@Unit,@ProcessPrice,@Stock,@LockedStock,@Spec,@GM,@TPrice,@Width,@Height,@Type);
                            ";
            DbParameter[] parms = new DbParameter[]{
              CreateParameter("@MaterialID",DbType.Int32,materialID)
                ,CreateParameter("@Name",DbType.String,material.Name)
                ,CreateParameter("@Unit",DbType.String,material.Unit)
                ,CreateParameter("@ProcessPrice",DbType.Decimal,material.ProcessPrice)
                ,CreateParameter("@Stock",DbType.Int64,material.Stock)
                ,CreateParameter("@LockedStock",DbType.Int64,material.LockedStock)
                ,CreateParameter("@Spec",DbType.Int32,material.Spec)
                ,CreateParameter("@GM",DbType.Double,material.GM)
                ,CreateParameter("@TPrice",DbType.Decimal,material.TPrice)
                ,CreateParameter("@Width",DbType.Int32,material.Width)
                ,CreateParameter("@Height",DbType.Int32,material.Height)
                ,CreateParameter("@Type",DbType.Int32,material.Type)
            };

            try
            {
                DalTemplate.ExecuteScalar(FormatSql(sqlString), parms);
                // Set only after the insert returns, so a failed insert leaves the object's
                // MaterialID unchanged.
                material.MaterialID = materialID;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加材料失败");
            }
        }

        /// <summary>
        /// 删除材料
        /// </summary>
        public int DeleteMaterial(int materialID)
        {
            string sqlString = "delete from Material where MaterialID=@MaterialID";

            DbParameter[] parms = new DbParameter[]{ 
                CreateParameter("@MaterialID",DbType.Int32,materialID)
            };
          
            try
            {
                // Returns the number of rows deleted, which is 0 when no material has this ID.
                return DalTemplate.ExecuteNonQuery(FormatSql(sqlString), parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除材料失败");
            }
        }

        public int UpdateMaterial(Model.Material material)
        {
            // ProcessPrice, Stock and LockedStock are left untouched here; in this class they
            // change through UpdateMaterialPrice and UpdateMaterialStock. The returned row count
            // is 0 when the ID matches nothing.
            string sqlString = @"update Material set Name=@Name,Unit=@Unit,Spec=@Spec,GM=@GM,TPrice=@TPrice,Width=@Width,Height=@Height,""Type""=@Type where MaterialID=@MaterialID";

            DbParameter[] parms = new DbParameter[]{
                CreateParameter("@MaterialID",DbType.Int32,material.MaterialID)
                ,CreateParameter("@Name",DbType.String,material.Name)
                ,CreateParameter("@Unit",DbType.String,material.Unit)
                ,CreateParameter("@Spec",DbType.Int32,material.Spec)
                ,CreateParameter("@GM",DbType.Double,material.GM)
                ,CreateParameter("@TPrice",DbType.Decimal,material.TPrice)
                ,CreateParameter("@Width",DbType.Int32,material.Width)
                ,CreateParameter("@Height",DbType.Int32,material.Height)
                ,CreateParameter("@Type",DbType.Int32,material.Type)
            };

            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sqlString),parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改材料失败");
            }
        }

        public int UpdateMaterialPrice(int materialID,decimal price)
        {
            // Changes only the price column; the returned row count is 0 if the ID matches no
            // material.
            string sqlString = "update Material set ProcessPrice =@ProcessPrice where MaterialID=@MaterialID";

            DbParameter[] parms = new DbParameter[]{
                CreateParameter("@MaterialID",DbType.Int32,materialID)
                ,CreateParameter("@ProcessPrice",DbType.Decimal,price)
            };

            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sqlString), parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex,"修改材料单价失败");
            }
        }

        public Model.Material GetMaterial(int materialID)
        {
            // Stays null when no row matches, and the caller receives null.
            Model.Material material = null;

            string sqlString = "select * from Material where MaterialID=@MaterialID";
            DbParameter[] parms = new DbParameter[]{ 
                CreateParameter("@MaterialID",DbType.Int32,materialID)
            };
          
            try
            {
                DalTemplate.ExecuteReader(reader =>
                    {
                        if (reader.Read())
                        {
                            material = new Model.Material();
                            Fill(reader,material);
                        }
                    }, FormatSql(sqlString), parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取材料失败");
            }

            return material;
        }

        public List<Model.Material> GetMaterialList(string keyword,bool? hasStock,MaterialType? type)
        {
            List<Model.Material> list = new List<Model.Material>();

            // The always-true 1=1 lets each optional filter below be appended starting with "
            // and", whichever of them are present.
            StringBuilder builder = new StringBuilder("select * from Material m where 1=1");
            List<DbParameter> parms = new List<DbParameter>();

            // A null or empty keyword adds no filter; otherwise the trimmed keyword is wrapped in
            // % for a substring match, so "  ink " searches for "%ink%".
            if (!string.IsNullOrEmpty(keyword))
            {
                builder.Append(" and m.Name like @Keyword");
                parms.Add(CreateParameter("@Keyword", DbType.String, "%" + keyword.Trim() + "%"));
            }
            // A null hasStock applies no stock filter at all.
            if (hasStock.HasValue)
            {
                if (hasStock.Value)
                {
                    // In stock means positive stock above the locked amount: Stock 10 with
                    // LockedStock 4 passes, while Stock 10 with LockedStock 10 does not.
                    builder.Append(" and Stock>0 and Stock>LockedStock");
                }
                else {
                    // The complement of the true case, so a row with Stock 10 and LockedStock 10
                    // is listed here as having no stock.
                    builder.Append(" and (Stock<=0 or Stock<=LockedStock)");
                }
            }

            // A null type skips this filter, so materials of every type are returned.
            if (type.HasValue)
            {
                builder.Append(" and m.\"Type\"=@Type");
                parms.Add(CreateParameter("@Type", DbType.Int32, type));
            }
            

            try
            {
                // The list stays empty, not null, when nothing matches.
                DalTemplate.ExecuteReader(reader =>
                    {
                        while (reader.Read())
                        {
                            Model.Material material = new Model.Material();
                            Fill(reader, material);
                            list.Add(material);
                        }

                    }, FormatSql(builder.ToString()), parms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取材料列表失败");
            }

            return list;
        }

        public List<Model.Material> GetCustomerMaterialList(string keyword, int customer)
        {
            List<Model.Material> list = new List<Model.Material>();

            // Per material, the subquery sums this customer's MaterialInOut rows: Type 0 rows as
            // incoming, Type 1 with Status 2 as outgoing, Type 1 with Status 1 as locked. Stock
            // becomes incoming minus outgoing, so 100 in, 30 out and 20 locked gives Stock 70 and
            // LockedStock 20. Results are aliased to the Material column names so Fill can map
            // them, and the inner join returns only materials that have at least one such row for
            // the customer.
            StringBuilder builder = new StringBuilder(@"select m.MaterialID,m.""Name"",m.Unit,m.ProcessPrice,ms.InAmount-ms.OutAmount Stock,ms.LockedAmount LockedStock,m.Spec,m.GM,m.TPrice,m.Width,m.Height,m.Type
                                                      from Material m join (
                                                    select mi.MaterialID,
                                                    coalesce(sum(case when ""Type""=0 then Amount else 0 end),0) InAmount,
                                                    coalesce(sum(case when ""Type""=1 and Status=2 then Amount else 0 end),0) OutAmount,
                                                    coalesce(sum(case when ""Type""=1 and Status=1 then Amount else 0 end),0) LockedAmount
                                                    from MaterialInOut mi
                                                    where mi.Customer=@Customer");
            List<DbParameter> parms = new List<DbParameter>();
            parms.Add(CreateParameter("@Customer",DbType.Int32,customer));

            // Closes the subquery, so the optional keyword condition below joins the on clause,
            // where the alias m is in scope.
            builder.Append("  group by mi.MaterialID) ms on m.MaterialID=ms.MaterialID");

            if (!string.IsNullOrEmpty(keyword))
            {
                // Same trimmed substring match as in GetMaterialList.
                builder.Append(" and m.Name like @Keyword");
                parms.Add(CreateParameter("@Keyword", DbType.String, "%" + keyword.Trim() + "%"));
            }

            try
            {
                DalTemplate.ExecuteReader(reader =>
                {
                    while (reader.Read())
                    {
                        Model.Material material = new Model.Material();
                        Fill(reader, material);
                        list.Add(material);
                    }

                }, FormatSql(builder.ToString()), parms.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询客户的材料列表失败");
            }

            return list;
        }

        /// <summary>
        /// 刷新材料的库存量
        /// </summary>
        public int UpdateMaterialStock(int materialID, long stock, long lockedStock)
        {
            // Both values replace the stored ones outright rather than adjusting them, so the
            // caller passes the new totals.
            string sqlString = "update Material set Stock=@Stock,LockedStock=@LockedStock where MaterialID=@MaterialID";

            DbParameter[] parms = new DbParameter[]{
                CreateParameter("@MaterialID",DbType.Int32,materialID)
                ,CreateParameter("@Stock",DbType.Int64,stock)
                ,CreateParameter("@LockedStock",DbType.Int64,lockedStock)
            };

            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sqlString), parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "刷新材料的库存量失败");
            }
        }
       
        #region 内部函数

        /// <summary>
        /// Spec and Type are read back as the OpenSizeSpec and MaterialType enums, while inserts
        /// and updates write them through Int32 parameters.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, Model.Material material)
        {
            material.MaterialID = reader.GetInt("MaterialID");
            material.Name = reader.GetString("Name");
            material.Unit = reader.GetString("Unit");
            material.ProcessPrice = reader.GetDecimal("ProcessPrice");
            material.Stock = reader.GetLong("Stock");
            material.LockedStock = reader.GetLong("LockedStock");
            material.Spec = reader.Get<OpenSizeSpec>("Spec");
            material.GM = reader.GetDouble("GM");
            material.TPrice = reader.GetDecimal("TPrice");
            material.Width = reader.GetInt("Width");
            material.Height = reader.GetInt("Height");
            material.Type = reader.Get<MaterialType>("Type");
        }


        #endregion
    }
}
