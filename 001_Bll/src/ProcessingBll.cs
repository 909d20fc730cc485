/*
 * Business rules for processing records, which are orders, templets or processing sheets told
 * apart by Type, with statuses Created, Processed, Delived and Cancelled. Updates, deletes and
 * status changes first load the stored row and check its type and status. They then run the
 * data-layer calls, and the child parts, templets or post-processes they touch, inside a
 * TransactionScope whose Complete is reached only after each step returns. Reads and counts pass
 * straight to the shared ProcessingDal, with failures mapped through HandleException. Sheet codes
 * are built here, and changes to templets raise the static TempletChanged event after the scope
 * ends.
 */
using System;
using System.Collections.Generic;
using Printery.Bll;
using Printery.Common.Exceptions;
using Printery.Model;
using Torravio.Common;
using Torravio.Common.Data.Transaction;

namespace Bll
{
    public class ProcessingBll : BaseBll
    {
        /// <summary>
        /// One data-access object per instance, used by every method here.
        /// </summary>
        private Dal.ProcessingDal processingDal = Printery.IDal.DalFactory.GetDal<Dal.ProcessingDal>();

        /// <summary>
        /// Static, so subscribers hear about templet adds, updates and deletes made through any
        /// ProcessingBll instance; it is raised with a null sender.
        /// </summary>
        public static event EventHandler TempletChanged;

        /// <summary>
        /// Inserts a new record with its parts and post-processes. Timestamps, IsPrinted and the
        /// Created status are overwritten here whatever the caller set, and p.Parts and
        /// p.PostProcesses must not be null because their Count is read.
        /// </summary>
        public void AddProcessing(Processing p)
        {
            // A positive PS plate amount needs a plate type chosen, and PSID 0 counts as none
            // chosen.
            if (p.PSAmount > 0 && p.PSID == 0)
                throw new BllException("请选择PS板类型");

            using (TransactionScope scope = new TransactionScope())
            {
                p.OrderTime = DateTime.Now;
                p.OperateTime = DateTime.Now;
                p.IsPrinted = false;
                p.Status = ProcessingStatus.Created;

                // Only processing sheets get a code. A top-level sheet gets the next eight-digit
                // number, and an add-in, whose AddinTo holds its parent's ID, gets the parent's
                // code with a letter suffix; orders and templets get an empty string.
                if (p.Type == ProcessingType.Processing)
                {
                    if (p.AddinTo == 0)
                    {
                        p.ProcessingCode = GetNextProcessingCode();
                    }
                    else
                    {
                        // The parent is checked first, so a missing parent fails with its own
                        // message before any code is derived from it.
                        Processing original = GetProcessing(p.AddinTo);
                        if (original == null)
                            throw new BllException("没找到原始报价单");
                        p.ProcessingCode = GetNextAddingProcessingCode(p.AddinTo);
                    }
                }
                else
                {
                    p.ProcessingCode = "";
                }

                try
                {
                    processingDal.AddProcessing(p);
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "添加报价单失败");
                }

                // Children are linked through p.ProcessingID as read after the insert, so they
                // must be added after it and in the same scope.
                if (p.Parts.Count > 0)
                {
                    PartBll partBll = BllFactory.GetBll<PartBll>();
                    foreach (Part part in p.Parts)
                    {
                        part.Processing = p.ProcessingID;
                        partBll.AddPart(part);
                    }
                }

                if (p.PostProcesses.Count > 0)
                {
                    PostProcessBll postProcessBll = BllFactory.GetBll<PostProcessBll>();
                    foreach (PostProcess postProcess in p.PostProcesses)
                    {
                        postProcess.Processing = p.ProcessingID;
                        postProcessBll.AddPostProcess(postProcess);
                    }
                }

                // The parent's add-in count is refreshed in the same scope; RefreshAddin throws
                // when no row is updated, so a vanished parent aborts the whole add.
                if (p.AddinTo > 0)
                {
                    RefreshAddin(p.AddinTo);
                }

                scope.Complete();
            }

