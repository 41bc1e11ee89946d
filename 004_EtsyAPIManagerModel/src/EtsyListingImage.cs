/*
 * Holds one listing image as properties whose setters all go through SetNotifyingProperty from
 * BaseDOType, and builds a list of such images from a parsed JSON reply. CreateFromApiResponse
 * walks the reply's "results" array in order and copies each field from its snake_case key into
 * the matching property. Every property except ListingImageId is nullable, so fields the reply
 * leaves out or sends as null stay null. The returned list keeps the order of the array.
 */
using System.Collections.Generic;
using Common.DataObject;
using Newtonsoft.Json.Linq;

namespace EtsyAPIManager.Model
{
    /// <summary>
    /// An image of a listing read from an API reply: its colour figures, its rank in the listing
    /// and the addresses of its sizes.
    /// </summary>
    public class EtsyListingImage : BaseDOType
    {
        /// <summary>
        /// Model Private Variables
        /// </summary>
        private long _listingImageId;
        private string _hexCode;
        private int? _red;
        private int? _green;
        private int? _blue;
        private int? _hue;
        private int? _saturation;
        private int? _brightness;
        private bool? _isBlackAndWhite;
        /// <summary>
        /// The timestamp is kept as the number the reply carries, with no conversion to a date.
        /// </summary>
        private double? _creationTsz;
        private long? _listingId;
        private int? _rank;
        private string _url75x75;
        private string _url170x135;
        private string _url570xN;
        private string _urlFullxFull;
        /// <summary>
        /// These hold the full-size image dimensions when the reply gives them, and stay null
        /// otherwise.
        /// </summary>
        private int? _fullHeight;
        private int? _fullWidth;

        /// <summary>
        /// Model Public Properties
        /// </summary>
        public long ListingImageId
        {
            get { return _listingImageId; }
            // Every setter passes its field by ref to SetNotifyingProperty, which is the only
            // place this class writes a field after construction.
            set { SetNotifyingProperty(ref _listingImageId, value); }
        }
        public string HexCode
        {
            get { return _hexCode; }
            set { SetNotifyingProperty(ref _hexCode, value); }
        }
        public int? Red
        {
            get { return _red; }
            set { SetNotifyingProperty(ref _red, value); }
        }
        public int? Green
        {
            get { return _green; }
            set { SetNotifyingProperty(ref _green, value); }
        }
        public int? Blue
        {
            get { return _blue; }
            set { SetNotifyingProperty(ref _blue, value); }
        }
        public int? Hue
        {
            get { return _hue; }
            set { SetNotifyingProperty(ref _hue, value); }
        }
        public int? Saturation
        {
            get { return _saturation; }
            set { SetNotifyingProperty(ref _saturation, value); }
        }
        public int? Brightness
        {
            get { return _brightness; }
            set { SetNotifyingProperty(ref _brightness, value); }
        }
        public bool? IsBlackAndWhite
        {
            get { return _isBlackAndWhite; }
            set { SetNotifyingProperty(ref _isBlackAndWhite, value); }
        }
        public double? CreationTsz
        {
            get { return _creationTsz; }
            set { SetNotifyingProperty(ref _creationTsz, value); }
        }
        public long? ListingId
        {
            get { return _listingId; }
            set { SetNotifyingProperty(ref _listingId, value); }
        }
        public int? Rank
        {
            get { return _rank; }
            set { SetNotifyingProperty(ref _rank, value); }
        }
        public string Url75x75
        {
            get { return _url75x75; }
            set { SetNotifyingProperty(ref _url75x75, value); }
        }
        public string Url170x135
        {
            get { return _url170x135; }
            set { SetNotifyingProperty(ref _url170x135, value); }
        }
        public string Url570xN
        {
            get { return _url570xN; }
            set { SetNotifyingProperty(ref _url570xN, value); }
        }
        public string UrlFullxFull
        {
            get { return _urlFullxFull; }
            set { SetNotifyingProperty(ref _urlFullxFull, value); }
        }
        public int? FullHeight
        {
            get { return _fullHeight; }
            set { SetNotifyingProperty(ref _fullHeight, value); }
        }
        public int? FullWidth
        {
            get { return _fullWidth; }
            set { SetNotifyingProperty(ref _fullWidth, value); }
        }

        // Model Data Parser
        public static List<EtsyListingImage> CreateFromApiResponse(JObject response)
        {
            // A reply without a "results" array yields a null here, and the foreach then throws.
            JArray results = (JArray)response["results"];
            // An empty "results" array yields this empty list rather than null.
            List<EtsyListingImage> items = new List<EtsyListingImage>();
            // The foreach casts each element to JObject, so a null or scalar element throws
            // InvalidCastException. For the nullable properties, a key that is missing or holds
            // JSON null converts to null instead of throwing.
            foreach (JObject item in results)
            {
                // listing_image_id is cast to a non-nullable long, so an item without it throws.
                EtsyListingImage image = new EtsyListingImage
                {
                    ListingImageId = (long)item["listing_image_id"],
                    HexCode = (string)item["hex_code"],
                    Red = (int?)item["red"],
                    Green = (int?)item["green"],
                    Blue = (int?)item["blue"],
                    Hue = (int?)item["hue"],
                    Saturation = (int?)item["saturation"],
                    Brightness = (int?)item["brightness"],
                    IsBlackAndWhite = (bool?)item["is_black_and_white"],
                    CreationTsz = (double?)item["creation_tsz"],
                    ListingId = (long?)item["listing_id"],
                    Rank = (int?)item["rank"],
                    Url75x75 = (string)item["url_75x75"],
                    Url170x135 = (string)item["url_170x135"],
                    Url570xN = (string)item["url_570xN"],
                    UrlFullxFull = (string)item["url_fullxfull"],
                    FullHeight = (int?)item["full_height"],
                    FullWidth = (int?)item["full_width"]
                };
                // Items are added in array order, so the first image in the reply is items[0]
                // whatever its rank.
                items.Add(image);
            }

            // The method never returns null; it either returns a list, possibly empty, or throws.
            return items;
        }
    }
}
