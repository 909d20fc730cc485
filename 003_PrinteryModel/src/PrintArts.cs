namespace Printery.Model
{
    /// <summary>
    /// 印艺: Calculator is the full class name of its calculator; Group 0 means no group.
    /// </summary>
    public class PrintArts : ModelBase
    {
        int _printArtsID; public int PrintArtsID { get => _printArtsID; set => Set(ref _printArtsID, value); }
        int _group; public int Group { get => _group; set => Set(ref _group, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
        string _calculator; public string Calculator { get => _calculator; set => Set(ref _calculator, value); }
        bool _isDouble; public bool IsDouble { get => _isDouble; set => Set(ref _isDouble, value); }
    }
}