            // Reached only when the scope block ended without a throw, so listeners are not told
            // about an add that failed.
            if (p.Type == ProcessingType.Templet)
            {
                OnTempletChanged();
            }
        }

        /// <summary>
        /// Saves the header, then hands the full part and post-process lists to their own business
        /// classes for this ID.
        /// </summary>
        public void UpdateProcessing(Processing p)
        {
            Processing old = GetProcessing(p.ProcessingID);
            if (old == null)
                throw new BllException("没找到相应的报价单");
            // Status rules are checked against the stored row, not the incoming one, and only
            // restrict processing sheets; orders and templets can be edited in any status.
            if (old.Type == ProcessingType.Processing && (old.Status == ProcessingStatus.Processed || old.Status == ProcessingStatus.Delived))
                throw new BllException("报价单“" + old.ProcessingCode + "”已加工，不能修改");
            if (old.Type == ProcessingType.Processing && old.Status == ProcessingStatus.Cancelled)
                throw new BllException("报价单已撤消，不能修改");

            using (TransactionScope scope = new TransactionScope())
            {
                PartBll partBll = BllFactory.GetBll<PartBll>();
                PostProcessBll postProcessBll = BllFactory.GetBll<PostProcessBll>();
                p.OperateTime = DateTime.Now;

                try
                {
                    // A zero row count is thrown as a BllException inside the try, and
                    // HandleException returns it unchanged instead of wrapping it again; the same
                    // holds for every such check below.
                    if (processingDal.UpdateProcessing(p) <= 0)
                        throw new BllException("修改报价单失败");
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "修改报价单失败");
                }

                partBll.UpdatePart(p.ProcessingID, p.Parts);
                postProcessBll.UpdatePostProcess(p.ProcessingID, p.PostProcesses);
                scope.Complete();
            }

