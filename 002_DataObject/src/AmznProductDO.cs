/*
 * Holds one product row's listing text, identifiers, package measurements, picture paths and
 * custom fields as a flat data object. Each property getter returns its field as stored, and each
 * setter passes the field by reference to the base type's SetNotifyingProperty. The exception is
 * the MeasurementSystem getter, which substitutes a default when the stored text is blank. Nothing
 * in the class validates or cross-checks values, so related members such as a path count and its
 * path string stay consistent only if callers set them together.
 */
using eBayAPIManager.ebaySvc;

namespace DataObject
{
    /// <summary>
    /// Represents a row in the "AmazonTable" table
    /// </summary>
    public class AmznProductDO : Common.DataObject.BaseDOType
    {
        /// <summary>
        /// A new object starts with 0 here. The class gives no value special meaning, so 0 is
        /// stored and returned like any other ID.
        /// </summary>
        private long _productID;
        private string _sku;
        private string _amznTitle;
        private string _amznDescription;
        /// <summary>
        /// The five bullet fields are independent slots. Nothing here requires them to be filled in
        /// order, limits their length or collects them into a list.
        /// </summary>
        private string _bullet1;
        private string _bullet2;
        private string _bullet3;
        private string _bullet4;
        private string _bullet5;
        /// <summary>
        /// Platinum1 to Platinum5 follow the same pattern as the bullets: five separate strings
        /// that start as null, with no shared collection.
        /// </summary>
        private string _platinum1;
        private string _platinum2;
        private string _platinum3;
        private string _platinum4;
        private string _platinum5;
        /// <summary>
        /// Keyword1 to Keyword5 are separate slots, and GenericKeywords below is a further single
        /// string. Nothing in this class joins, splits or deduplicates them.
        /// </summary>
        private string _keyword1;
        private string _keyword2;
        private string _keyword3;
        private string _keyword4;
        private string _keyword5;
        private string _genericKeywords;
        /// <summary>
        /// The measurement system is kept as text rather than as the MeasurementSystemCodeType enum
        /// used elsewhere. Any string is accepted on set; see the getter for how a blank value is
        /// read back.
        /// </summary>
        private string _measurementSystem;
        /// <summary>
        /// Dimensions and weights are nullable decimals, so an unset value (null) stays distinct
        /// from an explicit 0. No unit is stored with them apart from the separate
        /// MeasurementSystem text.
        /// </summary>
        private decimal? _packageLength;
        private decimal? _packageWidth;
        private decimal? _packageHeight;
        /// <summary>
        /// The weight is held in two parts. No carry or conversion between WeightMajor and
        /// WeightMinor happens in this class; both are returned exactly as set.
        /// </summary>
        private decimal? _weightMajor;
        private decimal? _weightMinor;
        /// <summary>
        /// Identifiers are plain strings, so leading zeros are preserved. No checksum, length or
        /// format check is applied to ASIN, UPC, ISBN or EAN values.
        /// </summary>
        private string _asin;
        private string _upc;
        private string _isbn_10;
        private string _isbn_13;
        private string _ean;
        private string _brand;
        private string _mpn;
        private string _mfg;
        private string _storageLocationBin;
        /// <summary>
        /// These counts are held separately from the path strings below. Setting LocalPaths or
        /// UploadedPaths does not update NumOfLocalPaths or NumOfUploadedPaths, so callers must
        /// keep each count in step with its string.
        /// </summary>
        private int _numOfLocalPaths;
        private int _numOfUploadedPaths;
        /// <summary>
        /// Each group of paths is held as one string. This class defines no separator and never
        /// parses the string, so its format is set entirely by the code that fills it.
        /// </summary>
        private string _localPaths;
        private string _uploadedPaths;
        /// <summary>
        /// This field backs the CFNamesAndValues property. The field and property names differ, so
        /// search for both when tracing where custom-field data is read or written.
        /// </summary>
        private string _customFields;
        /// <summary>
        /// This is false for a newly created object until a caller sets it.
        /// </summary>
        private bool _isImported;

        public long ProductID
        {
            get { return _productID; }
            set { SetNotifyingProperty(ref _productID, value); }
        }

        public string SKU
        {
            get { return _sku; }
            set { SetNotifyingProperty(ref _sku, value); }
        }

        public string AmznTitle
        {
            get { return _amznTitle; }
            set { SetNotifyingProperty(ref _amznTitle, value); }
        }

        public string AmznDescription
        {
            get { return _amznDescription; }
            set { SetNotifyingProperty(ref _amznDescription, value); }
        }

        public string Bullet1
        {
            get { return _bullet1; }
            set { SetNotifyingProperty(ref _bullet1, value); }
        }

        public string Bullet2
        {
            get { return _bullet2; }
            set { SetNotifyingProperty(ref _bullet2, value); }
        }

        public string Bullet3
        {
            get { return _bullet3; }
            set { SetNotifyingProperty(ref _bullet3, value); }
        }

        public string Bullet4
        {
            get { return _bullet4; }
            set { SetNotifyingProperty(ref _bullet4, value); }
        }

        public string Bullet5
        {
            get { return _bullet5; }
            set { SetNotifyingProperty(ref _bullet5, value); }
        }

