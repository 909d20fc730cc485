/*
 * Wraps the material data-access object with business rules. New and updated materials either get
 * their size fixed from the open-size spec when they are paper, or have both price fields zeroed
 * otherwise, before the row is written. Each data call sits in a try block whose catch throws
 * whatever HandleException returns for the exception and a fixed message, so a BllException raised
 * inside the block for a zero row count also passes through HandleException.
 * UpdateMaterialWithPrice runs UpdateMaterial and then UpdateMaterialPrice inside one
 * TransactionScope, so the two writes succeed or are rolled back together.
 */
using System;
using System.Collections.Generic;
using Printery.Bll;
using Printery.Model;
using Printery.IDal;
using Printery.Common.Exceptions;
using Torravio.Common.Data.Transaction;

namespace Bll
{
    public class MaterialBll : BaseBll
    {
        /// <summary>
        /// One data-access instance per MaterialBll object, taken from DalFactory when the object
        /// is built.
        /// </summary>
        private Dal.MaterialDal materialDal = DalFactory.GetDal<Dal.MaterialDal>();

        /// <summary>
        /// A new material always starts with zero stock and zero locked stock, whatever the caller
        /// passed, and the caller's object is changed in place.
        /// </summary>
        public void AddMaterial(Material material)
        {
            material.LockedStock = 0;
            material.Stock = 0;

            // Paper materials take their height and width from the chosen spec: Big (大度) gives 889 by
            // 1194 and 正度 gives 787 by 1092. Any other spec keeps the caller's size.
            if (material.Type == MaterialType.Paper)
            {
                if (material.Spec == OpenSizeSpec.Big)
                {
                    material.Height = 889;
                    material.Width = 1194;
                }
                else if (material.Spec == OpenSizeSpec.Normal)
                {
                    material.Height = 787;
                    material.Width = 1092;
                }
            }
            else
            {
                // Non-paper materials have both TPrice and ProcessPrice forced to 0, so only paper
                // keeps a price entered by the caller.
                material.TPrice = 0;
                material.ProcessPrice = 0;
            }

            try
            {
                materialDal.AddMaterial(material);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加材料失败");
            }
        }

        public void DeleteMaterial(int materialID)
        {
            try
            {
                // A row count of zero or less means no material had that ID; the BllException
                // thrown here is caught just below and goes through HandleException with the same
                // message.
                if (materialDal.DeleteMaterial(materialID) <= 0)
                {
                    throw new BllException("删除材料失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除材料失败");
            }
        }

        public void UpdateMaterial(Material material)
        {
            // Applies the same size and price rules as AddMaterial, but leaves the stock fields
            // alone.
            if (material.Type == MaterialType.Paper)
            {
                if (material.Spec == OpenSizeSpec.Big)
                {
                    material.Height = 889;
                    material.Width = 1194;
                }
                else if (material.Spec == OpenSizeSpec.Normal)
                {
                    material.Height = 787;
                    material.Width = 1092;
                }
            }
            else
            {
                // Because ProcessPrice is zeroed here for non-paper materials,
                // UpdateMaterialWithPrice then writes a price of 0 for them.
                material.TPrice = 0;
                material.ProcessPrice = 0;
            }

            try
            {
                if (materialDal.UpdateMaterial(material) <= 0)
                {
                    throw new BllException("修改材料失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改材料失败");
            }
        }

        public void UpdateMaterialWithPrice(Material material)
        {
            // If either update throws, Complete is skipped and disposing the scope rolls back both
            // writes.
            using (TransactionScope ts = new TransactionScope())
            {
                UpdateMaterial(material);
                // Reads ProcessPrice after UpdateMaterial has run, so it sees the value as that
                // method left it.
                UpdateMaterialPrice(material.MaterialID, material.ProcessPrice);

                ts.Complete();
            }
        }

        public Material GetMaterial(int materialID)
        {
            try
            {
                // Returns whatever the data layer gives, including null for an unknown ID;
                // PartBll's open-size check treats that null as an invalid material.
                return materialDal.GetMaterial(materialID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取材料失败");
            }
        }

        public List<Material> GetMaterialList(string keyword, bool? hasStock, MaterialType? type)
        {
            try
            {
                return materialDal.GetMaterialList(keyword, hasStock, type);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询材料列表失败");
            }
        }

        public List<Material> GetCustomerMaterialList(string keyword, int customer)
        {
            try
            {
                return materialDal.GetCustomerMaterialList(keyword, customer);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询客户的材料列表失败");
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can set stock; both counts are written in one
        /// call, and a zero row count is reported as a failure.
        /// </summary>
        internal void UpdateMaterialStock(int materialID, long stock, long lockedStock)
        {
            try
            {
                if (materialDal.UpdateMaterialStock(materialID, stock, lockedStock) <= 0)
                {
                    throw new BllException("修改材料的库存量失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改材料的库存量失败");
            }
        }

        internal void UpdateMaterialPrice(int materialID, decimal price)
        {
            try
            {
                if (materialDal.UpdateMaterialPrice(materialID, price) <= 0)
                {
                    throw new BllException("修改材料的价格失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改材料的价格失败");
            }
        }
        public void RefreshMaterialStock(int materialID)
        {
        }
    }
}