            // The stored type, not p.Type, decides whether listeners are told.
            if (old.Type == ProcessingType.Templet)
            {
                OnTempletChanged();
            }
        }

        /// <summary>
        /// Removes a record and everything attached to it. Processed or delivered sheets are
        /// protected, while cancelled sheets, orders and templets can be deleted in any status.
        /// </summary>
        public void DeleteProcessing(int processingID)
        {
            Processing processing = GetProcessing(processingID);
            if (processing == null)
                throw new BllException("没找到相应的报价单");
            if (processing.Type == ProcessingType.Processing && (processing.Status == ProcessingStatus.Processed || processing.Status == ProcessingStatus.Delived))
                throw new BllException("报价单“" + processing.ProcessingCode + "”已加工，不能删除");

            using (TransactionScope scope = new TransactionScope())
            {
                // Parts, templets and post-processes are deleted one by one before the processing
                // row itself, all inside the same scope.
                PartBll partBll = BllFactory.GetBll<PartBll>();
                List<Part> parts = partBll.GetPartByProcessing(processingID);
                foreach (Part part in parts)
                {
                    partBll.DeletePart(part.PartID);
                }

                TempletBll templetBll = BllFactory.GetBll<TempletBll>();
                List<Templet> templets = templetBll.GetTempletByProcessing(processingID);
                foreach (Templet templet in templets)
                {
                    templetBll.DeleteTemplet(templet.TempletID);
                }

                PostProcessBll postProcessBll = BllFactory.GetBll<PostProcessBll>();
                List<PostProcess> postProcesses = postProcessBll.GetPostProcessByProcessing(processingID);
                foreach (PostProcess postProcess in postProcesses)
                {
                    postProcessBll.DeletePostProcess(postProcess.PostProcessID);
                }

                try
                {
                    if (processingDal.DeleteProcessing(processingID) <= 0)
                        throw new BllException("删除" + EnumUtils.GetName(processing.Type) + "失败");
                    // The parent's add-in count no longer includes this row; a parent already
                    // deleted is left alone.
                    if (processing.AddinTo > 0) processingDal.RefreshAddin(processing.AddinTo);
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "删除" + EnumUtils.GetName(processing.Type) + "失败");
                }

                scope.Complete();
            }

            if (processing.Type == ProcessingType.Templet)
            {
                OnTempletChanged();
            }
        }

        /// <summary>
        /// Cancels a processing sheet that is still waiting. Orders and templets are refused, as
        /// are sheets already processed, delivered or cancelled; the operator ID and current time
        /// go to the data layer with the change.
        /// </summary>
        public void CancellProcessing(int processingID, int operatorID)
        {
            Processing processing = GetProcessing(processingID);
            if (processing == null)
                throw new BllException("没找到相应的报价单");
            if (processing.Type != ProcessingType.Processing)
                throw new BllException(EnumUtils.GetName(processing.Type) + "不能撤消");
            if (processing.Status == ProcessingStatus.Processed || processing.Status == ProcessingStatus.Delived)
                throw new BllException("报价单“" + processing.ProcessingCode + "”已加工，不能撤消");
            if (processing.Status == ProcessingStatus.Cancelled)
                throw new BllException("报价单“" + processing.ProcessingCode + "”已发货，不能删除");

            using (TransactionScope scope = new TransactionScope())
            {
                PartBll partBll = BllFactory.GetBll<PartBll>();
                partBll.GetPartByProcessing(processingID);

                try
                {
                    if (processingDal.Cancell(processingID, operatorID, DateTime.Now) <= 0)
                        throw new BllException("撤消" + EnumUtils.GetName(processing.Type) + "失败");
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "撤消" + EnumUtils.GetName(processing.Type) + "失败");
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Turns a stored order into a processing sheet. It writes the type, then a fresh
        /// eight-digit code, then the rest of p, then the parts and post-processes, and each DAL
        /// step must affect at least one row. The stored status is not checked.
        /// </summary>
        public void OrderToProcessing(Processing p)
        {
            Processing old = GetProcessing(p.ProcessingID);
            if (old == null)
                throw new BllException("没找到相应的报价单");
            if (old.Type != ProcessingType.Order)
                throw new BllException("这不是报价单，不能转为报价单");

            // The code is taken before the scope opens and kept in p, so p carries the same code
            // that UpdateProcessingCode stores.
            p.ProcessingCode = GetNextProcessingCode();

            using (TransactionScope scope = new TransactionScope())
            {
                p.OperateTime = DateTime.Now;
                // OrderTime on p is reset to the moment of conversion.
                p.OrderTime = DateTime.Now;

                try
                {
                    if (processingDal.UpdateType(p.ProcessingID, ProcessingType.Processing) <= 0)
                        throw new BllException("修改报价单类型失败");
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "修改报价单类型失败");
                }

                try
                {
                    if (processingDal.UpdateProcessingCode(p.ProcessingID, p.ProcessingCode) <= 0)
                        throw new BllException("修改报价单编号失败");
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "修改报价单编号失败");
                }

                try
                {
                    if (processingDal.UpdateProcessing(p) <= 0)
                        throw new BllException("修改报价单失败");
                }
                catch (Exception ex)
                {
                    throw HandleException(ex, "修改报价单失败");
                }

                PartBll partBll = BllFactory.GetBll<PartBll>();
                partBll.UpdatePart(p.ProcessingID, p.Parts);
                PostProcessBll postProcessBll = BllFactory.GetBll<PostProcessBll>();
                postProcessBll.UpdatePostProcess(p.ProcessingID, p.PostProcesses);
                scope.Complete();
            }
        }

        /// <summary>
        /// Callers in this class treat a null result as not found.
        /// </summary>
        public Processing GetProcessing(int processingID)
        {
            try
            {
                return processingDal.GetProcessing(processingID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单失败");
            }
        }

        public Processing GetProcessingByCode(string processingCode)
        {
            try
            {
                return processingDal.GetProcessingByCode(processingCode);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单失败");
            }
        }

        public void SetPrinted(int processingID)
        {
            try
            {
                if (processingDal.SetPrinted(processingID, true) <= 0)
                    throw new BllException("设置已打印状态失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "设置已打印状态失败");
            }
        }

        /// <summary>
        /// Unlike the direct DAL call in DeleteProcessing, this throws when the data layer reports
        /// no updated row.
        /// </summary>
        public void RefreshAddin(int processingID)
        {
            try
            {
                if (processingDal.RefreshAddin(processingID) <= 0)
                    throw new BllException("更新附单数量失败");
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "更新附单数量失败");
            }
        }

        public List<Processing> GetAddin(int processingID)
        {
            try
            {
                return processingDal.GetAddin(processingID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取附单列表失败");
            }
        }

        public List<Processing> GetProcessingList(ProcessingType? type, ProcessingStatus? status, int? customer, bool? isPrinted, bool? isAddin, string name)
        {
            try
            {
                return processingDal.GetProcessingList(type, status, customer, isPrinted, isAddin, name);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单列表失败");
            }
        }

        public List<Processing> GetProcessingListForStat(int? customer, DateTime? beginOrderDate, DateTime? endOrderDate)
        {
            try
            {
                return processingDal.GetProcessingListForStat(customer, beginOrderDate, endOrderDate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取统计表的报价单列表失败");
            }
        }

        /// <summary>
        /// A customer's orders with add-ins excluded and an empty name filter.
        /// </summary>
        public List<Processing> GetCustomerOrder(int customer)
        {
            return GetProcessingList(ProcessingType.Order, null, customer, null, false, "");
        }

        /// <summary>
        /// All templets, with every other filter left null.
        /// </summary>
        public List<Processing> GetTempletList()
        {
            return GetProcessingList(ProcessingType.Templet, null, null, null, null, "");
        }

        public int GetProcessingCount(ProcessingType? type, ProcessingStatus? status, int? customer, bool? isPrinted, bool? isAddin)
        {
            try
            {
                return processingDal.GetProcessingCount(type, status, customer, isPrinted, isAddin);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单数量失败");
            }
        }

        public List<ProcessingFeeStat> GetProcessingFeeStat(int? customer, DateTime? beginOrderDate, DateTime? endOrderDate)
        {
            try
            {
                return processingDal.GetProcessingFeeStat(customer, beginOrderDate, endOrderDate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "查询报价单费用失败");
            }
        }

        /// <summary>
        /// First entry of the per-customer fee statistics, or null when the data layer returns
        /// none.
        /// </summary>
        public ProcessingFeeStat GetCustomerProcessingFeeStat(int customer, DateTime? beginOrderDate, DateTime? endOrderDate)
        {
            List<ProcessingFeeStat> stats = GetProcessingFeeStat(customer, beginOrderDate, endOrderDate);
            return stats.Count > 0 ? stats[0] : null;
        }

        /// <summary>
        /// Processing sheets still in Created status, with add-ins excluded.
        /// </summary>
        public int GetNotProcessCount()
        {
            return GetProcessingCount(ProcessingType.Processing, ProcessingStatus.Created, null, null, false);
        }

        /// <summary>
        /// Sheets already processed but not yet delivered, with add-ins excluded.
        /// </summary>
        public int GetNotDelivedCount()
        {
            return GetProcessingCount(ProcessingType.Processing, ProcessingStatus.Processed, null, null, false);
        }

        public PageList<Processing> GetProcessingList(int pageIndex, int pageSize, ProcessingType? type, ProcessingStatus? status, int? customer, bool? isPrinted, bool? isAddin, string keyword, DateTime? beginOrderDate, DateTime? endOrderDate, DateTime? beginConsignDate, DateTime? endConsignDate)
        {
            try
            {
                return processingDal.GetProcessingList(pageIndex, pageSize, type, status, customer, isPrinted, isAddin, keyword, beginOrderDate, endOrderDate, beginConsignDate, endConsignDate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单列表失败");
            }
        }

        public PageList<Processing> GetProcessingList(int pageIndex, int pageSize, string processCode)
        {
            try
            {
                return processingDal.GetProcessingList(pageIndex, pageSize, processCode);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "根据编号查询打工单失败");
            }
        }

        /// <summary>
        /// Moves a processing sheet to processed. Orders, templets and sheets already cancelled,
        /// processed or delivered are refused before the scope opens.
        /// </summary>
        public void SetProcessed(int processingID, int operatorID)
        {
            Processing processing = GetProcessing(processingID);
            if (processing == null)
                throw new BllException("没找到相应的报价单");
            if (processing.Type == ProcessingType.Order)
                throw new BllException("报价单不能设置为已加工");
            if (processing.Type == ProcessingType.Templet)
                throw new BllException("报价单模板不能设置为已加工");
            if (processing.Status == ProcessingStatus.Cancelled)
                throw new BllException("报价单已经取消，不能为已加工");
            if (processing.Status == ProcessingStatus.Processed)
                throw new BllException("报价单已经加工，不能再设置为已加工");
            if (processing.Status == ProcessingStatus.Delived)
                throw new BllException("报价单已经送货，不能再设置为已加工");

            using (TransactionScope scope = new TransactionScope())
            {
                if (processingDal.Processed(processingID, operatorID, DateTime.Now) <= 0)
                    throw new BllException("设置报价单为已加工失败");

                PartBll partBll = BllFactory.GetBll<PartBll>();
                partBll.GetPartByProcessing(processingID);
                scope.Complete();
            }
        }

        /// <summary>
        /// Records delivery. A sheet still in Created status is first marked processed by the same
        /// operator, so both steps are recorded; a processed sheet gets only the delivery stamp.
        /// </summary>
        public void SetDelived(int processingID, int operatorID)
        {
            Processing processing = GetProcessing(processingID);
            if (processing == null)
                throw new BllException("没找到相应的报价单");
            if (processing.Type == ProcessingType.Order)
                throw new BllException("报价单不能设置为已送货");
            if (processing.Type == ProcessingType.Templet)
                throw new BllException("报价单模板不能设置为已送货");
            if (processing.Status == ProcessingStatus.Cancelled)
                throw new BllException("报价单已经取消，不能设置为已送货");
            if (processing.Status == ProcessingStatus.Delived)
                throw new BllException("报价单已经送货，不能再设置为已送货");

            using (TransactionScope scope = new TransactionScope())
            {
                // processing.Status was read before the scope, so this check and the one below
                // both see Created even after Processed has run.
                if (processing.Status == ProcessingStatus.Created)
                {
                    if (processingDal.Processed(processingID, operatorID, DateTime.Now) <= 0)
                        throw new BllException("设置报价单为已完工失败");
                }

                if (processingDal.FactConsign(processingID, operatorID, DateTime.Now) <= 0)
                    throw new BllException("设置报价单为已交货失败");

                if (processing.Status == ProcessingStatus.Created)
                {
                    PartBll partBll = BllFactory.GetBll<PartBll>();
                    partBll.GetPartByProcessing(processingID);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Builds one row per calendar day, newest first, and fills each row from the order-time,
        /// finish-time and fact-consign-time statistics. The dates may come in either order: 3rd to
        /// 5th or 5th to 3rd both give rows for the 5th, 4th and 3rd. Days with no statistics keep
        /// their default amounts and fees.
        /// </summary>
        public List<ProcessingDayStat> GetProcessingDayStat(DateTime beginDate, DateTime endDate)
        {
            List<ProcessingDayStat> dayStats = new List<ProcessingDayStat>();
            List<ProcessingDaySortedStat> orderStats = null;
            List<ProcessingDaySortedStat> finishStats = null;
            List<ProcessingDaySortedStat> consignStats = null;
            List<MaterialWastageStat> wastageStats = null;
            DateTime firstDate = beginDate.Date;
            DateTime lastDate = endDate.Date;
            // The swap only shapes the day rows; the data layer still receives the arguments as
            // given.
            if (beginDate >= endDate)
            {
                firstDate = endDate.Date;
                lastDate = beginDate.Date;
            }

            try
            {
                orderStats = processingDal.GetOrderTimeDayStat(beginDate, endDate);
                finishStats = processingDal.GetFinishTimeDayStat(beginDate, endDate);
                consignStats = processingDal.GetFactConsignTimeDayStat(beginDate, endDate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单日统计失败");
            }

            // Walks back from the last day, so the list is newest first, and a single-day range
            // gives exactly one row.
            for (; firstDate <= lastDate; lastDate = lastDate.AddDays(-1))
            {
                dayStats.Add(new ProcessingDayStat { Date = lastDate });
            }

            foreach (ProcessingDayStat dayStat in dayStats)
            {
                // Matching uses exact DateTime equality, so a statistic lands in a row only when
                // its Day has no time of day.
                ProcessingDaySortedStat orderStat = orderStats.Find(s => s.Day == dayStat.Date);
                ProcessingDaySortedStat finishStat = finishStats.Find(s => s.Day == dayStat.Date);
                ProcessingDaySortedStat consignStat = consignStats.Find(s => s.Day == dayStat.Date);
                MaterialWastageStat wastageStat = wastageStats != null ? wastageStats.Find(s => s.Day == dayStat.Date) : null;

                if (orderStat != null)
                {
                    dayStat.OrderAmount = orderStat.Amount;
                    dayStat.OrderFee = orderStat.Fee;
                    dayStat.BargainFee = orderStat.BargainFee;
                }
                if (finishStat != null)
                {
                    dayStat.FinishAmount = finishStat.Amount;
                    dayStat.FinishFee = finishStat.Fee;
                }
                if (consignStat != null)
                {
                    dayStat.ConsignAmount = consignStat.Amount;
                    dayStat.ConsignFee = consignStat.Fee;
                }
                if (wastageStat != null)
                {
                    dayStat.PaperReject = wastageStat.PaperReject;
                    dayStat.PSReject = wastageStat.PSReject;
                    dayStat.PSAmountReject = wastageStat.PSAmountReject;
                    dayStat.Accessorial = wastageStat.Accessorial;
                }
            }

            return dayStats;
        }

        /// <summary>
        /// Runs the range form with the same date at both ends, which yields one row dated at
        /// midnight of that day.
        /// </summary>
        public ProcessingDayStat GetProcessingDayStat(DateTime date)
        {
            List<ProcessingDayStat> dayStats = GetProcessingDayStat(date, date);
            return dayStats.Count > 0 ? dayStats[0] : new ProcessingDayStat { Date = date };
        }

        public List<ProcessingDaySortedStat> GetProcessingOrderDayStat(DateTime beginDate, DateTime endDate)
        {
            try
            {
                return processingDal.GetOrderTimeDayStat(beginDate, endDate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取开单日期统计的报价单失败");
            }
        }

        /// <summary>
        /// Same shape as the day statistics, but with one row per month, newest first, filled only
        /// from order-time statistics matched by year and month.
        /// </summary>
        public List<ProcessingDayStat> GetProcessingMonthStat(DateTime beginDate, DateTime endDate)
        {
            List<ProcessingDayStat> monthStats = new List<ProcessingDayStat>();
            List<ProcessingDaySortedStat> orderStats = null;
            List<MaterialWastageStat> wastageStats = null;
            DateTime firstDate = beginDate.Date;
            DateTime lastDate = endDate.Date;
            if (beginDate >= endDate)
            {
                firstDate = endDate.Date;
                lastDate = beginDate.Date;
            }
            // Months are compared whole, so the first month counts whatever the two days are.
            firstDate = firstDate.AddDays(1 - firstDate.Day);

            try
            {
                orderStats = processingDal.GetOrderTimeMonthStat(beginDate, endDate);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取报价单月统计失败");
            }

            // Each row keeps lastDate's day of month and steps back one month. Example: 25 Mar to
            // 20 May gives 20 May, 20 Apr and 20 Mar; 20 Mar still qualifies because firstDate was
            // moved to 1 Mar, and 20 Feb ends the loop.
            for (; firstDate <= lastDate; lastDate = lastDate.AddMonths(-1))
            {
                monthStats.Add(new ProcessingDayStat { Date = lastDate });
            }

            foreach (ProcessingDayStat dayStat in monthStats)
            {
                ProcessingDaySortedStat orderStat = orderStats.Find(s => s.Day.Year == dayStat.Date.Year && s.Day.Month == dayStat.Date.Month);
                MaterialWastageStat wastageStat = wastageStats != null ? wastageStats.Find(s => s.Day.Year == dayStat.Date.Year && s.Day.Month == dayStat.Date.Month) : null;

                if (orderStat != null)
                {
                    dayStat.OrderAmount = orderStat.Amount;
                    dayStat.OrderFee = orderStat.Fee;
                    dayStat.BargainFee = orderStat.BargainFee;
                }
                if (wastageStat != null)
                {
                    dayStat.PaperReject = wastageStat.PaperReject;
                    dayStat.PSReject = wastageStat.PSReject;
                    dayStat.PSAmountReject = wastageStat.PSAmountReject;
                    dayStat.Accessorial = wastageStat.Accessorial;
                }
            }

            return monthStats;
        }

        /// <summary>
        /// Next top-level code is the data layer's maximum plus one, zero-padded to eight digits,
        /// so 41 gives "00000042"; numbers above 99999999 just print longer.
        /// </summary>
        private string GetNextProcessingCode()
        {
            int maxCode = 0;
            try
            {
                maxCode = processingDal.GetMaxCode();
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取最大编号失败");
            }
            maxCode++;
            return maxCode.ToString("D8");
        }

        /// <summary>
        /// Next add-in code for a parent. The first one is the parent's code plus "-A", such as
        /// "00000012-A". After that, the last character of the current maximum is bumped, giving
        /// "00000012-B", and once it is "Z" an "A" is appended, so "00000012-Z" becomes
        /// "00000012-ZA".
        /// </summary>
        private string GetNextAddingProcessingCode(int processingID)
        {
            string maxCode = null;
            try
            {
                maxCode = processingDal.GetMaxAddingProcessingCode(processingID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取最大附单编号失败");
            }

            if (string.IsNullOrEmpty(maxCode))
            {
                Processing original = GetProcessing(processingID);
                if (original == null)
                    throw new BllException("获取原始报价单失败");
                return original.ProcessingCode + "-A";
            }
            else
            {
                // The character is bumped as a number, so "B" (66) becomes 67, "C"; past "Z" the
                // branch below appends instead of producing the next code point.
                char lastChar = maxCode[maxCode.Length - 1];
                int nextChar = lastChar;
                nextChar++;
                if (nextChar > 'Z')
                {
                    return maxCode + "A";
                }
                else
                {
                    maxCode = maxCode.Remove(maxCode.Length - 1);
                    maxCode = maxCode + (char)nextChar;
                    return maxCode;
                }
            }
        }

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot leave it null.
        /// </summary>
        private static void OnTempletChanged()
        {
            EventHandler handler = TempletChanged;
            if (handler != null)
            {
                // Subscriber exceptions are swallowed, so a failing listener does not turn a save
                // that already finished into an error for the caller.
                try
                {
                    handler(null, new EventArgs());
                }
                catch
                {
                }
            }
        }
    }
}
