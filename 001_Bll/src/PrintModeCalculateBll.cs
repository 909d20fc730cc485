/*
 * Manages print-mode cost formulas per machine and goes to the data layer on every call, with no
 * cache. UpdateMachineCalculate matches a machine's stored formulas against a new list by print
 * mode. It then calls the single-record delete, update and add methods below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Printery.IDal;
using Dal;
using Printery.Model;
using Printery.Common.Exceptions;

namespace Bll
{
    public class PrintModeCalculateBll : Printery.Bll.BaseBll
    {
        PrintModeCalculateDal mCalculateDal = DalFactory.GetDal<PrintModeCalculateDal>();

        public void AddPrintModeCalculate(PrintModeCalculate mCalculate)
        {
            try
            {
                mCalculateDal.AddPrintModeCalculate(mCalculate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加印刷方式费用计算公式失败");
            }
        }

        public void DeletePrintModeCalculate(int mCalculateID)
        {
            try
            {
                if (mCalculateDal.DeletePrintModeCalculate(mCalculateID) <= 0)
                    throw new BllException("删除印刷方式费用计算公式失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除印刷方式费用计算公式失败");
            }
        }

        public void UpdatePrintModeCalculate(PrintModeCalculate mCalculate)
        {
            try
            {
                if (mCalculateDal.UpdatePrintModeCalculate(mCalculate) <= 0)
                    throw new BllException("修改印刷方式费用计算公式失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改印刷方式费用计算公式失败");
            }
        }

        public void UpdateMachineCalculate(int machineID, List<PrintModeCalculate> l)
        {
            // GetRange copies the list so the RemoveAt calls below leave the caller's list intact.
            // The items themselves are shared, and their IDs get overwritten.
            List<PrintModeCalculate> oldList = GetPrintModeCalculateByMachine(machineID),
                newList = l.GetRange(0, l.Count);
            foreach (var a in oldList)
            {
                // Formulas are matched by PrintMode. For example, old modes {1,2} and new modes
                // {2,3} delete mode 1, update mode 2 under its stored ID, and add mode 3.
                int index = newList.FindIndex(t => t.PrintMode == a.PrintMode);
                if (index < 0)
                    DeletePrintModeCalculate(a.PrintModeCalculateID);
                else
                {
                    PrintModeCalculate m = newList[index];
                    // Reusing the stored ID makes the update hit the existing row instead of
                    // needing a delete and an add.
                    m.PrintModeCalculateID = a.PrintModeCalculateID;
                    UpdatePrintModeCalculate(m);
                    // Removing the match leaves only modes with no stored formula. It also stops a
                    // second old formula with the same mode from claiming the same item.
                    newList.RemoveAt(index);
                }
            }
            // Each step is a separate data-layer call, so an exception partway through leaves
            // earlier deletes and updates in place.
            foreach (var a in newList)
            {
                AddPrintModeCalculate(a);
            }
        }

        public PrintModeCalculate GetPrintModeCalculate(int mCalculateID)
        {
            try
            {
                return mCalculateDal.GetPrintModeCalculate(mCalculateID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取印刷方式费用计算公式失败");
            }
        }

        public PrintModeCalculate GetPrintModeCalculateByPrintModeMachine(int printMode, int machineID)
        {
            try
            {
                return mCalculateDal.GetPrintModeCalculateByPrintModeMachine(printMode, machineID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据印刷方式和机台获取费用计算公式失败");
            }
        }

        public List<PrintModeCalculate> GetPrintModeCalculateByMachine(int machineID)
        {
            try
            {
                return mCalculateDal.GetPrintModeCalculateByMachine(machineID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据机台获取印刷方式费用计算公式失败");
            }
        }
    }
}
