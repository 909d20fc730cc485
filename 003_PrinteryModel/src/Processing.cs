/*
 * Holds one job sheet, quote or template with its customer, sizes, delivery data, status times,
 * fee totals and discounts, plus the Parts and PostProcesses that belong to it. Every setter goes
 * through ModelBase.Set, so PropertyChanged fires only on a real change. The totals and discounts
 * are plain stored values: nothing in the class sums them from Parts or PostProcesses, so code
 * that changes a part must update the totals itself. Clone copies the two lists by reference, so a
 * clone and its source share the same Part and PostProcess objects.
 */
using System;
using System.Collections.Generic;

namespace Printery.Model
{
    /// <summary>
    /// 施工单, 报价单 or 模板, by Type.
    /// </summary>
    public class Processing : ModelBase
    {
        /// <summary>
        /// A new sheet starts with ConsignMode.Self and two empty lists; Type and Status keep their
        /// zero enum values until set.
        /// </summary>
        public Processing()
        {
            ConsignMode = ConsignMode.Self;
            // Parts and PostProcesses are plain Lists, so adding or removing items raises nothing.
            // Set notifies only when a different list instance is assigned, because List compares
            // by reference.
            Parts = new List<Part>();
            PostProcesses = new List<PostProcess>();
        }

        int _processingID; public int ProcessingID { get => _processingID; set => Set(ref _processingID, value); }
        int _addin; public int Addin { get => _addin; set => Set(ref _addin, value); }
        int _addinTo; public int AddinTo { get => _addinTo; set => Set(ref _addinTo, value); }
        int _customer; public int Customer { get => _customer; set => Set(ref _customer, value); }
        int _amount; public int Amount { get => _amount; set => Set(ref _amount, value); }
        int _width; public int Width { get => _width; set => Set(ref _width, value); }
        int _height; public int Height { get => _height; set => Set(ref _height, value); }
        /// <summary>
        /// The operator ids read 0 until assigned. FinishOperator, FactConsignOperator and
        /// CancellOperator are separate from their nullable times below, so nothing keeps an
        /// operator and its time set together.
        /// </summary>
        int _operator; public int Operator { get => _operator; set => Set(ref _operator, value); }
        int _openSize; public int OpenSize { get => _openSize; set => Set(ref _openSize, value); }
        int _finishOperator; public int FinishOperator { get => _finishOperator; set => Set(ref _finishOperator, value); }
        int _factConsignOperator; public int FactConsignOperator { get => _factConsignOperator; set => Set(ref _factConsignOperator, value); }
        int _cancellOperator; public int CancellOperator { get => _cancellOperator; set => Set(ref _cancellOperator, value); }
        int _pSID; public int PSID { get => _pSID; set => Set(ref _pSID, value); }
        int _pSAmount; public int PSAmount { get => _pSAmount; set => Set(ref _pSAmount, value); }
        bool _isPrinted; public bool IsPrinted { get => _isPrinted; set => Set(ref _isPrinted, value); }
        string _processingCode; public string ProcessingCode { get => _processingCode; set => Set(ref _processingCode, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
        string _tel; public string Tel { get => _tel; set => Set(ref _tel, value); }
        string _linkman; public string Linkman { get => _linkman; set => Set(ref _linkman, value); }
        string _unit; public string Unit { get => _unit; set => Set(ref _unit, value); }
        string _remark; public string Remark { get => _remark; set => Set(ref _remark, value); }
        string _consignee; public string Consignee { get => _consignee; set => Set(ref _consignee, value); }
        string _consignAddress; public string ConsignAddress { get => _consignAddress; set => Set(ref _consignAddress, value); }
        string _materialsRemark; public string MaterialsRemark { get => _materialsRemark; set => Set(ref _materialsRemark, value); }
        string _templetRemark; public string TempletRemark { get => _templetRemark; set => Set(ref _templetRemark, value); }
        string _printRemark; public string PrintRemark { get => _printRemark; set => Set(ref _printRemark, value); }
        string _postProcessRemark; public string PostProcessRemark { get => _postProcessRemark; set => Set(ref _postProcessRemark, value); }
        /// <summary>
        /// TempletsRemark is a separate field from TempletRemark, as PostProcessesRemark is from
        /// PostProcessRemark; setting one leaves the other unchanged.
        /// </summary>
        string _templetsRemark; public string TempletsRemark { get => _templetsRemark; set => Set(ref _templetsRemark, value); }
        string _postProcessesRemark; public string PostProcessesRemark { get => _postProcessesRemark; set => Set(ref _postProcessesRemark, value); }
        ProcessingType _type; public ProcessingType Type { get => _type; set => Set(ref _type, value); }
        ProcessingStatus _status; public ProcessingStatus Status { get => _status; set => Set(ref _status, value); }
        ConsignMode _consignMode; public ConsignMode ConsignMode { get => _consignMode; set => Set(ref _consignMode, value); }
        ProductMode _productMode; public ProductMode ProductMode { get => _productMode; set => Set(ref _productMode, value); }
        /// <summary>
        /// OrderTime and OperateTime are not nullable, so an unset value reads DateTime.MinValue
        /// rather than null.
        /// </summary>
        DateTime _orderTime; public DateTime OrderTime { get => _orderTime; set => Set(ref _orderTime, value); }
        DateTime _operateTime; public DateTime OperateTime { get => _operateTime; set => Set(ref _operateTime, value); }
        /// <summary>
        /// The nullable times read null until assigned. Set compares them by value, so assigning
        /// the same time again raises nothing.
        /// </summary>
        DateTime? _consignTime; public DateTime? ConsignTime { get => _consignTime; set => Set(ref _consignTime, value); }
        DateTime? _finishTime; public DateTime? FinishTime { get => _finishTime; set => Set(ref _finishTime, value); }
        DateTime? _factConsignTime; public DateTime? FactConsignTime { get => _factConsignTime; set => Set(ref _factConsignTime, value); }
        DateTime? _cancellTime; public DateTime? CancellTime { get => _cancellTime; set => Set(ref _cancellTime, value); }
        /// <summary>
        /// Set compares decimals by value, not by scale. With 1.0m stored, assigning 1.00m raises
        /// no PropertyChanged and the field keeps 1.0m, which shows if a display prints trailing
        /// zeros.
        /// </summary>
        decimal _materialsFee; public decimal MaterialsFee { get => _materialsFee; set => Set(ref _materialsFee, value); }
        decimal _finalMaterialsFee; public decimal FinalMaterialsFee { get => _finalMaterialsFee; set => Set(ref _finalMaterialsFee, value); }
        decimal _templetFee; public decimal TempletFee { get => _templetFee; set => Set(ref _templetFee, value); }
        decimal _finalTempletFee; public decimal FinalTempletFee { get => _finalTempletFee; set => Set(ref _finalTempletFee, value); }
        decimal _printFee; public decimal PrintFee { get => _printFee; set => Set(ref _printFee, value); }
        decimal _finalPrintFee; public decimal FinalPrintFee { get => _finalPrintFee; set => Set(ref _finalPrintFee, value); }
        decimal _postProcessFee; public decimal PostProcessFee { get => _postProcessFee; set => Set(ref _postProcessFee, value); }
        decimal _finalPostProcessFee; public decimal FinalPostProcessFee { get => _finalPostProcessFee; set => Set(ref _finalPostProcessFee, value); }
        /// <summary>
        /// Fee and FinalFee are stored totals. Nothing here adds MaterialsFee, TempletFee,
        /// PrintFee, PostProcessFee or ArtFee into them.
        /// </summary>
        decimal _fee; public decimal Fee { get => _fee; set => Set(ref _fee, value); }
        decimal _finalFee; public decimal FinalFee { get => _finalFee; set => Set(ref _finalFee, value); }
        decimal _preFee; public decimal PreFee { get => _preFee; set => Set(ref _preFee, value); }
        decimal _artFee; public decimal ArtFee { get => _artFee; set => Set(ref _artFee, value); }
        decimal _finalArtFee; public decimal FinalArtFee { get => _finalArtFee; set => Set(ref _finalArtFee, value); }
        decimal _consignFee; public decimal ConsignFee { get => _consignFee; set => Set(ref _consignFee, value); }
        decimal _bargainFee; public decimal BargainFee { get => _bargainFee; set => Set(ref _bargainFee, value); }
        /// <summary>
        /// The discounts are double while the fees are decimal, so combining them needs an explicit
        /// cast. For example, 100m * (decimal)0.9 gives 90.0m, while decimal times double does not
        /// compile.
        /// </summary>
        double _materialsDiscount; public double MaterialsDiscount { get => _materialsDiscount; set => Set(ref _materialsDiscount, value); }
        double _templetDiscount; public double TempletDiscount { get => _templetDiscount; set => Set(ref _templetDiscount, value); }
        double _printDiscount; public double PrintDiscount { get => _printDiscount; set => Set(ref _printDiscount, value); }
        double _postProcessDiscount; public double PostProcessDiscount { get => _postProcessDiscount; set => Set(ref _postProcessDiscount, value); }
        List<Part> _parts; public List<Part> Parts { get => _parts; set => Set(ref _parts, value); }
        List<PostProcess> _postProcesses; public List<PostProcess> PostProcesses { get => _postProcesses; set => Set(ref _postProcesses, value); }
    }
}
