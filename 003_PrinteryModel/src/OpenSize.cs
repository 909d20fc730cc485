namespace Printery.Model
{
    /// <summary>
    /// 开度: Papers sheets per hand, Width and Height in cm. FullName is the display name, in the
    /// form OpenSizeBll.GetOpenSizeName gives, e.g. "16开(26cm*18cm)".
    /// </summary>
    public class OpenSize : ModelBase
    {
        int _openSizeID; public int OpenSizeID { get => _openSizeID; set => Set(ref _openSizeID, value); }
        OpenSizeSpec _spec; public OpenSizeSpec Spec { get => _spec; set => Set(ref _spec, value); }
        int _papers; public int Papers { get => _papers; set { Set(ref _papers, value); OnPropertyChanged(nameof(FullName)); } }
        int _width; public int Width { get => _width; set { Set(ref _width, value); OnPropertyChanged(nameof(FullName)); } }
        int _height; public int Height { get => _height; set { Set(ref _height, value); OnPropertyChanged(nameof(FullName)); } }

        public string FullName => string.Format("{0}开({1}cm*{2}cm)", Papers, Width, Height);
    }
}
