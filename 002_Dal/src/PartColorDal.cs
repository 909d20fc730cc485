/*
 * Reads and writes rows of the PartColor table, one row per part and side, each holding the C, M,
 * Y and K flags, the Special and GoldSpecial texts and the Gold, Argent, HasSpecial and
 * HasGoldSpecial flags. Every method builds a parameterised SQL string, passes it through
 * FormatSql to DalTemplate, and on failure rethrows whatever HandleException returns, with a
 * message naming the operation. Flags are bound as Int16 parameters and come back through
 * GetBoolFromInt inside Fill, which both readers share to map a row onto a PartColor. The insert
 * takes its key from GetGenerateID, so the ID is known before the statement runs and is copied
 * onto the object afterwards.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Text;
using Torravio.Common.Data;
using Printery.Model;

namespace Dal
{
    //部件印刷颜色
    public class PartColorDal : Printery.Dal.BaseDal
    {
        /// <summary>
        /// 添加部件印刷颜色
        /// </summary>
        /// <param name="partColor"></param>
        public void AddPartColor(PartColor partColor)
        {
            // The key is produced before the insert rather than read back from the database, so
            // the same value can be bound as @PartColorID and then handed to the caller.
            int id = GetGenerateID("PartColor");
            string sql = @"insert into PartColor(PartColorID,Part,IsBack,C,M,Y,K,HasSpecial,Special,Gold,Argent,HasGoldSpecial,GoldSpecial)
                            values(@PartColorID,@Part,@IsBack,@C,@M,@Y,@K,@HasSpecial,@Special,@Gold,@Argent,@HasGoldSpecial,@GoldSpecial);
                            ";
            // The declared length must equal the number of initialisers or the code does not
            // compile; here it is 13, one for each column in the insert, and each name must match
            // its placeholder in the SQL.
            DbParameter[] ps = new DbParameter[13]{
                CreateParameter("@PartColorID", DbType.Int32, id),
                CreateParameter("@Part", DbType.Int32, partColor.Part),
                CreateParameter("@IsBack", DbType.Int16, partColor.IsBack),
                CreateParameter("@C", DbType.Int16, partColor.C),
                CreateParameter("@M", DbType.Int16, partColor.M),
                CreateParameter("@Y", DbType.Int16, partColor.Y),
                CreateParameter("@K", DbType.Int16, partColor.K),
                CreateParameter("@HasSpecial", DbType.Int16, partColor.HasSpecial),
                CreateParameter("@Special", DbType.String, partColor.Special),
                CreateParameter("@Gold", DbType.Int16, partColor.Gold),
                CreateParameter("@Argent", DbType.Int16, partColor.Argent),
                CreateParameter("@HasGoldSpecial", DbType.Int16, partColor.HasGoldSpecial),
                CreateParameter("@GoldSpecial", DbType.String, partColor.GoldSpecial)
            };
            try
            {
                DalTemplate.ExecuteScalar(FormatSql(sql), ps);
                // The ID is written back only after the statement returns; if it throws, the
                // object keeps whatever PartColorID it had before.
                partColor.PartColorID = id;
            }
            catch (Exception ex)
            {
                // The exception returned by HandleException is what the caller sees, so the
                // original error reaches it only through that wrapper.
                throw HandleException(ex, "添加部件印刷颜色失败");
            }
        }

        /// <summary>
        /// 修改部件印刷颜色
        /// </summary>
        /// <param name="partColor"></param>
        /// <returns></returns>
        public int UpdatePartColor(PartColor partColor)
        {
            // Part and IsBack are not in the SET list, so an update never moves a colour row to
            // another part or side; only the colour fields of the row keyed by PartColorID change.
            string sql = @"update PartColor set C=@C,M=@M,Y=@Y,K=@K,HasSpecial=@HasSpecial,Special=@Special,Gold=@Gold,Argent=@Argent,HasGoldSpecial=@HasGoldSpecial,GoldSpecial=@GoldSpecial where PartColorID=@PartColorID";
            DbParameter[] ps = new DbParameter[11]{
                CreateParameter("@PartColorID", DbType.Int32, partColor.PartColorID),
                CreateParameter("@C", DbType.Int16, partColor.C),
                CreateParameter("@M", DbType.Int16, partColor.M),
                CreateParameter("@Y", DbType.Int16, partColor.Y),
                CreateParameter("@K", DbType.Int16, partColor.K),
                CreateParameter("@HasSpecial", DbType.Int16, partColor.HasSpecial),
                CreateParameter("@Special", DbType.String, partColor.Special),
                CreateParameter("@Gold", DbType.Int16, partColor.Gold),
                CreateParameter("@Argent", DbType.Int16, partColor.Argent),
                CreateParameter("@HasGoldSpecial", DbType.Int16, partColor.HasGoldSpecial),
                CreateParameter("@GoldSpecial", DbType.String, partColor.GoldSpecial)
            };
            try
            {
                // The value from ExecuteNonQuery goes straight back to the caller, with no check
                // here on whether a row matched.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改部件印刷颜色失败");
            }
        }

        /// <summary>
        /// 删除部件印刷颜色
        /// </summary>
        /// <param name="partColorID"></param>
        /// <returns></returns>
        public int DeletePartColor(int partColorID)
        {
            string sql = @"delete from PartColor where PartColorID=@PartColorID";
            DbParameter[] ps = new DbParameter[1]{CreateParameter("@PartColorID", DbType.Int32, partColorID)};
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除部件印刷颜色失败");
            }
        }

        /// <summary>
        /// Deletes by the Part column rather than by key, so every colour row of that part goes in
        /// one statement, front and back alike; a part with no rows is not treated as an error.
        /// </summary>
        public int DeleteColorByPart(int partID)
        {
            string sql = @"delete from PartColor where Part=@Part";
            DbParameter[] ps = new DbParameter[1]{CreateParameter("@Part", DbType.Int32, partID)};
            try
            {
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除部件的印刷颜色失败");
            }
        }

        /// <summary>
        /// 获取部件印刷颜色
        /// </summary>
        /// <param name="partColorID"></param>
        /// <returns></returns>
        public PartColor GetPartColor(int partColorID)
        {
            string sql = @"select * from PartColor where PartColorID=@PartColorID";
            // Stays null when no row matches, and null is then what the caller gets back.
            PartColor partColor = null;
            DbParameter[] ps = new DbParameter[1]{CreateParameter("@PartColorID", DbType.Int32, partColorID)};

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (reader.Read())
                        {
                            partColor = new PartColor();
                            this.Fill(reader, partColor);
                        }
                    }, FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取部件印刷颜色失败");
            }

            return partColor;
        }

        public PartColor GetColorByPart(int partID, bool isBack)
        {
            // Selects one side of a part: isBack false picks the row whose IsBack is false, true
            // the other, bound as Int16 just as the insert writes it.
            string sql = @"select * from PartColor where Part=@Part and IsBack=@IsBack";
            PartColor partColor = null;
            DbParameter[] ps = new DbParameter[2]{
                CreateParameter("@Part", DbType.Int32, partID),
                CreateParameter("@IsBack", DbType.Int16, isBack)
            };

            try
            {
                DalTemplate.ExecuteReader(
                    delegate(DataReaderWrapper reader)
                    {
                        // If several rows share the part and side, only the first one the reader
                        // returns is used; none leaves the result null.
                        if (reader.Read())
                        {
                            partColor = new PartColor();
                            this.Fill(reader, partColor);
                        }
                    }, FormatSql(sql), ps);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据部件获取印刷颜色失败");
            }

            return partColor;
        }

        /// <summary>
        /// Maps columns by name from a select * row; both readers call it, so a renamed or dropped
        /// column breaks them together.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PartColor partColor)
        {
            partColor.PartColorID = reader.GetInt("PartColorID");
            partColor.Part = reader.GetInt("Part");
            // Flags are read with GetBoolFromInt, matching the Int16 parameters used when they are
            // written.
            partColor.IsBack = reader.GetBoolFromInt("IsBack");
            partColor.C = reader.GetBoolFromInt("C");
            partColor.M = reader.GetBoolFromInt("M");
            partColor.Y = reader.GetBoolFromInt("Y");
            partColor.K = reader.GetBoolFromInt("K");
            partColor.HasSpecial = reader.GetBoolFromInt("HasSpecial");
            // Special and GoldSpecial are the only text columns; the remaining colour fields are
            // flags.
            partColor.Special = reader.GetString("Special");
            partColor.Gold = reader.GetBoolFromInt("Gold");
            partColor.Argent = reader.GetBoolFromInt("Argent");
            partColor.HasGoldSpecial = reader.GetBoolFromInt("HasGoldSpecial");
            partColor.GoldSpecial = reader.GetString("GoldSpecial");
        }
    }
}
