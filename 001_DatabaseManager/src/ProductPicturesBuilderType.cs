/*
 * Builds a dictionary from eBay ItemID to a ProductPictureDOType holding the item's uploaded
 * picture URLs and a local path array of the same length. CreateProductPictureDO returns an object
 * for every item, so every item gets an entry, and items without pictures get two empty arrays.
 */
using eBayAPIManager.ebaySvc;
using DataObject;
using System.Collections.Generic;

namespace DatabaseManager
{
    public static class ProductPicturesBuilderType
    {
        #region Methods

        public static IDictionary<string, ProductPictureDOType> CreateProductPictureDOs(ItemType[] items)
        {
            // A null array throws NullReferenceException here, and Add below throws on a duplicate
            // ItemID.
            IDictionary<string, ProductPictureDOType> mapOfSKUToProductPictureDOs = new Dictionary<string, ProductPictureDOType>(items.Length);
            foreach (ItemType item in items)
            {
                ProductPictureDOType productPictureDOType = CreateProductPictureDO(item);
                if (productPictureDOType != null)
                {
                    mapOfSKUToProductPictureDOs.Add(item.ItemID, productPictureDOType);
                }
            }

            return mapOfSKUToProductPictureDOs;
        }

        internal static ProductPictureDOType CreateProductPictureDO(ItemType item)
        {
            ProductPictureDOType productPictures = new ProductPictureDOType();
            if (item.PictureDetails != null && item.PictureDetails.PictureURL != null)
            {
                // Holds the item's own array, not a copy.
                productPictures.UploadedPaths = item.PictureDetails.PictureURL;
                productPictures.LocalPaths = new string[productPictures.UploadedPaths.Length];
                // Local paths line up index-for-index with the uploaded URLs and start empty, e.g.
                // three URLs give three empty local paths.
                for (int ii = 0; ii < productPictures.LocalPaths.Length; ++ii)
                {
                    productPictures.LocalPaths[ii] = string.Empty;
                }
            }
            else
            {
                // Empty arrays rather than null, so callers can read Length without checks.
                productPictures.UploadedPaths = new string[0];
                productPictures.LocalPaths = new string[0];
            }

            return productPictures;
        }

        #endregion
    }
}