        public string Platinum1
        {
            get { return _platinum1; }
            set { SetNotifyingProperty(ref _platinum1, value); }
        }

        public string Platinum2
        {
            get { return _platinum2; }
            set { SetNotifyingProperty(ref _platinum2, value); }
        }

        public string Platinum3
        {
            get { return _platinum3; }
            set { SetNotifyingProperty(ref _platinum3, value); }
        }

        public string Platinum4
        {
            get { return _platinum4; }
            set { SetNotifyingProperty(ref _platinum4, value); }
        }

        public string Platinum5
        {
            get { return _platinum5; }
            set { SetNotifyingProperty(ref _platinum5, value); }
        }

        public string Keyword1
        {
            get { return _keyword1; }
            set { SetNotifyingProperty(ref _keyword1, value); }
        }

        public string Keyword2
        {
            get { return _keyword2; }
            set { SetNotifyingProperty(ref _keyword2, value); }
        }

        public string Keyword3
        {
            get { return _keyword3; }
            set { SetNotifyingProperty(ref _keyword3, value); }
        }

        public string Keyword4
        {
            get { return _keyword4; }
            set { SetNotifyingProperty(ref _keyword4, value); }
        }

        public string Keyword5
        {
            get { return _keyword5; }
            set { SetNotifyingProperty(ref _keyword5, value); }
        }

        public string GenericKeywords
        {
            get { return _genericKeywords; }
            set { SetNotifyingProperty(ref _genericKeywords, value); }
        }

        public string MeasurementSystem
        {
            get
            {
                // has value?
                // ********************************************
                if (string.IsNullOrWhiteSpace(_measurementSystem))
                {
                    // A null, empty or whitespace value is replaced by the English enum name,
                    // written straight to the field rather than through SetNotifyingProperty. A
                    // read can therefore change the stored state without raising whatever the
                    // setter raises, and later reads return "English" until a caller sets another
                    // value.
                    _measurementSystem = MeasurementSystemCodeType.English.ToString();
                }

                return _measurementSystem;
            }
            // Setting null or whitespace is accepted. The next read turns it back into the English
            // default.
            set { SetNotifyingProperty(ref _measurementSystem, value); }
        }

        public decimal? PackageLength
        {
            get { return _packageLength; }
            set { SetNotifyingProperty(ref _packageLength, value); }
        }

        public decimal? PackageWidth
        {
            get { return _packageWidth; }
            set { SetNotifyingProperty(ref _packageWidth, value); }
        }

        public decimal? PackageHeight
        {
            get { return _packageHeight; }
            set { SetNotifyingProperty(ref _packageHeight, value); }
        }

        public decimal? WeightMajor
        {
            get { return _weightMajor; }
            set { SetNotifyingProperty(ref _weightMajor, value); }
        }

        public decimal? WeightMinor
        {
            get { return _weightMinor; }
            set { SetNotifyingProperty(ref _weightMinor, value); }
        }

        public string ASIN
        {
            get { return _asin; }
            set { SetNotifyingProperty(ref _asin, value); }
        }

        public string UPC
        {
            get { return _upc; }
            set { SetNotifyingProperty(ref _upc, value); }
        }

        public string ISBN_10
        {
            get { return _isbn_10; }
            set { SetNotifyingProperty(ref _isbn_10, value); }
        }

        public string ISBN_13
        {
            get { return _isbn_13; }
            set { SetNotifyingProperty(ref _isbn_13, value); }
        }

        public string EAN
        {
            get { return _ean; }
            set { SetNotifyingProperty(ref _ean, value); }
        }

        public string Brand
        {
            get { return _brand; }
            set { SetNotifyingProperty(ref _brand, value); }
        }

        public string MPN
        {
            get { return _mpn; }
            set { SetNotifyingProperty(ref _mpn, value); }
        }

        public string Mfg
        {
            get { return _mfg; }
            set { SetNotifyingProperty(ref _mfg, value); }
        }

        public string StorageLocationBin
        {
            get { return _storageLocationBin; }
            set { SetNotifyingProperty(ref _storageLocationBin, value); }
        }

        public int NumOfLocalPaths
        {
            get { return _numOfLocalPaths; }
            set { SetNotifyingProperty(ref _numOfLocalPaths, value); }
        }

        public int NumOfUploadedPaths
        {
            get { return _numOfUploadedPaths; }
            set { SetNotifyingProperty(ref _numOfUploadedPaths, value); }
        }

        public string LocalPaths
        {
            get { return _localPaths; }
            set { SetNotifyingProperty(ref _localPaths, value); }
        }

        public string UploadedPaths
        {
            get { return _uploadedPaths; }
            set { SetNotifyingProperty(ref _uploadedPaths, value); }
        }

        /// <summary>
        /// The text is stored and returned unchanged. Its name=value layout, if any, is not parsed
        /// or checked here.
        /// </summary>
        public string CFNamesAndValues
        {
            get { return _customFields; }
            set { SetNotifyingProperty(ref _customFields, value); }
        }

        public bool IsImported
        {
            get { return _isImported; }
            set { SetNotifyingProperty(ref _isImported, value); }
        }
    }
}
