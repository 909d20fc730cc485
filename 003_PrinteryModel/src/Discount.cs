/*
 * Stores one discount record for a partner. Set compares the four nullable ratios as nullable
 * values, so going from null to a number, or back, raises PropertyChanged, while null to null
 * raises nothing.
 */
using System;

namespace Printery.Model
{
    /// <summary>
    /// 往来单位的折扣: Customer is a Comrade id; a null ratio means no discount for that fee group.
    /// </summary>
    public class Discount : ModelBase
    {
        int _discountID; public int DiscountID { get => _discountID; set => Set(ref _discountID, value); }
        int _customer; public int Customer { get => _customer; set => Set(ref _customer, value); }
        int _operator; public int Operator { get => _operator; set => Set(ref _operator, value); }
        int? _materials; public int? Materials { get => _materials; set => Set(ref _materials, value); }
        int? _templet; public int? Templet { get => _templet; set => Set(ref _templet, value); }
        int? _workshop; public int? Workshop { get => _workshop; set => Set(ref _workshop, value); }
        int? _postProcess; public int? PostProcess { get => _postProcess; set => Set(ref _postProcess, value); }
        /// <summary>
        /// OperateTime is not nullable, so it reads DateTime.MinValue until it is assigned.
        /// </summary>
        DateTime _operateTime; public DateTime OperateTime { get => _operateTime; set => Set(ref _operateTime, value); }
    }
}
