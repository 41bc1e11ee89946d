/*
 * Holds one product record as a bindable data object. Init fills it from a product DataRow and an
 * optional description row. Each tracked property setter raises change notification through
 * SetNotifyingProperty and sets IsDirty, and Validate checks title, lot size and measurement
 * system. The Mapped* properties show package sizes and weights in the selected measurement system
 * while keeping the English and metric fields in step. Custom field values sit in a name-to-value
 * dictionary built during Init, used by the string indexer and turned back into text by
 * GetCustomFieldNamesAndValuesAsString; the measurement system, consignor and policy lists are
 * static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Common.DataObject;
using DatabaseManager;
using DataObject;

namespace DataObject
{
    public class ProductDOType : BaseDOType
    {
        #region private stuff

        /// <summary>
        /// Set to true by every tracked property setter and cleared at the end of the constructor
        /// and of Init, so values written while loading do not count as edits.
        /// </summary>
        internal bool IsDirty;
        /// <summary>
        /// Created empty by the constructor, then replaced as a whole by Init with the map built
        /// from CFNamesAndValues; the indexer reads and writes this map directly.
        /// </summary>
        private Dictionary<string, string> mapOfCustomFieldValuesByName;
        /// <summary>
        /// These three snapshot fields are captured at the end of Init from the values then held,
        /// so later code can compare current values against what was loaded.
        /// </summary>
        internal long oldProductID;
        internal string originalSKU = string.Empty;
        internal int originalQtyInStock;

        private string _description;
        private long _productID;
        private string _title;
        private string _subTitle;
        private string _conditionDescription;
        private int? _lotSize;
        private string _measurementSystem;
        private decimal? _packageLength;
        private decimal? _packageWidth;
        private decimal? _packageHeight;
        private decimal? _weightMajor;
        private decimal? _weightMinor;
        private decimal? _metricPackageLength;
        private decimal? _metricPackageWidth;
        private decimal? _metricPackageHeight;
        private decimal? _metricWeightMajor;
        private decimal? _metricWeightMinor;
        private string _upc;
        private string _isbn;
        private string _isbn_13;
        private string _ean;
        private string _asin;
        private string _brand;
        private string _mpn;
        private string _eBayProductReferenceID;
        private string _eBayProductID;
        private string _eBayProductDetailsURL;
        private bool _trackInventory;
        private string _sku;
        private int _qtyInStock;
        private decimal _averageUnitCost;
        private bool _isObsolete;
        private long? _adTemplateID;
        private string _cfFNamesAndValues;
        private string _storageLocationBin;
        private long _inventoryID;

        #endregion private stuff

        #region constructor

        /// <summary>
        /// Chains to the main constructor with canClearCustomFields set to false.
        /// </summary>
        public ProductDOType(IDatabaseManager dbManager)
            : this(false, dbManager)
        {
        }

        public ProductDOType(bool canClearCustomFields, IDatabaseManager dbManager)
        {
            CanClearCustomFields = canClearCustomFields;
            // Assigning through the LotSize setter sets IsDirty, which is why the next step clears
            // it again.
            LotSize = 0;
            IsDirty = false;
            mapOfCustomFieldValuesByName = new Dictionary<string, string>();
            // The static lists are filled only while null, so the first instance built loads them
            // and later instances reuse the same lists.
            if (AvailableMeasurementSystems == null)
            {
                // The entries are the enum names from ToString, which are the same strings the
                // Mapped* properties and SetWeights compare MeasurementSystem against.
                AvailableMeasurementSystems = new List<string>
                {
                    eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString(),
                    eBayAPIManager.ebaySvc.MeasurementSystemCodeType.Metric.ToString()
                };
            }
            // Consignor policies are loaded inside this same null check, so they are only queried
            // when the consignor list itself is still null.
            if (AvailableConsignors == null)
            {
                AvailableConsignors = MyObservableCollection<ConsignorDOType>.CreateObservableCollection(BuildListOfAvailableConsignors(dbManager));
                AvailableConsignorPolicies = MyObservableCollection<ConsignorPolicyDO>.CreateObservableCollection(BuildListOfAvailableConsignorPolicies(dbManager));

            }
            
        }
        #endregion constructor

        public bool CanClearCustomFields { get; set; }
        public bool IncludeStockPhotoURL { get; set; }
        public bool UseStockPhotoURLAsGallery { get; set; }
        public string StockPhotoURL { get; set; }
        public bool IncludeeBayProductDetails { get; set; }

        #region private methods

        /// <summary>
        /// Converts the weight held in the selected system into the other system, treating English
        /// as pounds plus ounces and metric as kilograms plus grams. The Mapped weight setters call
        /// it after storing the edited part. It writes only the opposite system's fields, so it
        /// never calls itself again. Any MeasurementSystem other than the English name, including
        /// null, takes the metric branch.
        /// </summary>
        private void SetWeights()
        {
            if (MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString())
            {
                // When both English parts are empty, the metric parts are cleared as well, so both
                // systems stay empty together.
                if (WeightMajor == null && WeightMinor == null)
                {
                    MetricWeightMajor = null;
                    MetricWeightMinor = null;
                    return;
                }
                double weightInGrams;
                if (WeightMinor == null)
                {
                    // With no minor part, the major value is taken as whole pounds and converted
                    // at 453.59237 grams per pound.
                    weightInGrams = (double)WeightMajor.Value * 453.59237;
                }
                else
                {
                    // Ounces are combined as pounds times 16 plus ounces; a missing major part
                    // counts as zero pounds. Example: 2 lb 8 oz gives 40 oz, 2.5 lb and about
                    // 1133.98 g.
                    var weightInOunces = WeightMajor != null ? (double)WeightMajor.Value * 16.0 + (double)WeightMinor.Value : (double)WeightMinor.Value;
                    var weightInPounds = weightInOunces / 16.0;
                    weightInGrams = weightInPounds * 453.59237;
                }

                // The kilogram count is truncated, and the remainder in grams is rounded by
                // Convert.ToInt32. Example: 1133.98 g gives 1 kg and 134 g.
                MetricWeightMajor = (int)(weightInGrams / 1000);
                MetricWeightMinor = Convert.ToInt32(weightInGrams - (double)MetricWeightMajor.Value * 1000.0);
            }
            else
            {
                if (MetricWeightMajor == null && MetricWeightMinor == null)
                {
                    WeightMajor = null;
                    WeightMinor = null;
                    return;
                }
                // Both metric parts are merged into grams (kilograms times 1000 plus grams) and
                // divided by 453.59237 to get pounds; a missing kilogram part counts as zero.
                double weightInPounds = MetricWeightMinor == null ? (double)MetricWeightMajor.Value * 1000.0 / 453.59237 : ((MetricWeightMajor != null ? (double)MetricWeightMajor.Value * 1000.0 + (double)MetricWeightMinor.Value : (double)MetricWeightMinor.Value) / 453.59237);

                // Whole pounds are truncated, and the fraction is turned into rounded ounces.
                // Example: 1 kg 500 g is about 3.3069 lb, giving 3 lb and 5 oz (0.3069 × 16 ≈
                // 4.91).
                WeightMajor = (int)weightInPounds;
                WeightMinor = Convert.ToInt32((weightInPounds - (double)WeightMajor.Value) * 16);
            }
        }

        /// <summary>
        /// Returns an empty list when the query gives null or no rows. Otherwise it builds one
        /// ConsignorDOType per row with only its ID and name set; Convert.ToString turns a DBNull
        /// name into an empty string.
        /// </summary>
        private static List<ConsignorDOType> BuildListOfAvailableConsignors(IDatabaseManager dbManager)
        {
            var consignors = new List<ConsignorDOType>();
            var dtConsignors = dbManager.GetAllConsignors();
            if (dtConsignors != null && dtConsignors.Rows.Count > 0)
            {
                foreach (DataRow drConsignor in dtConsignors.Rows)
                {
                    var consignor = new ConsignorDOType
                    {
                        ConsignorID = Convert.ToInt64(drConsignor["ConsignorID"]),
                        ConsignorName = Convert.ToString(drConsignor["ConsignorName"])
                    };
                    consignors.Add(consignor);
                }
            }

            return consignors;
        }

        /// <summary>
        /// Works the same way as the consignor loader, but over GetAllConsignorPolicies, and keeps
        /// only each policy's ID and name.
        /// </summary>
        private static List<ConsignorPolicyDO> BuildListOfAvailableConsignorPolicies(IDatabaseManager dbManager)
        {
            var policies = new List<ConsignorPolicyDO>();
            var dtPolicies = dbManager.GetAllConsignorPolicies();
            if (dtPolicies != null && dtPolicies.Rows.Count > 0)
            {
                foreach (DataRow drPolicy in dtPolicies.Rows)
                {
                    var policy = new ConsignorPolicyDO
                    {
                        ConsignorPolicyID = Convert.ToInt64(drPolicy["ConsignorPolicyID"]),
                        PolicyName = Convert.ToString(drPolicy["PolicyName"])
                    };
                    policies.Add(policy);
                }
            }

            return policies;
        }
        #endregion private methods
        #region internal methods

        /// <summary>
        /// Copies every column through the notifying setters, then takes the snapshot fields and
        /// clears IsDirty. The `as` casts need the boxed value to be exactly the named type: a
        /// DBNull, or a column of another numeric type such as double, becomes null instead of
        /// being converted.
        /// </summary>
        internal void Init(DataRow drProduct, DataRow drProductDescription = null)
        {
            // Without a description row, Description keeps whatever value it already held.
            if (drProductDescription != null)
            {
                Description = drProductDescription["Description"] as string;
            }

            // Calling .Value on the cast throws when ProductID is DBNull or is not stored as a
            // long.
            ProductID = (drProduct["ProductID"] as long?).Value;
            Title = drProduct["Title"] as string;
            SubTitle = drProduct["SubTitle"] as string;
            ConditionDescription = drProduct["ConditionDescription"] as string;

            LotSize = drProduct["LotSize"] as int?;
            MeasurementSystem = drProduct["MeasurementSystem"] as string;
            PackageLength = drProduct["PackageLength"] as decimal?;
            PackageWidth = drProduct["PackageWidth"] as decimal?;
            PackageHeight = drProduct["PackageHeight"] as decimal?;
            WeightMajor = drProduct["WeightMajor"] as decimal?;
            WeightMinor = drProduct["WeightMinor"] as decimal?;
            MetricPackageLength = drProduct["MetricPackageLength"] as decimal?;
            MetricPackageWidth = drProduct["MetricPackageWidth"] as decimal?;
            MetricPackageHeight = drProduct["MetricPackageHeight"] as decimal?;
            MetricWeightMajor = drProduct["MetricWeightMajor"] as decimal?;
            MetricWeightMinor = drProduct["MetricWeightMinor"] as decimal?;
            UPC = drProduct["UPC"] as string;
            ISBN = drProduct["ISBN"] as string;
            ISBN_13 = drProduct["ISBN_13"] as string;
            EAN = drProduct["EAN"] as string;
            ASIN = drProduct["ASIN"] as string;
            Brand = drProduct["Brand"] as string;
            MPN = drProduct["MPN"] as string;
            eBayProductReferenceID = drProduct["eBayProductReferenceID"] as string;
            eBayProductID = drProduct["eBayProductID"] as string;
            eBayProductDetailsURL = drProduct["eBayProductDetailsURL"] as string;
            // A DBNull flag reads as false; otherwise the column must be a bool.
            TrackInventory = drProduct["TrackInventory"] != System.DBNull.Value && (drProduct["TrackInventory"] as bool?).Value;
            SKU = drProduct["SKU"] as string;
            // DBNull counts become zero. Non-null values are unboxed straight to decimal, so these
            // columns must really hold decimals.
            AverageUnitCost = drProduct["AverageUnitCost"] != System.DBNull.Value ? (decimal)drProduct["AverageUnitCost"] : decimal.Zero;
            // The TotalQty* values and NumListings are plain auto-properties, so they raise no
            // change notification and do not touch IsDirty.
            TotalQtyInStock = drProduct["TotalQtyInStock"] != System.DBNull.Value ? (decimal)drProduct["TotalQtyInStock"] : decimal.Zero;
            TotalQtyScheduled = drProduct["TotalQtyScheduled"] != System.DBNull.Value ? (decimal)drProduct["TotalQtyScheduled"] : decimal.Zero;
            TotalQtyActive = drProduct["TotalQtyActive"] != System.DBNull.Value ? (decimal)drProduct["TotalQtyActive"] : decimal.Zero;
            TotalQtyToShip = drProduct["TotalQtyToShip"] != System.DBNull.Value ? (decimal)drProduct["TotalQtyToShip"] : decimal.Zero;
            TotalQtyAvailableToList = drProduct["TotalQtyAvailableToList"] != System.DBNull.Value ? (decimal)drProduct["TotalQtyAvailableToList"] : decimal.Zero;
            NumListings = drProduct["NumListings"] != System.DBNull.Value ? (int)drProduct["NumListings"] : 0;
            InventoryCountsUpdatedOn = drProduct["InventoryCountsUpdatedOn"] as DateTime?;
            IsObsolete = drProduct["IsObsolete"] != System.DBNull.Value && (drProduct["IsObsolete"] as bool?).Value;
            AdTemplateID = drProduct["AdTemplateID"] as long?;
            CFNamesAndValues = drProduct["CFNamesAndValues"] as string;
            // The dictionary used by the indexer is rebuilt here from the raw custom field text.
            // Later edits to CFNamesAndValues do not rebuild it.
            mapOfCustomFieldValuesByName = BLManagerXXX.CreateMapOfCustomFieldValuesByName(CFNamesAndValues);
            StorageLocationBin = drProduct["StorageLocationBin"] as string;
            // Convert.ToInt64 accepts any numeric column type, unlike the `as long?` cast used for
            // ProductID.
            InventoryID = Convert.ToInt64(drProduct["InventoryID"]);

            // The snapshot is taken after all setters have run, so it reflects the loaded values.
            // QtyInStock is not read from the row, so originalQtyInStock takes its current value.
            oldProductID = ProductID;
            originalSKU = SKU;
            originalQtyInStock = QtyInStock;

            // Every setter above set IsDirty, so clearing it last leaves a freshly loaded product
            // unmodified.
            IsDirty = false;
        }

        /// <summary>
        /// Returns null for a null or empty map. Otherwise it joins each entry that has a non-blank
        /// value as name=value followed by Environment.NewLine, in dictionary enumeration order.
        /// Example: {Color: "Red", Size: ""} gives "Color=Red" plus a newline. If every value is
        /// blank, the result is an empty string rather than null.
        /// </summary>
        internal string GetCustomFieldNamesAndValuesAsString()
        {
            if (mapOfCustomFieldValuesByName == null || mapOfCustomFieldValuesByName.Count == 0)
            {
                return null;
            }
            var strCFNamesAndValues = string.Empty;
            foreach (var name in mapOfCustomFieldValuesByName.Keys)
            {
                if (mapOfCustomFieldValuesByName.ContainsKey(name) && !string.IsNullOrWhiteSpace(mapOfCustomFieldValuesByName[name]))
                {
                    strCFNamesAndValues = strCFNamesAndValues + name + "=" + mapOfCustomFieldValuesByName[name] + Environment.NewLine;
                }
            }

            return strCFNamesAndValues;
        }

        #endregion internal methods

        #region public API

        /// <summary>
        /// What the last Validate found wrong; null when it passed.
        /// </summary>
        public AbstractMessageType Message { get; private set; }

        /// <summary>
        /// Clears Message, then runs the checks in order and stops at the first failure, so Message
        /// holds at most one error. A null LotSize passes, because the lifted comparison null &lt;
        /// 0 is false.
        /// </summary>
        public bool Validate()
        {
            Message = null;
            if (string.IsNullOrWhiteSpace(Title))
            {
                Message = new ErrorMessageType("Title must be entered.");
                return false;
            }
            if (LotSize < 0)
            {
                Message = new ErrorMessageType("Lot size cannot be less than zero (0)");
                return false;
            }
            if (string.IsNullOrWhiteSpace(MeasurementSystem))
            {
                Message = new ErrorMessageType("Measurement system must be selected.");
                return false;
            }

            return true;
        }

        #endregion public API

        #region properties

        /// <summary>
        /// Like every tracked property below, this setter sets IsDirty on each assignment, even
        /// when the new value equals the old one, because the flag is set whatever
        /// SetNotifyingProperty does.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetNotifyingProperty(ref _description, value);
                IsDirty = true;
            }
        }

        public long ProductID
        {
            get
            {
                return _productID;
            }
            set
            {
                SetNotifyingProperty(ref _productID, value);
                IsDirty = true;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetNotifyingProperty(ref _title, value);
                IsDirty = true;
            }
        }

        public string SubTitle
        {
            get
            {
                return _subTitle;
            }
            set
            {
                SetNotifyingProperty(ref _subTitle, value);
                IsDirty = true;
            }
        }

        public string ConditionDescription
        {
            get
            {
                return _conditionDescription;
            }
            set
            {
                SetNotifyingProperty(ref _conditionDescription, value);
                IsDirty = true;
            }
        }

        public int? LotSize
        {
            get
            {
                return _lotSize;
            }
            set
            {
                SetNotifyingProperty(ref _lotSize, value);
                IsDirty = true;
            }
        }

        /// <summary>
        /// The five Mapped* getters read this value, so they are re-notified here. The stored
        /// English and metric values are not converted when the system changes; the getters only
        /// switch which of the two they return.
        /// </summary>
        public string MeasurementSystem
        {
            get
            {
                return _measurementSystem;
            }
            set
            {
                SetNotifyingProperty(ref _measurementSystem, value);
                IsDirty = true;

                OnPropertyChanged("MappedPackageLength");
                OnPropertyChanged("MappedPackageWidth");
                OnPropertyChanged("MappedPackageHeight");
                OnPropertyChanged("MappedWeightMajor");
                OnPropertyChanged("MappedWeightMinor");
            }
        }

        public decimal? PackageLength
        {
            get
            {
                return _packageLength;
            }
            set
            {
                SetNotifyingProperty(ref _packageLength, value);
                IsDirty = true;
            }
        }

        public decimal? PackageWidth
        {
            get
            {
                return _packageWidth;
            }
            set
            {
                SetNotifyingProperty(ref _packageWidth, value);
                IsDirty = true;
            }
        }

        public decimal? PackageHeight
        {
            get
            {
                return _packageHeight;
            }
            set
            {
                SetNotifyingProperty(ref _packageHeight, value);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Holds whole pounds in the English system; SetWeights pairs it with WeightMinor as
        /// ounces.
        /// </summary>
        public decimal? WeightMajor
        {
            get
            {
                return _weightMajor;
            }
            set
            {
                SetNotifyingProperty(ref _weightMajor, value);
                IsDirty = true;
            }
        }

        public decimal? WeightMinor
        {
            get
            {
                return _weightMinor;
            }
            set
            {
                SetNotifyingProperty(ref _weightMinor, value);
                IsDirty = true;
            }
        }

        public decimal? MetricPackageLength
        {
            get
            {
                return _metricPackageLength;
            }
            set
            {
                SetNotifyingProperty(ref _metricPackageLength, value);
                IsDirty = true;
            }
        }

        public decimal? MetricPackageWidth
        {
            get
            {
                return _metricPackageWidth;
            }
            set
            {
                SetNotifyingProperty(ref _metricPackageWidth, value);
                IsDirty = true;
            }
        }

        public decimal? MetricPackageHeight
        {
            get
            {
                return _metricPackageHeight;
            }
            set
            {
                SetNotifyingProperty(ref _metricPackageHeight, value);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Holds whole kilograms in the metric system; SetWeights pairs it with MetricWeightMinor
        /// as grams.
        /// </summary>
        public decimal? MetricWeightMajor
        {
            get
            {
                return _metricWeightMajor;
            }
            set
            {
                SetNotifyingProperty(ref _metricWeightMajor, value);
                IsDirty = true;
            }
        }

        public decimal? MetricWeightMinor
        {
            get
            {
                return _metricWeightMinor;
            }
            set
            {
                SetNotifyingProperty(ref _metricWeightMinor, value);
                IsDirty = true;
            }
        }

        public string UPC
        {
            get
            {
                return _upc;
            }
            set
            {
                SetNotifyingProperty(ref _upc, value);
                IsDirty = true;
            }
        }

        public string ISBN
        {
            get
            {
                return _isbn;
            }
            set
            {
                SetNotifyingProperty(ref _isbn, value);
                IsDirty = true;
            }
        }

        public string ISBN_13
        {
            get
            {
                return _isbn_13;
            }
            set
            {
                SetNotifyingProperty(ref _isbn_13, value);
                IsDirty = true;
            }
        }


        public string EAN
        {
            get
            {
                return _ean;
            }
            set
            {
                SetNotifyingProperty(ref _ean, value);
                IsDirty = true;
            }
        }

        public string ASIN
        {
            get
            {
                return _asin;
            }
            set
            {
                SetNotifyingProperty(ref _asin, value);
                IsDirty = true;
            }
        }

        public string Brand
        {
            get
            {
                return _brand;
            }
            set
            {
                SetNotifyingProperty(ref _brand, value);
                IsDirty = true;
            }
        }

        public string MPN
        {
            get
            {
                return _mpn;
            }
            set
            {
                SetNotifyingProperty(ref _mpn, value);
                IsDirty = true;
            }
        }

        public string eBayProductReferenceID
        {
            get
            {
                return _eBayProductReferenceID;
            }
            set
            {
                SetNotifyingProperty(ref _eBayProductReferenceID, value);
                IsDirty = true;
            }
        }

        public string eBayProductID
        {
            get
            {
                return _eBayProductID;
            }
            set
            {
                SetNotifyingProperty(ref _eBayProductID, value);
                IsDirty = true;
            }
        }

        public string eBayProductDetailsURL
        {
            get
            {
                return _eBayProductDetailsURL;
            }
            set
            {
                SetNotifyingProperty(ref _eBayProductDetailsURL, value);
                IsDirty = true;
            }
        }

        public bool TrackInventory
        {
            get
            {
                return _trackInventory;
            }
            set
            {
                SetNotifyingProperty(ref _trackInventory, value);
                IsDirty = true;
            }
        }

        public string SKU
        {
            get
            {
                return _sku;
            }
            set
            {
                SetNotifyingProperty(ref _sku, value);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Init does not set this from the row, so after loading it still holds its previous value,
        /// which starts at zero.
        /// </summary>
        public int QtyInStock
        {
            get
            {
                return _qtyInStock;
            }
            set
            {
                SetNotifyingProperty(ref _qtyInStock, value);
                IsDirty = true;
            }
        }

        public decimal AverageUnitCost
        {
            get
            {
                return _averageUnitCost;
            }
            set
            {
                SetNotifyingProperty(ref _averageUnitCost, value);
                IsDirty = true;
            }
        }

        public bool IsObsolete
        {
            get
            {
                return _isObsolete;
            }
            set
            {
                SetNotifyingProperty(ref _isObsolete, value);
                IsDirty = true;
            }
        }

        public long? AdTemplateID
        {
            get
            {
                return _adTemplateID;
            }
            set
            {
                SetNotifyingProperty(ref _adTemplateID, value);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Setting this text does not update the custom field dictionary; only Init parses it into
        /// that map.
        /// </summary>
        public string CFNamesAndValues
        {
            get
            {
                return _cfFNamesAndValues;
            }
            set
            {
                SetNotifyingProperty(ref _cfFNamesAndValues, value);
                IsDirty = true;
            }
        }

        public string StorageLocationBin
        {
            get
            {
                return _storageLocationBin;
            }
            set
            {
                SetNotifyingProperty(ref _storageLocationBin, value);
                IsDirty = true;
            }
        }

        public long InventoryID
        {
            get
            {
                return _inventoryID;
            }
            set
            {
                SetNotifyingProperty(ref _inventoryID, value);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Filled only by Init from the row and otherwise plain storage, with no notification or
        /// dirty tracking.
        /// </summary>
        public decimal TotalQtyInStock { get; set; }
        public decimal TotalQtyScheduled { get; set; }
        public decimal TotalQtyActive { get; set; }
        public decimal TotalQtyToShip { get; set; }
        public decimal TotalQtyAvailableToList { get; set; }
        public int NumListings { get; set; }
        public DateTime? InventoryCountsUpdatedOn { get; set; }

        /// <summary>
        /// Returns the English field when MeasurementSystem is English, and the metric field
        /// otherwise. The setter writes both fields at 2.54 cm per inch, so they stay consistent:
        /// 10 entered under English stores 10 in and 25.4 cm, and 25.4 entered under metric stores
        /// 10 in. Null clears both. The conversion goes through double, so the stored decimal
        /// carries double rounding.
        /// </summary>
        public decimal? MappedPackageLength
        {
            get
            {
                return MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString() ? PackageLength : MetricPackageLength;
            }
            set
            {
                if (value == null)
                {
                    PackageLength = value;
                    MetricPackageLength = value;
                }
                else if (MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString())
                {
                    PackageLength = value;
                    MetricPackageLength = Convert.ToDecimal((double)value.Value * 2.54);
                }
                else
                {
                    PackageLength = Convert.ToDecimal((double)value.Value / 2.54);
                    MetricPackageLength = value;
                }
            }
        }

        /// <summary>
        /// Same paired English and metric handling as MappedPackageLength, applied to width.
        /// </summary>
        public decimal? MappedPackageWidth
        {
            get
            {
                return MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString() ? PackageWidth : MetricPackageWidth;
            }
            set
            {
                if (value == null)
                {
                    PackageWidth = value;
                    MetricPackageWidth = value;
                }
                else if (MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString())
                {
                    PackageWidth = value;
                    MetricPackageWidth = Convert.ToDecimal((double)value.Value * 2.54);
                }
                else
                {
                    PackageWidth = Convert.ToDecimal((double)value.Value / 2.54);
                    MetricPackageWidth = value;
                }
            }
        }

        /// <summary>
        /// Same paired English and metric handling as MappedPackageLength, applied to height.
        /// </summary>
        public decimal? MappedPackageHeight
        {
            get
            {
                return MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString() ? PackageHeight : MetricPackageHeight;
            }
            set
            {
                if (value == null)
                {
                    PackageHeight = value;
                    MetricPackageHeight = value;
                }
                else if (MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString())
                {
                    PackageHeight = value;
                    MetricPackageHeight = Convert.ToDecimal((double)value.Value * 2.54);
                }
                else
                {
                    PackageHeight = Convert.ToDecimal((double)value.Value / 2.54);
                    MetricPackageHeight = value;
                }
            }
        }

        /// <summary>
        /// Stores the value only in the selected system's major field, then SetWeights rebuilds
        /// both parts of the other system from the major and minor pair. Assigning null does not
        /// clear the other system unless the minor part is also null.
        /// </summary>
        public decimal? MappedWeightMajor
        {
            get
            {
                return MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString() ? WeightMajor : MetricWeightMajor;
            }
            set
            {
                if (MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString())
                {
                    WeightMajor = value;
                }
                else
                {
                    MetricWeightMajor = value;
                }

                SetWeights();
            }
        }

        /// <summary>
        /// Stores the value in the selected system's minor field (ounces or grams), then lets
        /// SetWeights recompute the other system from both parts.
        /// </summary>
        public decimal? MappedWeightMinor
        {
            get
            {
                return MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString() ? WeightMinor : MetricWeightMinor;
            }
            set
            {
                if (MeasurementSystem == eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString())
                {
                    WeightMinor = value;
                }
                else
                {
                    MetricWeightMinor = value;
                }

                SetWeights();
            }
        }

        /// <summary>
        /// Reading an unknown name returns null instead of throwing. Writing adds a new entry or
        /// overwrites an existing one. A null name throws from the dictionary. Changes stay in the
        /// map and reach text only through GetCustomFieldNamesAndValuesAsString.
        /// </summary>
        public string this[string customFieldName]
        {
            get
            {
                return !mapOfCustomFieldValuesByName.ContainsKey(customFieldName) ? null : mapOfCustomFieldValuesByName[customFieldName];
            }
            set
            {
                if (mapOfCustomFieldValuesByName.ContainsKey(customFieldName))
                {
                    mapOfCustomFieldValuesByName[customFieldName] = value;
                }
                else
                {
                    mapOfCustomFieldValuesByName.Add(customFieldName, value);
                }
            }
        }

        /// <summary>
        /// Static and shared, so replacing the list affects every product instance, and the
        /// constructor refills it only while it is null.
        /// </summary>
        public static List<string> AvailableMeasurementSystems { get; set; }

        #region Consignors

        /// <summary>
        /// Shared by all instances and loaded from the database by the first constructor that finds
        /// it null. The selection below is kept per instance.
        /// </summary>
        public static MyObservableCollection<ConsignorDOType> AvailableConsignors { get; set; }

        ConsignorDOType _selectedConsignor;
        /// <summary>
        /// Raises change notification only when the new value differs by !=. Unlike the tracked
        /// properties, it does not set IsDirty, and Init never sets it.
        /// </summary>
        public ConsignorDOType SelectedConsignor
        {
            get
            {
                return _selectedConsignor;
            }
            set
            {
                if (_selectedConsignor != value)
                {
                    _selectedConsignor = value;
                    OnPropertyChanged("SelectedConsignor");
                }
            }
        }

        #endregion Consignors

        #region ConsignorPolicies
        /// <summary>
        /// Shared by all instances and loaded only in the constructor branch that loads
        /// AvailableConsignors.
        /// </summary>
        public static MyObservableCollection<ConsignorPolicyDO> AvailableConsignorPolicies { get; set; }

        ConsignorPolicyDO _selectedConsignorPolicy;
        /// <summary>
        /// Like SelectedConsignor, it notifies only on a change, does not set IsDirty and is not
        /// filled by Init.
        /// </summary>
        public ConsignorPolicyDO SelectedConsignorPolicy
        {
            get
            {
                return _selectedConsignorPolicy;
            }
            set
            {
                if (_selectedConsignorPolicy != value)
                {
                    _selectedConsignorPolicy = value;
                    OnPropertyChanged("SelectedConsignorPolicy");
                }
            }
        }
        #endregion ConsignorPolicies

        #endregion properties
    }
}
