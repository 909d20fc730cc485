/*
 * A named post-process group, held as an id and a name that notify through ModelBase.Set.
 */
namespace Printery.Model
{
    /// <summary>
    /// 后加工分组
    /// </summary>
    public class PostProcessGroup : ModelBase
    {
        int _postProcessGroupID; public int PostProcessGroupID { get => _postProcessGroupID; set => Set(ref _postProcessGroupID, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
    }
}
