using Common;
using Common.DataObject;
using Common.Model;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace DataObject
{
    /// <summary>
    /// Class PurchaseDO.
    /// </summary>
    public class PurchaseDO : BaseDOType
    {
        /// <summary>
        /// The selected supplier
        /// </summary>
        private DataRowView _selectedSupplier;
        /// <summary>
        /// The purchase date
        /// </summary>
        private DateTime _purchaseDate;
        /// <summary>
        /// The total amount
        /// </summary>
        private decimal _totalAmount;
        /// <summary>
        /// The invoice NBR
        /// </summary>
        private string _invoiceNbr;

        /// <summary>
        /// Gets or sets the purchase identifier.
        /// </summary>
        /// <value>The purchase identifier.</value>
        public long PurchaseID { get; set; }
        /// <summary>
        /// Gets or sets the selected supplier.
        /// </summary>
        /// <value>The selected supplier.</value>
        public DataRowView SelectedSupplier
        {
            get { return this._selectedSupplier; }
            set
            {
                // Compared by reference, so selecting another DataRowView for the same row still
                // counts as a change.
                if (!ReferenceEquals(this._selectedSupplier, value))
                {
                    this._selectedSupplier = value;
                    OnPropertyChanged("SelectedSupplier");
                    // SupplierID reads from the selected row, so its notice is raised alongside.
                    OnPropertyChanged("SupplierID");
                }
            }
        }

        /// <summary>
        /// Gets or sets the purchase date.
        /// </summary>
        /// <value>The purchase date.</value>
        public DateTime PurchaseDate
        {
            get { return this._purchaseDate; }
            set
            {
                if (this._purchaseDate != value)
                {
                    this._purchaseDate = value;
                    OnPropertyChanged("PurchaseDate");
                }
            }
        }
        /// <summary>
        /// Gets or sets the total amount.
        /// </summary>
        /// <value>The total amount.</value>
        public decimal TotalAmount
        {
            get { return this._totalAmount; }
            set
            {
                if (this._totalAmount != value)
                {
                    this._totalAmount = value;
                    OnPropertyChanged("TotalAmount");
                }
            }
        }
        /// <summary>
        /// Gets or sets the invoice NBR.
        /// </summary>
        /// <value>The invoice NBR.</value>
        public string InvoiceNbr
        {
            get
            {
                return this._invoiceNbr;
            }
            set
            {
                SetNotifyingProperty<string>(ref this._invoiceNbr, value, "InvoiceNbr");
            }
        }
        /// <summary>
        /// Gets or sets the purchase transactions.
        /// </summary>
        /// <value>The purchase transactions.</value>
        public MyObservableCollection<PurchaseTransactionDO> PurchaseTransactions { get; set; }
        /// <summary>
        /// Gets the supplier identifier.
        /// </summary>
        /// <value>The supplier identifier.</value>
        public long SupplierID { get { return Convert.ToInt64(SelectedSupplier != null ? SelectedSupplier["SupplierID"] : 0); } }
        /// <summary>
        /// Gets the total quantity.
        /// </summary>
        /// <value>The total quantity.</value>
        public int TotalQuantity
        {
            get
            {
                var qty = 0;
                // Summed on every read and notified through UpdateTotals.
                foreach(var pt in this.PurchaseTransactions)
                {
                    qty += pt.Quantity;
                }
                return qty;
            }
        }

        /// <summary>
        /// Gets the total sub total.
        /// </summary>
        /// <value>The total sub total.</value>
        public decimal TotalSubTotal
        {
            get
            {
                var subTotal = 0m;
                foreach (var pt in this.PurchaseTransactions)
                {
                    subTotal += pt.SubTotal;
                }
                return subTotal;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PurchaseDO"/> class.
        /// </summary>
        public PurchaseDO()
        {
            // UTC, so a date shown on screen is one day off around local midnight unless
            // converted.
            PurchaseDate = DateTime.UtcNow;
            PurchaseTransactions = MyObservableCollection<PurchaseTransactionDO>.CreateObservableCollection();
        }

        /// <summary>
        /// Adds the purchase transaction row.
        /// </summary>
        public void AddPurchaseTransactionRow()
        {
            // Sno is the row's index, so it equals Count before the add: rows are 0, 1, 2 and so
            // on.
            var ptDO = new PurchaseTransactionDO(this) { Sno = this.PurchaseTransactions.Count };
            this.PurchaseTransactions.Add(ptDO);
            UpdateTotals();
        }

        /// <summary>
        /// Deletes the purchase transaction.
        /// </summary>
        /// <param name="sno">The sno.</param>
        public void DeletePurchaseTransaction(int sno)
        {
            // An index out of range is ignored, so nothing is removed and no notice is raised.
            if (sno < 0 || sno >= this.PurchaseTransactions.Count) return;

            var deleted = false;
            var tempSno = 0;
            PurchaseTransactionDO purDOToDelete = null;
            foreach (var acTransDO in this.PurchaseTransactions)
            {
                // The row at sno is skipped; every other row is renumbered from 0, so later rows
                // shift down by one. Example: deleting 1 of 0,1,2,3 leaves 0,1,2.
                if (!deleted && sno == tempSno)
                {
                    deleted = true;
                    purDOToDelete = acTransDO;
                }
                else acTransDO.Sno = tempSno++;
            }

            // Removed after the loop, since removing while enumerating the collection would throw.
            this.PurchaseTransactions.Remove(purDOToDelete);
            UpdateTotals();
        }

        /// <summary>
        /// Updates the totals.
        /// </summary>
        public void UpdateTotals()
        {
            OnPropertyChanged("TotalQuantity");
            OnPropertyChanged("TotalSubTotal");
        }
    }
}
