namespace Printery.Model
{
    /// <summary>
    /// 后加工类型: Calculator is the full class name of its calculator.
    /// </summary>
    public class PostProcessType : ModelBase
    {
        int _postProcessTypeID; public int PostProcessTypeID { get => _postProcessTypeID; set => Set(ref _postProcessTypeID, value); }
        int _group; public int Group { get => _group; set => Set(ref _group, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
        string _calculator; public string Calculator { get => _calculator; set => Set(ref _calculator, value); }
    }
}
