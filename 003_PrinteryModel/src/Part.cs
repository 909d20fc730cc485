/*
 * Holds one part with its size, counts, colours, print arts, templets and fee figures, and lets
 * data bindings validate its OpenSize. All setters go through ModelBase.Set, so a changed value
 * raises PropertyChanged once and an equal one raises nothing. Validation is delegated to the
 * static OpenSizeValidateMethod event; with no subscriber, every column is valid. The fee, log and
 * error fields are plain storage, and this class computes none of them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Printery.Model
{
    /// <summary>
    /// 部件 of a quote or job sheet (Processing is its id). IDataErrorInfo reports, for "OpenSize",
    /// the message returned by OpenSizeValidateMethod, so a binding with ValidatesOnDataErrors shows it.
    /// </summary>
    public class Part : ModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Gives each new part empty collections so callers can add to them at once, though a
        /// setter may still replace them, including with null. Clone copies these collections by
        /// reference, so a clone shares them with its source.
        /// </summary>
        public Part()
        {
            PrintMode = PrintMode.Single;
            // Manuscripts is a plain List, so adding or removing ids raises nothing. Only
            // assigning a different list instance notifies, because List compares by reference.
            Manuscripts = new List<int>();
            // The ObservableCollections raise CollectionChanged on their own when items change,
            // but Part raises PropertyChanged for them only when a new instance is assigned.
            Templets = new ObservableCollection<Templet>();
            PrintArts = new ObservableCollection<PartArt>();
            BackPrintArts = new ObservableCollection<PartArt>();
        }

        int _partID; public int PartID { get => _partID; set => Set(ref _partID, value); }
        int _processing; public int Processing { get => _processing; set => Set(ref _processing, value); }
        int _material; public int Material { get => _material; set => Set(ref _material, value); }
        int _p; public int P { get => _p; set => Set(ref _p, value); }
        int _width; public int Width { get => _width; set => Set(ref _width, value); }
        int _height; public int Height { get => _height; set => Set(ref _height, value); }
        /// <summary>
        /// Amount, JustAmount and WasteAmount are stored separately; nothing here keeps Amount
        /// equal to the other two added together.
        /// </summary>
        int _amount; public int Amount { get => _amount; set => Set(ref _amount, value); }
        int _justAmount; public int JustAmount { get => _justAmount; set => Set(ref _justAmount, value); }
        int _wasteAmount; public int WasteAmount { get => _wasteAmount; set => Set(ref _wasteAmount, value); }
        /// <summary>
        /// OpenSize holds an int id, not an OpenSize object, and it is the only column the indexer
        /// validates.
        /// </summary>
        int _openSize; public int OpenSize { get => _openSize; set => Set(ref _openSize, value); }
        int _multiple; public int Multiple { get => _multiple; set => Set(ref _multiple, value); }
        int _machine; public int Machine { get => _machine; set => Set(ref _machine, value); }
        int _printPapers; public int PrintPapers { get => _printPapers; set => Set(ref _printPapers, value); }
        bool _isBorrow; public bool IsBorrow { get => _isBorrow; set => Set(ref _isBorrow, value); }
        bool _isCustomerMaterial; public bool IsCustomerMaterial { get => _isCustomerMaterial; set => Set(ref _isCustomerMaterial, value); }
        bool _isOverSize; public bool IsOverSize { get => _isOverSize; set => Set(ref _isOverSize, value); }
        bool _isOtherColor; public bool IsOtherColor { get => _isOtherColor; set => Set(ref _isOtherColor, value); }
        bool _backIsOtherColor; public bool BackIsOtherColor { get => _backIsOtherColor; set => Set(ref _backIsOtherColor, value); }
        bool _isSameOfBack; public bool IsSameOfBack { get => _isSameOfBack; set => Set(ref _isSameOfBack, value); }
        bool _isNeedSplit; public bool IsNeedSplit { get => _isNeedSplit; set => Set(ref _isNeedSplit, value); }
        /// <summary>
        /// Nothing in Part sets or reads the three HasError flags.
        /// </summary>
        bool _materialHasError; public bool MaterialHasError { get => _materialHasError; set => Set(ref _materialHasError, value); }
        bool _printFeeHasError; public bool PrintFeeHasError { get => _printFeeHasError; set => Set(ref _printFeeHasError, value); }
        bool _backPrintFeeHasError; public bool BackPrintFeeHasError { get => _backPrintFeeHasError; set => Set(ref _backPrintFeeHasError, value); }
        /// <summary>
        /// Each fee has a plain field and a Final field, stored independently. Setting MaterialFee
        /// leaves FinalMaterialFee untouched, so code that wants both in step must assign both.
        /// </summary>
        decimal _materialFee; public decimal MaterialFee { get => _materialFee; set => Set(ref _materialFee, value); }
        decimal _finalMaterialFee; public decimal FinalMaterialFee { get => _finalMaterialFee; set => Set(ref _finalMaterialFee, value); }
        decimal _printFee; public decimal PrintFee { get => _printFee; set => Set(ref _printFee, value); }
        decimal _finalPrintFee; public decimal FinalPrintFee { get => _finalPrintFee; set => Set(ref _finalPrintFee, value); }
        decimal _artFee; public decimal ArtFee { get => _artFee; set => Set(ref _artFee, value); }
        decimal _finalArtFee; public decimal FinalArtFee { get => _finalArtFee; set => Set(ref _finalArtFee, value); }
        /// <summary>
        /// The Back fees form a second, separate set. Nothing copies front values into them, even
        /// when IsSameOfBack is true.
        /// </summary>
        decimal _backPrintFee; public decimal BackPrintFee { get => _backPrintFee; set => Set(ref _backPrintFee, value); }
        decimal _backFinalPrintFee; public decimal BackFinalPrintFee { get => _backFinalPrintFee; set => Set(ref _backFinalPrintFee, value); }
        decimal _backArtFee; public decimal BackArtFee { get => _backArtFee; set => Set(ref _backArtFee, value); }
        decimal _backFinalArtFee; public decimal BackFinalArtFee { get => _backFinalArtFee; set => Set(ref _backFinalArtFee, value); }
        decimal _templetFee; public decimal TempletFee { get => _templetFee; set => Set(ref _templetFee, value); }
        decimal _finalTempletFee; public decimal FinalTempletFee { get => _finalTempletFee; set => Set(ref _finalTempletFee, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
        string _materialRemark; public string MaterialRemark { get => _materialRemark; set => Set(ref _materialRemark, value); }
        string _finalMaterialFeeRemark; public string FinalMaterialFeeRemark { get => _finalMaterialFeeRemark; set => Set(ref _finalMaterialFeeRemark, value); }
        string _printRemark; public string PrintRemark { get => _printRemark; set => Set(ref _printRemark, value); }
        string _finalPrintFeeRemark; public string FinalPrintFeeRemark { get => _finalPrintFeeRemark; set => Set(ref _finalPrintFeeRemark, value); }
        string _artFeeRemark; public string ArtFeeRemark { get => _artFeeRemark; set => Set(ref _artFeeRemark, value); }
        string _backArtFeeRemark; public string BackArtFeeRemark { get => _backArtFeeRemark; set => Set(ref _backArtFeeRemark, value); }
        /// <summary>
        /// The CalculateLog strings are free text kept beside the fees; Part never parses them.
        /// </summary>
        string _materialCalculateLog; public string MaterialCalculateLog { get => _materialCalculateLog; set => Set(ref _materialCalculateLog, value); }
        string _printFeeCalculateLog; public string PrintFeeCalculateLog { get => _printFeeCalculateLog; set => Set(ref _printFeeCalculateLog, value); }
        string _backPrintFeeCalculateLog; public string BackPrintFeeCalculateLog { get => _backPrintFeeCalculateLog; set => Set(ref _backPrintFeeCalculateLog, value); }
        string _templetRemark; public string TempletRemark { get => _templetRemark; set => Set(ref _templetRemark, value); }
        PrintMode _printMode; public PrintMode PrintMode { get => _printMode; set => Set(ref _printMode, value); }
        List<int> _manuscripts; public List<int> Manuscripts { get => _manuscripts; set => Set(ref _manuscripts, value); }
        ObservableCollection<Templet> _templets; public ObservableCollection<Templet> Templets { get => _templets; set => Set(ref _templets, value); }
        ObservableCollection<PartArt> _printArts; public ObservableCollection<PartArt> PrintArts { get => _printArts; set => Set(ref _printArts, value); }
        ObservableCollection<PartArt> _backPrintArts; public ObservableCollection<PartArt> BackPrintArts { get => _backPrintArts; set => Set(ref _backPrintArts, value); }
        /// <summary>
        /// PartColor and BackPartColor are not created by the constructor, so they read null until
        /// assigned.
        /// </summary>
        PartColor _partColor; public PartColor PartColor { get => _partColor; set => Set(ref _partColor, value); }
        PartColor _backPartColor; public PartColor BackPartColor { get => _backPartColor; set => Set(ref _backPartColor, value); }

        /// <summary>
        /// Because the event is static, it is shared by every Part: one subscription validates all
        /// parts, and a subscriber stays referenced until it unsubscribes. With several
        /// subscribers, only the last one's return value reaches the indexer.
        /// </summary>
        public static event PartOpenSizeValidate OpenSizeValidateMethod;

        /// <summary>
        /// Error always returns null, so only per-column messages are reported and the object as a
        /// whole never shows an error.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// Returns the subscriber's message for "OpenSize", and null (valid) for any other column
        /// or when nobody has subscribed; asking for "Width", for example, never calls the event.
        /// The message is re-read only when the binding validates OpenSize. Changes to Material or
        /// to the sizes raise no notification for OpenSize.
        /// </summary>
        public string this[string columnName] =>
            columnName == nameof(OpenSize) && OpenSizeValidateMethod != null ? OpenSizeValidateMethod(this) : null;
    }
}
