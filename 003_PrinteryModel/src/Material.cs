/*
 * Describes one stock material with its size, prices, stock counts, spec and type. All setters go
 * through ModelBase.Set, and no property here is derived from another.
 */
namespace Printery.Model
{
    /// <summary>
    /// 材料: Width and Height are in mm.
    /// </summary>
    public class Material : ModelBase
    {
        int _materialID; public int MaterialID { get => _materialID; set => Set(ref _materialID, value); }
        /// <summary>
        /// Width is in mm while OpenSize sizes are in cm, so 260 here matches 26 on an OpenSize.
        /// </summary>
        int _width; public int Width { get => _width; set => Set(ref _width, value); }
        int _height; public int Height { get => _height; set => Set(ref _height, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
        string _unit; public string Unit { get => _unit; set => Set(ref _unit, value); }
        decimal _processPrice; public decimal ProcessPrice { get => _processPrice; set => Set(ref _processPrice, value); }
        decimal _tPrice; public decimal TPrice { get => _tPrice; set => Set(ref _tPrice, value); }
        long _stock; public long Stock { get => _stock; set => Set(ref _stock, value); }
        /// <summary>
        /// Nothing in this class ties LockedStock to Stock; both are plain counts that any caller
        /// may set to any long value.
        /// </summary>
        long _lockedStock; public long LockedStock { get => _lockedStock; set => Set(ref _lockedStock, value); }
        OpenSizeSpec _spec; public OpenSizeSpec Spec { get => _spec; set => Set(ref _spec, value); }
        double _gM; public double GM { get => _gM; set => Set(ref _gM, value); }
        MaterialType _type; public MaterialType Type { get => _type; set => Set(ref _type, value); }
    }
}
