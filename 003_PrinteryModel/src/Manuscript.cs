/*
 * A bare id-and-name entity whose two setters notify through ModelBase.Set only on a real change.
 */
namespace Printery.Model
{
    /// <summary>
    /// 稿件类型
    /// </summary>
    public class Manuscript : ModelBase
    {
        int _manuscriptID; public int ManuscriptID { get => _manuscriptID; set => Set(ref _manuscriptID, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
    }
}
