/*
 * Stores and reads Comrade rows through DalTemplate, building parameterised SQL for one insert,
 * one update, one delete and several lookups. Every method wraps its database call in try/catch
 * and throws whatever HandleException returns for the caught exception plus a method-specific
 * message. All reads map rows through Fill, which copies columns by name onto a new Comrade, so
 * its column names must match those written by AddComrade and UpdateComrade. Lists are filled
 * inside the reader callback and returned after it, while single lookups return null when no row
 * matches.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using System.Data;
using Printery.Model;
using Torravio.Common;
using Torravio.Common.Data;
using Printery.Dal;
using System.Data.OleDb;
using System.Data.Common;

namespace Dal
{
    /// <summary>
    /// Holds no fields of its own; each method builds its SQL text and parameter array afresh, so
    /// calls share no state.
    /// </summary>
    public class ComradeDal : BaseDal
    {
        #region Create
        /// <summary>
        /// 添加往来单位
        /// </summary>
        /// <param name="comrade"></param>
        public void AddComrade(Comrade comrade)
        {
            // The key comes from GetGenerateID before the insert, so the row and the object share
            // one ID; a failed insert can still use up that ID.
            int comradeID = GetGenerateID("Comrade");
            // The column list and the values list name the same thirteen columns in the same
            // order, including Type, which UpdateComrade never changes afterwards.
            string sql = @"insert into Comrade(ComradeID,Name,Type,Address,Linkman,Tel,OtherLink,Email,PayMode,MaterialFeeRatio,FeeRatio,Expenditure,ConsignMode)
                            values(@ComradeID,@Name,@Type,@Address,@Linkman,@Tel,@OtherLink,@Email,@PayMode,@MaterialFeeRatio,@FeeRatio,@Expenditure,@ConsignMode);
                            ";
            // Type, PayMode and ConsignMode, which Fill reads back as enums, are bound as
            // DbType.Int32, and Expenditure is bound as Decimal.
            DbParameter[] parameters = new DbParameter[]
            {
                CreateParameter("@ComradeID",DbType.Int32,comradeID),
                CreateParameter("@Name",DbType.String, comrade.Name),
                CreateParameter("@Type",DbType.Int32, comrade.Type),
                CreateParameter("@Address",DbType.String,  comrade.Address),
                CreateParameter("@Linkman",DbType.String, comrade.Linkman),
                CreateParameter("@Tel",DbType.String, comrade.Tel),
                 CreateParameter("@OtherLink",DbType.String, comrade.OtherLink),
                CreateParameter("@Email",DbType.String, comrade.Email),
                CreateParameter("@PayMode",DbType.Int32, comrade.PayMode),
                CreateParameter("@MaterialFeeRatio",DbType.Int32,  comrade.MaterialFeeRatio),
                CreateParameter("@FeeRatio",DbType.Int32,comrade.FeeRatio),
                CreateParameter("@Expenditure",DbType.Decimal, comrade.Expenditure),
                 CreateParameter("@ConsignMode",DbType.Int32,comrade.ConsignMode)
             };
            try
            {
                // The value ExecuteScalar returns is not used; reaching the next line without an
                // exception is what marks the insert as done.
                DalTemplate.ExecuteScalar(FormatSql(sql), parameters);
                // The ID is copied onto the object only after the insert call returns, so on
                // failure comrade.ComradeID keeps whatever value it had before.
                comrade.ComradeID = comradeID;
            }
            catch (Exception ex)
            {
                // The throw applies to the object HandleException returns, so this catch always
                // ends by throwing and never falls through to a normal return.
                throw HandleException(ex, "添加往来单位失败");
            }
        }
        #endregion
        #region Edit
        /// <summary>
        /// 删除往来单位
        /// </summary>
        /// <param name="comradeID"></param>
        /// <returns></returns>
        public int DeleteComrade(int comradeID)
        {
            string sql = "delete from Comrade where ComradeID=@ComradeID";
            DbParameter[] parameters = new DbParameter[]
            {
                CreateParameter("@ComradeID",DbType.Int32,comradeID)
            };
            try
            {
                // Returns the affected-row count from ExecuteNonQuery, so 0 means no row had that
                // ID and the caller can detect it.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除往来单位失败");
            }
        }
        /// <summary>
        /// 修改往来信息
        /// </summary>
        /// <param name="comrade"></param>
        /// <returns></returns>
        public int UpdateComrade(Comrade comrade)
        {
            // Type is not in the SET list, so a comrade keeps the type it was inserted with;
            // ComradeID only selects the row and is never changed.
            string sql = "update Comrade set Name=@Name,Address=@Address,Linkman=@Linkman,Tel=@Tel,OtherLink=@OtherLink,Email=@Email," +
                "PayMode=@PayMode,MaterialFeeRatio=@MaterialFeeRatio,FeeRatio=@FeeRatio,Expenditure=@Expenditure,ConsignMode=@ConsignMode where ComradeID=@ComradeID";
            DbParameter[] parameters = new DbParameter[]
             {
                CreateParameter("@ComradeID",DbType.Int32, comrade.ComradeID),
                CreateParameter("@Name",DbType.String, comrade.Name),
                CreateParameter("@Address",DbType.String,  comrade.Address),
                CreateParameter("@Linkman",DbType.String, comrade.Linkman),
                CreateParameter("@Tel",DbType.String, comrade.Tel),
                 CreateParameter("@OtherLink",DbType.String, comrade.OtherLink),
                CreateParameter("@Email",DbType.String, comrade.Email),
                CreateParameter("@PayMode",DbType.Int32, comrade.PayMode),
                CreateParameter("@MaterialFeeRatio",DbType.Int32,  comrade.MaterialFeeRatio),
                CreateParameter("@FeeRatio",DbType.Int32,comrade.FeeRatio),
                CreateParameter("@Expenditure",DbType.Decimal, comrade.Expenditure),
                  CreateParameter("@ConsignMode",DbType.Int32,comrade.ConsignMode)
             };
            try
            {
                // Returns the affected-row count; 0 means no row with comrade.ComradeID was found.
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改往来单位失败");
            }
        }
        #endregion
        #region Read
        /// <summary>
        /// 获取往来单位
        /// </summary>
        /// <param name="comradeID"></param>
        /// <returns></returns>
        public Comrade GetComrade(int comradeID)
        {
            string sql = "select * from Comrade where ComradeID=@ComradeID";
            DbParameter[] parameters = new DbParameter[]
            {
                CreateParameter("@ComradeID",DbType.Int32,comradeID)
            };
            // Stays null unless the reader yields a row, so callers must handle a null result for
            // an unknown ID.
            Comrade comrade =null;
            try
            {
                DalTemplate.ExecuteReader(db =>
                {
                    // Uses if rather than while, so only the first returned row is mapped.
                    if (db.Read())
                    {
                        comrade = new Comrade();
                        Fill(db, comrade);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取往来单位信息失败");
            }
            return comrade;
        }
        /// <summary>
        /// 根据名称查询往来单位
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Comrade> GetComradeByName(string name, ComradeType? type)
        {
            List<Comrade> list = new List<Comrade>();
            // The 1=1 base lets each optional filter be appended with a leading " and" whichever
            // filters are present; with no name and no type every comrade is returned.
            StringBuilder sb = new StringBuilder("select * from Comrade c where 1=1");
            List<DbParameter> parameters = new List<DbParameter>();
            // The emptiness check runs before Trim, so a name of only spaces still adds the filter
            // and compares against an empty string; otherwise the match is exact, e.g. " abc "
            // matches only Name = "abc".
            if (!string.IsNullOrEmpty(name))
            {
                sb.Append(" and c.\"Name\"=@Name");
                parameters.Add(CreateParameter("@Name", DbType.String, name.Trim()));
            }
            if (type != null)
            {
                sb.Append(" and c.Type=@Type");
                // The nullable type is bound as one value, so only rows whose Type equals it are
                // kept, unlike the list methods, which expand the type through
                // EnumUtils.GetValues.
                parameters.Add(CreateParameter("@Type", DbType.Int32, type));
            }
            try
            {
                DalTemplate.ExecuteReader(db =>
                {
                    while (db.Read())
                    {
                        Comrade comrade = new Comrade();
                        Fill(db, comrade);
                        list.Add(comrade);
                    }
                }, FormatSql(sb.ToString()), parameters.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据名称获取往来单位失败");
            }
            return list;
        }
        /// <summary>
        /// 分页获取往来单位列表
        /// </summary>
        /// <returns></returns>
        public PageList<Comrade> GetComradeList(int pageIndex, int pageSize, string keyword, ComradeType? type)
        {
            // The page object is created with the requested index and size before the query, and
            // its RecordCount is set only after ExecutePager returns.
            PageList<Comrade> list = new PageList<Comrade>(pageIndex, pageSize);
            int recordCount = 0;
            // Holds only the from and where part; ExecutePager receives the column list "*" and
            // the order clause as separate arguments, so no select keyword belongs here.
            StringBuilder sb = new StringBuilder("from Comrade c where 1=1");
            List<DbParameter> parameters = new List<DbParameter>();
            if (!string.IsNullOrEmpty(keyword))
            {
                // One @Keyword parameter is used six times, so a row matches if any of Name,
                // Address, Linkman, Tel, OtherLink or Email contains the keyword.
                sb.Append(" and(" +
                    " c.Name like @Keyword" +
                    " or c.Address like @Keyword" +
                    " or c.Linkman like @Keyword" +
                    " or c.Tel like @Keyword" +
                    " or c.OtherLink like @Keyword" +
                    " or c.Email like @Keyword)");
                // Wraps the trimmed keyword in % for a contains-match, e.g. "  ink " becomes
                // "%ink%".
                parameters.Add(CreateParameter("@Keyword", DbType.String, "%" + keyword.Trim() + "%"));
            }
            if (type != null)
            {
                // Starting the group with 1=2 makes the appended " or c.Type=..." terms the only
                // way to match; if GetValues yields no values, the group stays false and no rows
                // come back.
                sb.Append(" and(1=2");
                ComradeType[] types = EnumUtils.GetValues<ComradeType>(type.Value);
                for (int i = 0; i < types.Length; i++)
                {
                    ComradeType t = types[i];
                    // The name is "@Type" followed by the enum value's text, giving one distinct
                    // placeholder per value yielded by GetValues.
                    string paramName = "@Type" + t;
                    sb.Append(" or c.Type=" + paramName);
                    parameters.Add(CreateParameter(paramName, DbType.Int32, t));
                }
                sb.Append(")");
            }
            try
            {
                // Rows are sorted by ComradeID descending, so the highest IDs come first;
                // recordCount is passed by ref and its value after the call becomes
                // list.RecordCount.
                DalTemplate.ExecutePager(db =>
                {
                    while (db.Read())
                    {
                        Comrade comrade = new Comrade();
                        Fill(db, comrade);
                        list.Add(comrade);
                    }
                }, "*", FormatSql(sb.ToString()), FormatSql("order by ComradeID desc"),
                ref recordCount, pageIndex, pageSize, parameters.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询往来单位列表失败");
            }
            list.RecordCount = recordCount;
            return list;
        }
        /// <summary>
        /// 获取往来单位列表
        /// </summary>
        /// <returns></returns>
        public List<Comrade> GetComradeList(int? top, string keyword, ComradeType? type)
        {
            List<Comrade> list = new List<Comrade>();
            // Only Name is searched by keyword here, unlike the paged overload, which also
            // searches the address and contact columns.
            StringBuilder sb = new StringBuilder("select  * from Comrade c where 1=1");
            List<DbParameter> parameters = new List<DbParameter>();
            if (!string.IsNullOrEmpty(keyword))
            {
                sb.Append(" and c.Name like @Keyword");
                parameters.Add(CreateParameter("@Keyword", DbType.String, "%" + keyword.Trim() + "%"));
            }
            if (type != null)
            {
                // Same 1=2 group as the paged overload: each value from GetValues adds one " or
                // c.Type=@Type..." term with its own parameter.
                sb.Append(" and(1=2");
                ComradeType[] types = EnumUtils.GetValues<ComradeType>(type.Value);
                foreach (ComradeType t in types)
                {
                    string paramName = "@Type" + t;
                    sb.Append(" or c.Type=" + paramName);
                    parameters.Add(CreateParameter(paramName, DbType.Int32, t));
                }
                sb.Append(")");
            }
            if (top != null)
            {
                // The ROWS clause is appended last, after every where condition, and caps the
                // result at top rows; there is no order by, so which rows fall within the cap is
                // left to the database. With top null every match is returned.
                sb.Append(" rows 1 to " + top);
            }
            try
            {
                DalTemplate.ExecuteReader(db =>
                {
                    while (db.Read())
                    {
                        Comrade comrade = new Comrade();
                        Fill(db, comrade);
                        list.Add(comrade);
                    }
                }, FormatSql(sb.ToString()), parameters.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询往来单位列表失败");
            }
            return list;
        }
        /// <summary>
        /// 获取往来单位列表
        /// </summary>
        /// <returns></returns>
        public List<Comrade> GetComradeList(ComradeType? type)
        {
            List<Comrade> list = new List<Comrade>();
            // Same type filter as the other list overloads, without keyword or row limit; a null
            // type returns every comrade.
            StringBuilder sb = new StringBuilder("select * from Comrade c where 1=1");
            List<DbParameter> parameters = new List<DbParameter>();
            if (type != null)
            {
                sb.Append(" and(1=2");
                ComradeType[] types = EnumUtils.GetValues<ComradeType>(type.Value);
                foreach (ComradeType t in types)
                {
                    string paramName = "@Type" + t;
                    sb.Append(" or c.Type=" + paramName);
                    parameters.Add(CreateParameter(paramName, DbType.Int32, t));
                }
                sb.Append(")");
            }
            try
            {
                DalTemplate.ExecuteReader(db =>
                {
                    while (db.Read())
                    {
                        Comrade comrade = new Comrade();
                        Fill(db, comrade);
                        list.Add(comrade);
                    }
                }, FormatSql(sb.ToString()), parameters.ToArray());
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询往来单位列表失败");
            }
            return list;
        }
        #endregion
        #region Help
        /// <summary>
        /// 填充往来单位
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="comrade"></param>
        protected void Fill(DataReaderWrapper reader, Comrade comrade)
        {
            // Reads each column written by AddComrade, by name; Type, PayMode and ConsignMode are
            // converted back to their enum types through Get<T>.
            comrade.ComradeID = reader.GetInt("ComradeID");
            comrade.Name = reader.GetString("Name");
            comrade.Type = reader.Get<ComradeType>("Type");
            comrade.Address = reader.GetString("Address");
            comrade.Linkman = reader.GetString("Linkman");
            comrade.Tel = reader.GetString("Tel");
            comrade.OtherLink = reader.GetString("OtherLink");
            comrade.Email = reader.GetString("Email");
            comrade.PayMode = reader.Get<ComradePayMode>("PayMode");
            comrade.MaterialFeeRatio = reader.GetInt("MaterialFeeRatio");
            comrade.FeeRatio = reader.GetInt("FeeRatio");
            comrade.Expenditure = reader.GetDecimal("Expenditure");
            comrade.ConsignMode = reader.Get<ConsignMode>("ConsignMode");
        }
        #endregion
    }

}
