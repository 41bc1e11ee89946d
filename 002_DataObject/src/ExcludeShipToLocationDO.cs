using System;
using Common;
using Common.DataObject;

namespace DataObject
{
    /// <summary>
    /// Class ExcludeShipToLocationDO.
    /// </summary>
    public class ExcludeShipToLocationDO : BaseDOType
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the parent identifier.
        /// </summary>
        /// <value>The parent identifier.</value>
        public string ParentId { get; set; }

        /// <summary>
        /// The is checked
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// </summary>
        /// <value><c>true</c> if this instance is checked; otherwise, <c>false</c>.</value>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                // Only a real change goes on, which also ends the downward pass once a child
                // already holds the value.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    // Raised before the children are updated, so listeners see the parent change
                    // first.
                    OnPropertyChanged("IsChecked");
                    // Pushes the value down the tree; a child's setter recurses into its own
                    // children. Checking a child never updates its parent.
                    this.SetIsChecked(this.Children, this._isChecked);
                }
            }
        }

        

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>The children.</value>
        public MyObservableCollection<ExcludeShipToLocationDO> Children { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcludeShipToLocationDO"/> class.
        /// </summary>
        public ExcludeShipToLocationDO()
        {
            // Built at construction so SetIsChecked never meets a null list unless Children is
            // later set to null.
            Children = MyObservableCollection<ExcludeShipToLocationDO>.CreateObservableCollection();
        }

        /// <summary>
        /// Sets the is checked.
        /// </summary>
        /// <param name="Children">The children.</param>
        /// <param name="isChecked">if set to <c>true</c> [is checked].</param>
        private void SetIsChecked(MyObservableCollection<ExcludeShipToLocationDO> Children, Boolean isChecked)
        {
            foreach (var child in Children)
            {
                // Goes through the property setter, not the field, so each child raises its own
                // notice and cascades further.
                child.IsChecked = isChecked;
            }
        }
    }
}
