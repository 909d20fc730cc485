/*
 * Inserts and reads rows of the Manuscript table, mapping each row onto a Manuscript through Fill.
 * Every method sends its SQL through FormatSql and DalTemplate, and any failure is rethrown as the
 * exception HandleException builds from the error and a message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using FirebirdSql.Data.FirebirdClient;
using Torravio.Common;
using Torravio.Common.Data;
using Printery.Model;
using Printery.Dal;


namespace Dal
{
    /// <summary>
    /// 稿件处理
    /// </summary>
    public class ManuscriptDal : BaseDal
    {
        public void AddManuscript(Manuscript manu)
        {
            // The key is taken from the caller's object as it is; no ID is generated here.
            string sqlString = @"insert into Manuscript(ManuscriptID,Name)
                            values(@ManuscriptID,@Name);
                            ";
            DbParameter[] parms = new DbParameter[]{
              CreateParameter("@ManuscriptID",DbType.String,manu.ManuscriptID)
                ,CreateParameter("@Name",DbType.String,manu.Name)
            };

            try
            {
                // ExecuteScalar runs the insert, and its return value is not used.
                DalTemplate.ExecuteScalar(FormatSql(sqlString), parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加稿件类型失败");
            }
        }

        public Manuscript GetManuscript(int manuscriptID)
        {
            // Stays null when no row has the given ID, so a missing manuscript yields null rather
            // than an exception.
            Manuscript manuscript = null;

            string sqlString = "select * from Manuscript where ManuscriptID=@ManuscriptID";
            DbParameter[] parms = new DbParameter[]{ 
                CreateParameter("@ManuscriptID",DbType.Int32,manuscriptID)
            };
          
            try
            {
                DalTemplate.ExecuteReader(reader =>
                    {
                        // Only the first row returned is read and mapped.
                        if (reader.Read())
                        {
                            manuscript = new Manuscript();
                            Fill(reader,manuscript);
                        }
                    }, FormatSql(sqlString), parms);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取稿件类型失败");
            }

            return manuscript;
        }

        public List<Manuscript> GetAllManuscript()
        {
            // Returned empty, not null, when the table has no rows.
            List<Manuscript> list = new List<Manuscript>();

            string sqlString = "select * from Manuscript";

            try
            {
                DalTemplate.ExecuteReader(reader =>
                    {
                        while (reader.Read())
                        {
                            Manuscript manuscript = new Manuscript();
                            Fill(reader, manuscript);
                            list.Add(manuscript);
                        }
                    }, FormatSql(sqlString));
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取稿件类型失败");
            }

            return list;
        }

        #region 内部函数

        /// <summary>
        /// Columns are read by name, so any query feeding this must return both ManuscriptID and
        /// Name.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, Manuscript manuscript)
        {
            manuscript.ManuscriptID = reader.GetInt("ManuscriptID");
            manuscript.Name = reader.GetString("Name");
        }

        #endregion
    }

}
