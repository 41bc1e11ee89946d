using Common.DataObject;
using eBayAPIManager.ebaySvc;
using System;

namespace DataObject
{
    /// <summary>
    /// Class OfferDO.
    /// </summary>
    public class OfferDO : BaseDOType
    {
        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        /// <value>The item identifier.</value>
        public string ItemID { get; set; }
        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public string UserID { get; set; }
        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>The action.</value>
        public string Action { get; set; }
        /// <summary>
        /// Gets or sets the currency.
        /// </summary>
        /// <value>The currency.</value>
        public string Currency { get; set; }
        /// <summary>
        /// Gets or sets the maximum bid.
        /// </summary>
        /// <value>The maximum bid.</value>
        public double? MaxBid { get; set; }
        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        public int? Quantity { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [second chance enabled].
        /// </summary>
        /// <value><c>true</c> if [second chance enabled]; otherwise, <c>false</c>.</value>
        public bool SecondChanceEnabled { get; set; }
        /// <summary>
        /// Gets or sets the time bid.
        /// </summary>
        /// <value>The time bid.</value>
        public DateTime? TimeBid { get; set; }
        /// <summary>
        /// Gets or sets the highest bid amount.
        /// </summary>
        /// <value>The highest bid amount.</value>
        public double? HighestBid { get; set; }
        /// <summary>
        /// Gets or sets the converted price.
        /// </summary>
        /// <value>The converted price.</value>
        public double? ConvertedPrice { get; set; }
    }
}
