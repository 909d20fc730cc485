/*
 * Keeps print machines in a static list loaded once from the data layer, and answers all reads
 * from that list. Each write goes to the data layer first and is copied into the list only if it
 * succeeds.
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
    public class PrintMachineBll : Printery.Bll.BaseBll
    {
        PrintMachineDal machineDal = DalFactory.GetDal<PrintMachineDal>();

        public void InitCache()
        {
            GetPrintMachineCache();
        }

        //缓存
        static List<PrintMachine> cache = null;
        /// <summary>
        /// The cache is shared by all instances and stays null after a failed load, so the next
        /// call retries.
        /// </summary>
        List<PrintMachine> GetPrintMachineCache()
        {
            if (cache == null) //没数据就从数据库加载一遍
            {
                try
                {
                    cache = machineDal.GetAllPrintMachine();
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "初始化机台缓存失败");
                }
            }
            return cache;
        }

        public void AddPrintMachine(PrintMachine machine)
        {
            try
            {
                machineDal.AddPrintMachine(machine);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加机台失败");
            }
            // The caller's object is stored as is, so later edits to it appear in the cache.
            GetPrintMachineCache().Add(machine);
        }

        public void DeletePrintMachine(int machineID)
        {
            try
            {
                // Deleting an ID that matches no row throws, and the cache is left unchanged.
                if (machineDal.DeletePrintMachine(machineID) <= 0)
                    throw new BllException("删除机台失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除机台失败");
            }
            GetPrintMachineCache().RemoveAll(d => d.PrintMachineID == machineID);
        }

        public void UpdatePrintMachine(PrintMachine machine)
        {
            try
            {
                if (machineDal.UpdatePrintMachine(machine) <= 0)
                    throw new BllException("修改机台失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改机台失败");
            }
            // The old entry is removed by ID before the new object is added, so the ID is not
            // listed twice. The entry moves to the end of the list.
            GetPrintMachineCache().RemoveAll(d => d.PrintMachineID == machine.PrintMachineID);
            GetPrintMachineCache().Add(machine);
        }

        public PrintMachine GetPrintMachine(int machineID)
        {
            return GetPrintMachineCache().FirstOrDefault(d => d.PrintMachineID == machineID);
        }

        public List<PrintMachine> GetAllPrintMachine()
        {
            // Returns the cache list itself, not a copy.
            return GetPrintMachineCache();
        }

    }
}
