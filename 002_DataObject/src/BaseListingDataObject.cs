/*
 * Collects the fields for a listing, mostly as nullable types, plus three internal collections
 * that are filled only through the Add methods. AddPicture, AddItemSpecific and AddCustomField
 * ignore blank input and append to a picture list, a name-to-values dictionary, and a custom-field
 * text with a list of distinct names. The Get methods return those same instances rather than
 * copies, so a caller that changes a returned list or dictionary changes this object.
 */
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DataObject
{
    public class BaseListingDataObject
    {
        #region Public Properties

        /// <summary>
        /// Here and in most later properties, the nullable type lets null mark a value that was
        /// never supplied, as distinct from false or 0.
        /// </summary>
        public bool? SaveOnly { get; set; }

        public string eBayItemID { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string ConditionDescription { get; set; }

        public int? LotSize { get; set; }

        public MeasurementSystemCodeType? MeasurementSystem { get; set; }

        public decimal? PackageLength { get; set; }

        public decimal? PackageWidth { get; set; }

        public decimal? PackageHeight { get; set; }

        public decimal? WeightMajor { get; set; }

        public decimal? WeightMinor { get; set; }

        public string UPC { get; set; }

        public string ISBN { get; set; }

        public string EAN { get; set; }

        public string Brand { get; set; }

        public string MPN { get; set; }

        public string SKU { get; set; }

        public string ASIN { get; set; }

        public decimal? AverageUnitCost { get; set; }

        public long? ConsignorID { get; set; }

        public long? ConsignorPolicyID { get; set; }

        public long? AdTemplateID { get; set; }

        public string StorageLocationBin { get; set; }

        public string Description { get; set; }

        public string DescriptionFileName { get; set; }

        public SiteCodeType? SiteID { get; set; }

        public string PrimaryCategoryID { get; set; }

        public string SecondaryCategoryID { get; set; }

        public ListingTypeCodeType? ListingType { get; set; }

        public string ListingDuration { get; set; }

        public int? AvailableQuantity { get; set; }

        public CurrencyCodeType? Currency { get; set; }

        public double? Price { get; set; }

        public double? BINPrice { get; set; }

        public double? ReservePrice { get; set; }

        public double? BestOfferAutoAcceptAmount { get; set; }

        public double? BestOfferAutoDeclineAmount { get; set; }

        public bool? BestOfferEnabled { get; set; }

        public bool? PrivateListing { get; set; }

        public string Condition { get; set; }

        public long? StoreCategoryID { get; set; }

        public long? StoreCategoryID2 { get; set; }

        public string eBayUserID { get; set; }

        public long? PaymentProfileID { get; set; }

        public long? ShippingProfileID { get; set; }

        public long? ReturnProfileID { get; set; }
        #endregion



        #region eBay Field Importers
        // ********************************************

        public long? StorageLocationID { get; set; }

        /// <summary>
        /// This is a private auto-property, so only AddCustomField builds it and only
        /// GetCFNamesAndValues exposes it. It starts as null, so GetCFNamesAndValues returns null
        /// until the first field is added.
        /// </summary>
        private string _cfNamesAndValues { get; set; }
        #endregion


        #region Specific Overrides
        // ********************************************

        public bool? TrackInventoryBySKU { get; set; }

        #endregion

        /// <summary>
        /// The readonly modifier only fixes these references. The contents still change through the
        /// Add methods and through the collections handed out by the Get methods.
        /// </summary>
        private readonly List<PictureUploadData> _pictures = new List<PictureUploadData>();
        private readonly Dictionary<string, List<string>> _itemSpecifics = new Dictionary<string, List<string>>();
        private readonly List<string> _customFieldNames = new List<string>();
        
        #region Methods
        // ********************************************

        public BaseListingDataObject()
        {
            // no default value
            // ********************************************
        }

        public void AddPicture(string localPath)
        {
            // Null, empty or whitespace paths are ignored without an error. Duplicate paths are
            // not checked and are added again.
            if (string.IsNullOrWhiteSpace(localPath))
            {
                return;
            }

            // Only LocalPath is filled. Every other PictureUploadData member keeps its default,
            // for example PictureID 0 and UploadedPath null.
            var pic = new PictureUploadData { LocalPath = localPath };

            _pictures.Add(pic);
        }

        public void AddItemSpecific(string name, string valuesDelimitedByPipeCharacter)
        {
            // A blank name or a blank value string skips the call without an error.
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(valuesDelimitedByPipeCharacter))
            {
                return;
            }

            // add values
            // ********************************************
            var value = new List<string>(valuesDelimitedByPipeCharacter.Split(new[] { "|" },
                StringSplitOptions.RemoveEmptyEntries));

            // Splitting "Red||Blue|" gives [Red, Blue] because empty entries are dropped, but a
            // space between pipes survives as an entry. A value of just "|" passes the blank check
            // and stores an empty list. Dictionary.Add throws ArgumentException if the same name
            // is added twice.
            _itemSpecifics.Add(name, value);
        }

        public void AddCustomField(string name, string value)
        {
            // Existing non-blank text gets a line break before the new pair, while null or
            // whitespace-only text is reset to empty. For example, ("Color","Red") gives
            // "Color=Red", and a following ("Size","L") gives "Color=Red", then
            // Environment.NewLine, then "Size=L". A null name or value concatenates as empty text.
            if (!string.IsNullOrWhiteSpace(_cfNamesAndValues))
            {
                _cfNamesAndValues += Environment.NewLine;
            }
            else
            {
                _cfNamesAndValues = String.Empty;
            }

            // add value
            // ********************************************
            _cfNamesAndValues = _cfNamesAndValues + name + "=" + value;

            // add name only
            if (!_customFieldNames.Contains(name))
            {
                // This list keeps each name once, while the text above keeps every pair. Adding
                // Color=Red and then Color=Blue therefore produces two lines of text but only one
                // name here.
                _customFieldNames.Add(name);
            }
        }

        public List<PictureUploadData> GetPictures()
        {
            // Returns the live list, not a copy.
            return _pictures;
        }

        public Dictionary<string, List<string>> GetItemSpecifics()
        {
            return _itemSpecifics;
        }

        public List<string> GetCustomFieldNames()
        {
            return _customFieldNames;
        }

        public string GetCFNamesAndValues()
        {
            return _cfNamesAndValues;
        }



        #endregion
    }
}
