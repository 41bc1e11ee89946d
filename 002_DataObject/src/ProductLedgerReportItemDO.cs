using Common.DataObject;
using Common.Model;
using eBayAPIManager.ebaySvc;
using System;
using System.ComponentModel;

namespace DataObject
{
    /// <summary>
    /// Class ProductLedgerReportItemDO.
    /// </summary>
    public class ProductLedgerReportItemDO : BaseDOType
    {
        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        public DateTime? Date { get; set; }
        /// <summary>
        /// Gets or sets the quantity in.
        /// </summary>
        /// <value>The quantity in.</value>
        public int? QuantityIn { get; set; }
        /// <summary>
        /// Gets or sets the quantity out.
        /// </summary>
        /// <value>The quantity out.</value>
        public int? QuantityOut { get; set; }
        /// <summary>
        /// Gets or sets the quantity balance.
        /// </summary>
        /// <value>The quantity balance.</value>
        public int QuantityBalance { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { set; get; }
    }
}
