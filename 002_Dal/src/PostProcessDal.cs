/*
 * Persists PostProcess objects in the PostProcess table: insert, delete by key, update, fetch by
 * key, and fetch all rows for one Processing value. Inserts take a key from GetGenerateID and
 * write it into the object only after the statement succeeds. Both read methods share Fill to map
 * columns, which includes turning the Int16 HasError column back into a bool through
 * GetBoolFromInt. Failures are rethrown as whatever HandleException returns for the given message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Printery.Dal;
using Printery.Model;
using Torravio.Common.Data;
using System.Data.Common;
using System.Data;

namespace Dal
{
    public class PostProcessDal : BaseDal
    {
        public void AddPostProcess(PostProcess post)
        {
            // The key is generated before the insert and bound as @PostProcessID, so the row's ID
            // is fixed before the statement runs.
            int generateID = GetGenerateID("PostProcess");

            string sql = @"insert into PostProcess(PostProcessID,PostProcessType,Processing,Fee,Data,FinalFee,FinalFeeRemark,CalculateLog,HasError)
                            values(@PostProcessID,@PostProcessType,@Processing,@Fee,@Data,@FinalFee,@FinalFeeRemark,@CalculateLog,@HasError);
                            ";

            // Fee and FinalFee are bound as Decimal and the three text fields as String. The bool
            // HasError is bound under DbType.Int16, matching how Fill reads it back with
            // GetBoolFromInt.
            DbParameter[] parameters = new[] 
                                        {
                                            CreateParameter("@PostProcessID",DbType.Int32,generateID),
                                            CreateParameter("@PostProcessType",DbType.Int32,post.PostProcessType),
                                            CreateParameter("@Processing",DbType.Int32,post.Processing),
                                            CreateParameter("@Fee",DbType.Decimal,post.Fee),
                                            CreateParameter("@Data",DbType.String,post.Data),
                                            CreateParameter("@FinalFee",DbType.Decimal,post.FinalFee),
                                            CreateParameter("@FinalFeeRemark",DbType.String,post.FinalFeeRemark),
                                            CreateParameter("@CalculateLog",DbType.String,post.CalculateLog),
                                            CreateParameter("@HasError",DbType.Int16,post.HasError),
                                            
                                        };

            // PostProcessID is assigned only after ExecuteScalar returns. If it throws, the object
            // keeps its previous ID and the generated key goes unused.
            try
            {
                //执行新增
                DalTemplate.ExecuteScalar(FormatSql(sql), parameters);

                //设置新增后的ID
                post.PostProcessID = generateID;
            }
            catch (Exception ex) { throw HandleException(ex, "添加后加工失败"); }
        }

        /// <summary>
        /// Returns ExecuteNonQuery's result unchanged; the method itself does not check whether any
        /// row had this key.
        /// </summary>
        public int DeletePostProcess(int postID)
        {
            string sql = @"delete from PostProcess where PostProcessID=@PostProcessID";

            DbParameter[] parameters = new[] { CreateParameter("@PostProcessID", DbType.Int32, postID) };
            try
            {
                //执行删除，并返回结果
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "删除后加工失败"); }
        }

        /// <summary>
        /// Processing is absent from the SET list, so an update never moves a row to another
        /// Processing. The row is located by post.PostProcessID, which must already hold a stored
        /// key.
        /// </summary>
        public int UpdatePostProcess(PostProcess post)
        {
            string sql = @"update PostProcess set PostProcessType=@PostProcessType,Fee=@Fee,Data=@Data,FinalFee=@FinalFee,FinalFeeRemark=@FinalFeeRemark,CalculateLog=@CalculateLog,HasError=@HasError where PostProcessID=@PostProcessID";

            DbParameter[] parameters = new[] 
                                        {
                                            CreateParameter("@PostProcessID",DbType.Int32,post.PostProcessID),
                                            CreateParameter("@PostProcessType",DbType.Int32,post.PostProcessType),
                                            CreateParameter("@Fee",DbType.Decimal,post.Fee),
                                            CreateParameter("@Data",DbType.String,post.Data),
                                            CreateParameter("@FinalFee",DbType.Decimal,post.FinalFee),
                                            CreateParameter("@FinalFeeRemark",DbType.String,post.FinalFeeRemark),
                                            CreateParameter("@CalculateLog",DbType.String,post.CalculateLog),
                                            CreateParameter("@HasError",DbType.Int16,post.HasError),

                                        };

            try
            {
                //执行修改并返回结果
                return DalTemplate.ExecuteNonQuery(FormatSql(sql), parameters);

            }
            catch (Exception ex) { throw HandleException(ex, "修改后加工失败"); }
        }

        /// <summary>
        /// Returns null when no row has this key, because post is only created after a successful
        /// Read.
        /// </summary>
        public PostProcess GetPostProcess(int postID)
        {
            string sql = @"select * from PostProcess where PostProcessID=@PostProcessID";
            DbParameter[] parameters = new[] { CreateParameter("@PostProcessID", DbType.Int32, postID) };

            PostProcess post = null;

            try
            {
                // The callback writes into the captured local post, which is returned once
                // ExecuteReader is done.
                DalTemplate.ExecuteReader((reader) =>
                {
                    if (reader.Read())
                    {
                        post = new PostProcess();
                        Fill(reader, post);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "获取后加工失败"); }
            return post;
        }

        /// <summary>
        /// Collects every row linked to one Processing value, in the order the reader returns them.
        /// An empty list means none exist.
        /// </summary>
        public List<PostProcess> GetPostProcessByProcessing(int processingID)
        {
            string sql = @"select * from PostProcess where Processing=@Processing";
            DbParameter[] parameters = new[] { CreateParameter("@Processing", DbType.Int32, processingID) };

            List<PostProcess> list = new List<PostProcess>();

            try
            {
                DalTemplate.ExecuteReader((reader) =>
                {
                    while (reader.Read())
                    {
                        PostProcess post = new PostProcess();
                        Fill(reader, post);
                        list.Add(post);
                    }
                }, FormatSql(sql), parameters);
            }
            catch (Exception ex) { throw HandleException(ex, "根据报价单获取后加工列表失败"); }

            return list;
        }


        /// <summary>
        /// Shared by both read methods, so these column names must match the table. HasError is
        /// read with GetBoolFromInt because it is stored as a number; Fee and FinalFee are read as
        /// decimals.
        /// </summary>
        protected void Fill(DataReaderWrapper reader, PostProcess post)
        {
            post.PostProcessID = reader.GetInt("PostProcessID");
            post.PostProcessType = reader.GetInt("PostProcessType");
            post.Processing = reader.GetInt("Processing");
            post.Fee = reader.GetDecimal("Fee");
            post.Data = reader.GetString("Data");
            post.FinalFee = reader.GetDecimal("FinalFee");
            post.FinalFeeRemark = reader.GetString("FinalFeeRemark");
            post.CalculateLog = reader.GetString("CalculateLog");
            post.HasError = reader.GetBoolFromInt("HasError");
        }
    }
}
