/*
 * Provides business operations for post-processing records, delegating to PostProcessDal and
 * passing exceptions from each data call through the inherited HandleException with a fixed
 * message. Single-record deletes and updates treat a non-positive affected count as failure. The
 * list overload of UpdatePostProcess makes the stored records of one processing ID match a
 * supplied list by calling the single-record add, update and delete methods inside one transaction
 * scope.
 */
using System;
using Printery.Model;
using Dal;
using System.Collections.Generic;
using Printery.Common.Exceptions;
using Torravio.Common.Data.Transaction;

namespace Bll
{
    public class PostProcessBll : Printery.Bll.BaseBll
    {
        private PostProcessDal postDal = Printery.IDal.DalFactory.GetDal<PostProcessDal>();

        /// <summary>
        /// 添加后加工
        /// </summary>
        /// <param name="post"></param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        public void AddPostProcess(PostProcess post)
        {
            try
            {
                postDal.AddPostProcess(post);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加后加工失败");
            }
        }
        /// <summary>
        /// 删除后加工
        /// </summary>
        /// <param name="postID"></param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        /// <exception cref="ExceptionWithErrorId: DeleteObjNoFind"></exception>
        public void DeletePostProcess(int postID)
        {
            try
            {
                // A non-positive count means nothing was deleted; the BllException is caught below
                // and rethrown through HandleException.
                if (postDal.DeletePostProcess(postID) <= 0)
                {
                    throw new BllException("删除后加工失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除后加工失败");
            }
        }
        /// <summary>
        /// 更新后加工
        /// </summary>
        /// <param name="post"></param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        /// <exception cref="ExceptionWithErrorId: UpdateObjNoFind"></exception>
        public void UpdatePostProcess(PostProcess post)
        {
            try
            {
                if (postDal.UpdatePostProcess(post) <= 0)
                {
                    throw new BllException("修改后加工失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改后加工失败");
            }
        }

        public void UpdatePostProcess(int processingID, List<PostProcess> posts)
        {
            // Existing records are loaded before the scope opens; each one matched below is
            // removed from this list, so whatever remains afterwards is deleted.
            var old = GetPostProcessByProcessing(processingID);
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (var p in posts)
                {
                    // Matching is by PostProcessID only, so an incoming record whose ID is not
                    // among the stored ones is treated as new. A stored record is removed once
                    // matched, so a second incoming record with the same ID is also added as new.
                    int index = old.FindIndex(o => o.PostProcessID == p.PostProcessID);
                    if (index >= 0)
                    {
                        UpdatePostProcess(p);
                        old.RemoveAt(index);
                    }
                    else
                    {
                        // New records are attached to this processing ID before insertion,
                        // replacing whatever value they carried.
                        p.Processing = processingID;
                        AddPostProcess(p);
                    }
                }
                // Example: stored IDs 1, 2, 3 and incoming IDs 2 and 0 update 2, add 0, and leave
                // 1 and 3 here to be deleted.
                foreach (var p in old)
                {
                    DeletePostProcess(p.PostProcessID);
                }
                // Reached only when every add, update and delete above returned without throwing;
                // if any of them throws, the scope is left without Complete.
                scope.Complete();
            }
        }

        /// <summary>
        ///  获取后加工
        /// </summary>
        /// <param name="postID"></param>
        /// <returns></returns>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        public PostProcess GetPostProcess(int postID)
        {
            try
            {
                return postDal.GetPostProcess(postID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取后加工失败");
            }
        }
        /// <summary>
        /// 根据报价单获取后加工列表
        /// </summary>
        /// <param name="processingID"></param>
        /// <exception cref="ExceptionWithErrorId: TableDBerror"></exception>
        /// <exception cref="ExceptionWithErrorId: NoBaseObject"></exception>
        public List<PostProcess> GetPostProcessByProcessing(int processingID)
        {
            try
            {
                return postDal.GetPostProcessByProcessing(processingID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据报价单获取后加工列表失败");
            }
        }
    }
}
