using System;
using Common.DataObject;

namespace DataObject
{
    /// <summary>
    /// Class PurchaseTransactionDO.
    /// </summary>
    public class PurchaseTransactionDO : BaseDOType
    {
        /// <summary>
        /// The owner purchase do
        /// </summary>
        private readonly PurchaseDO _ownerPurchaseDO;

        /// <summary>
        /// The sno
        /// </summary>
        private int _sno;
        /// <summary>
        /// The selected product
        /// </summary>
        private System.Data.DataRowView _selectedProduct;
        /// <summary>
        /// The product identifier
        /// </summary>
        private long _productID = 0;
        /// <summary>
        /// The quantity
        /// </summary>
        private int _quantity;
        /// <summary>
        /// The sub total
        /// </summary>
        private decimal _subTotal;

        /// <summary>
        /// Gets or sets the sno.
        /// </summary>
        /// <value>The sno.</value>
        public int Sno
        {
            get
            {
                return _sno;
            }
            set
            {
                SetNotifyingProperty<int>(ref this._sno, value, "Sno");
            }
        }

        /// <summary>
        /// Gets or sets the selected product.
        /// </summary>
        /// <value>The selected product.</value>
        public System.Data.DataRowView SelectedProduct
        {
            get { return this._selectedProduct; }
            set
            {
                SetNotifyingProperty<System.Data.DataRowView>(ref this._selectedProduct, value, "SelectedProduct");
                // Raised every time, even when SetNotifyingProperty saw no change.
                OnPropertyChanged("ProductID");
            }
        }

        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        public Int64 ProductID { get { return Convert.ToInt64(SelectedProduct == null ? this._productID : SelectedProduct["ProductID"]); } }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        public int Quantity
        {
            get { return this._quantity; }
            set
            {
                if (this._quantity != value)
                {
                    this._quantity = value;
                    OnPropertyChanged("Quantity");
                    OnPropertyChanged("UnitCost");
                    // Every change updates the owner's totals, so the owner must not be null; a
                    // null owner throws here.
                    this._ownerPurchaseDO.UpdateTotals();
                }
            }
        }
        /// <summary>
        /// Gets or sets the sub total.
        /// </summary>
        /// <value>The sub total.</value>
        public decimal SubTotal
        {
            get { return this._subTotal; }
            set
            {
                if (this._subTotal != value)
                {
                    this._subTotal = value;
                    OnPropertyChanged("SubTotal");
                    OnPropertyChanged("UnitCost");
                    // Keeps TotalSubTotal in step with each edit to a row.
                    this._ownerPurchaseDO.UpdateTotals();
                }
            }
        }

        /// <summary>
        /// Gets the unit cost.
        /// </summary>
        /// <value>The unit cost.</value>
        public decimal UnitCost
        {
            get
            {
                // Zero or negative quantity returns 0, which avoids dividing by zero.
                if (this.Quantity <= 0) return 0;
                else return Math.Round(this.SubTotal/this.Quantity, 2);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PurchaseTransactionDO"/> class.
        /// </summary>
        /// <param name="ownerPurchaseDO">The owner purchase do.</param>
        public PurchaseTransactionDO(PurchaseDO ownerPurchaseDO)
        {
            this._ownerPurchaseDO = ownerPurchaseDO;
            // Goes through the setter, so UpdateTotals is called on the owner before this row is
            // added to its list.
            this.Quantity = 1;
        }

        /// <summary>
        /// Sets the product by identifier.
        /// </summary>
        /// <param name="productID">The product identifier.</param>
        public void SetProductByID(long productID)
        {
            // Raises no notice for ProductID, and has no effect while a row is selected.
            this._productID = productID;
        }
    }
}
