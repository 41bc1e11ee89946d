using Common.DataObject;
using Common.Model;
using eBayAPIManager.ebaySvc;
using System.ComponentModel;

namespace DataObject
{
    /// <summary>
    /// Class ProductPictureDOType.
    /// </summary>
    public class ProductPictureDOType : BaseDOType
    {
        /// <summary>
        /// Gets or sets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        public long ProductID { get; set; }
        /// <summary>
        /// Gets or sets the local paths.
        /// </summary>
        /// <value>The local paths.</value>
        public string[] LocalPaths { get; set; }
        /// <summary>
        /// Gets or sets the uploaded paths.
        /// </summary>
        /// <value>The uploaded paths.</value>
        public string[] UploadedPaths { get; set; }
        /// <summary>
        /// Gets or sets the picture i ds.
        /// </summary>
        /// <value>The picture i ds.</value>
        public long[] PictureIDs { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductPictureDOType"/> class.
        /// </summary>
        public ProductPictureDOType()
        {
            // Fixed at 24 slots, indexed by picture position; unused slots stay null or 0 and the
            // arrays never grow.
            this.LocalPaths = new string[24];
            this.UploadedPaths = new string[24];
            this.PictureIDs = new long[24];
        }
    }
}
