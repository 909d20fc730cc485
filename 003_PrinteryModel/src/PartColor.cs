/*
 * Records the ink choices for one part as independent boolean flags plus two free-text names. A
 * Part holds one instance in PartColor and another in BackPartColor.
 */
namespace Printery.Model
{
    /// <summary>
    /// 部件的颜色 (front or back, by IsBack).
    /// </summary>
    public class PartColor : ModelBase
    {
        int _partColorID; public int PartColorID { get => _partColorID; set => Set(ref _partColorID, value); }
        int _part; public int Part { get => _part; set => Set(ref _part, value); }
        /// <summary>
        /// IsBack is not checked against whether the owning Part stores this object as PartColor or
        /// as BackPartColor.
        /// </summary>
        bool _isBack; public bool IsBack { get => _isBack; set => Set(ref _isBack, value); }
        bool _c; public bool C { get => _c; set => Set(ref _c, value); }
        bool _m; public bool M { get => _m; set => Set(ref _m, value); }
        bool _y; public bool Y { get => _y; set => Set(ref _y, value); }
        bool _k; public bool K { get => _k; set => Set(ref _k, value); }
        bool _hasSpecial; public bool HasSpecial { get => _hasSpecial; set => Set(ref _hasSpecial, value); }
        bool _gold; public bool Gold { get => _gold; set => Set(ref _gold, value); }
        bool _argent; public bool Argent { get => _argent; set => Set(ref _argent, value); }
        bool _hasGoldSpecial; public bool HasGoldSpecial { get => _hasGoldSpecial; set => Set(ref _hasGoldSpecial, value); }
        /// <summary>
        /// Special and GoldSpecial are not tied to HasSpecial and HasGoldSpecial: a name can stay
        /// set while its flag is false, so a reader wanting a consistent result checks both.
        /// </summary>
        string _special; public string Special { get => _special; set => Set(ref _special, value); }
        string _goldSpecial; public string GoldSpecial { get => _goldSpecial; set => Set(ref _goldSpecial, value); }
    }
}
