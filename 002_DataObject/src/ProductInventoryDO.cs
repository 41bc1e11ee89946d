using Common.DataObject;
using Common.Model;
using eBayAPIManager.ebaySvc;

namespace DataObject
{
    /// <summary>
    /// Class ProductInventoryDO.
    /// </summary>
    public class ProductInventoryDO : BaseDOType
    {
        /// <summary>
        /// The quantity opening
        /// </summary>
        private int _qtyOpening = 0;

        /// <summary>
        /// Gets or sets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        public long ProductID { get; set; }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }
        
        /// <summary>
        /// Gets or sets the SKU.
        /// </summary the SKU.>
        /// <value>The SKU.</value>
        public string SKU { get; set; }
        /// <summary>
        /// Gets or sets the number of listings.
        /// </summary>
        /// <value>The number of listings.</value>
        public int NumListings { get; set; }
        /// <summary>
        /// Gets or sets the quantity opening.
        /// </summary>
        /// <value>The quantity opening.</value>
        public int QtyOpening
        {
            get
            {
                return this._qtyOpening;
            }
            set
            {
                // QtyInStock and QtyAvailableToList derive from QtyOpening, so each gets its own
                // notice. The other Qty setters raise none and leave them stale.
                if (this._qtyOpening != value)
                {
                    this._qtyOpening = value;
                    OnPropertyChanged("QtyOpening");
                    OnPropertyChanged("QtyInStock");
                    OnPropertyChanged("QtyAvailableToList");
                }
            }
        }
        /// <summary>
        /// Gets or sets the quantity inwards.
        /// </summary>
        /// <value>The quantity inwards.</value>
        public int QtyInwards { get; set; }
        /// <summary>
        /// Gets or sets the quantity scheduled.
        /// </summary>
        /// <value>The quantity scheduled.</value>
        public int QtyScheduled { get; set; }
        /// <summary>
        /// Gets or sets the quantity active.
        /// </summary>
        /// <value>The quantity active.</value>
        public int QtyActive { get; set; }
        /// <summary>
        /// Gets or sets the quantity sold.
        /// </summary>
        /// <value>The quantity sold.</value>
        public int QtySold { get; set; }
        /// <summary>
        /// Gets or sets the quantity sold and shipped.
        /// </summary>
        /// <value>The quantity sold and shipped.</value>
        public int QtySoldAndShipped { get; set; }
        /// <summary>
        /// Gets or sets the quantity shipped returned.
        /// </summary>
        /// <value>The quantity shipped returned.</value>
        public int QtyShippedReturned { get; set; }
        /// <summary>
        /// Gets the quantity to ship.
        /// </summary>
        /// <value>The quantity to ship.</value>
        public int QtyToShip
        {
            // Sold but not yet shipped. Example: 12 sold, 9 shipped gives 3.
            get { return this.QtySold - this.QtySoldAndShipped; }
        }

        /// <summary>
        /// Gets the quantity in stock.
        /// </summary>
        /// <value>The quantity in stock.</value>
        public int QtyInStock
        {
            get
            {
                // QtyInStock = qtyOpening + qtyInwards + qtyShippedReturned - qtySoldAndShipped
                return this.QtyOpening + this.QtyInwards + this.QtyShippedReturned - this.QtySoldAndShipped;
            }
        }

        /// <summary>
        /// Gets the quantity available to list.
        /// </summary>
        /// <value>The quantity available to list.</value>
        public int QtyAvailableToList
        {
            get
            {
                // QtyAvailableToList = qtyInStock - (qtyScheduled + qtyActive + qtyToShip)
                return QtyInStock - (this.QtyScheduled + this.QtyActive + this.QtyToShip);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [track inventory].
        /// </summary>
        /// <value><c>true</c> if [track inventory]; otherwise, <c>false</c>.</value>
        public bool TrackInventory { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is obsolete.
        /// </summary>
        /// <value><c>true</c> if this instance is obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete { get; set; }
    }
}
