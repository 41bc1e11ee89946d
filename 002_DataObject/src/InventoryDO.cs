using Common.DataObject;
using Common.Model;
using eBayAPIManager.ebaySvc;
using System;
using System.ComponentModel;

namespace DataObject
{
    /// <summary>
    /// Class InventoryDO.
    /// </summary>
    public class InventoryDO : BaseDOType
    {
        // QtyInStock and QtyToShip don't query the db to retrieve the ledger,
        // so the values are maintained in instance variable.
        /// <summary>
        /// The quantity to ship
        /// </summary>
        private int _qtyToShip;
        /// <summary>
        /// The quantity in stock
        /// </summary>
        private int _qtyInStock;

        /// <summary>
        /// Gets or sets the inventory identifier.
        /// </summary>
        /// <value>The inventory identifier.</value>
        public long InventoryID { get; set; }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }
        /// <summary>
        /// Gets or sets the number of listings.
        /// </summary>
        /// <value>The number of listings.</value>
        public int NumListings { get; set; }
        /// <summary>
        /// Whats the qty of sales which are pending, which is to be shipped
        /// </summary>
        public int QtyScheduled { get; set; }
        /// <summary>
        /// Gets or sets the quantity active.
        /// </summary>
        /// <value>The quantity active.</value>
        public int QtyActive { get; set; }
        /// <summary>
        /// Gets or sets the quantity to ship.
        /// </summary>
        /// <value>The quantity to ship.</value>
        public int QtyToShip
        {
            get
            {
                return this._qtyToShip;
            }
            set
            {
                // Goes through SetNotifyingProperty so the grid sees the change.
                // QtyAvailableToList gets no notice of its own and is stale until it is read
                // again.
                SetNotifyingProperty<int>(ref this._qtyToShip, value, "QtyToShip");
            }
        }
        /// <summary>
        /// Gets or sets the quantity in stock.
        /// </summary>
        /// <value>The quantity in stock.</value>
        public int QtyInStock
        {
            get
            {
                return this._qtyInStock;
            }
            set
            {
                // Same as QtyToShip: QtyAvailableToList is derived from this but is not notified.
                SetNotifyingProperty<int>(ref this._qtyInStock, value, "QtyInStock");
            }
        }

        /// <summary>
        /// Gets the quantity available to list.
        /// </summary>
        /// <value>The quantity available to list.</value>
        public int QtyAvailableToList
        {
            // Can go negative when more is committed than held. Example: 10 in stock, 2 scheduled,
            // 5 active, 4 to ship gives -1.
            get
            {
                // QtyAvailableToList = QtyInStock - (QtyScheduled + QtyActive + QtyToShip);
                return QtyInStock - (this.QtyScheduled + this.QtyActive + this.QtyToShip);
            }
        }
        /// <summary>
        /// Gets or sets the updated on.
        /// </summary>
        /// <value>The updated on.</value>
        public DateTime UpdatedOn { get; set; }
        /// <summary>
        /// Gets or sets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        public long ProductID { get; set; }
        /// <summary>
        /// Gets or sets the SKU.
        /// </summary the SKU.>
        /// <value>The SKU.</value>
        public string SKU { get; set; }
    }
}
