namespace Printery.Model
{
    /// <summary>
    /// 客户材料统计: part amounts per material and customer.
    /// </summary>
    public class CustomerMaterialStat
    {
        public int Material { get; set; }
        public int Customer { get; set; }
        public int Amount { get; set; }
        public int CustomerAmount { get; set; }
        public int BorrowAmount { get; set; }
    }
}
