/*
 * A named print-art group, held as an id and a name that notify through ModelBase.Set.
 */
namespace Printery.Model
{
    /// <summary>
    /// 印艺分组
    /// </summary>
    public class PrintArtsGroup : ModelBase
    {
        int _printArtsGroupID; public int PrintArtsGroupID { get => _printArtsGroupID; set => Set(ref _printArtsGroupID, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
    }
}
