/*
 * Builds a ShopifyProductImage either from an image object returned by the Shopify API or from a
 * stored DataRow read through ImportUsingExcel.GetFieldValue. ProductModelCreator calls the JSON
 * overload for each entry of a product's images array. Both overloads fill VariantIds; the DataRow
 * overload gets them by splitting a comma list.
 */
namespace ShopifyShared.Utils
{
    using Newtonsoft.Json.Linq;
    using ShopifyShared.Model;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public static class ImageModelCreator
    {
        /// <summary>
        /// created_at, id, position, product_id and updated_at are cast to non-nullable types, so
        /// each must be present with a value; src becomes null when absent.
        /// </summary>
        public static ShopifyProductImage CreateModel(JObject shopifyImage)
        {
            ShopifyProductImage image = new ShopifyProductImage()
            {
                CreatedAt = (DateTime)shopifyImage["created_at"],
                Id = (long)shopifyImage["id"],
                Position = (int)shopifyImage["position"],
                ProductId = (long)shopifyImage["product_id"],
                Src = (string)shopifyImage["src"],
                UpdatedAt = (DateTime)shopifyImage["updated_at"]
            };

            // variant_ids is optional; every element is cast to long and appended, so [101, 102]
            // adds two ids.
            if (shopifyImage["variant_ids"] != null)
            {
                image.VariantIds.AddRange(shopifyImage["variant_ids"].Select(variant => (long)variant));
            }

            return image;
        }

        public static ShopifyProductImage CreateModel(DataRow dr)
        {
            ShopifyProductImage image = new ShopifyProductImage()
            {
                ImageId     = ImportUsingExcel.GetFieldValue<long>(dr, "ImageId"),
                SP_SysId    = ImportUsingExcel.GetFieldValue<long>(dr, "SP_SysId"),

                Position    = ImportUsingExcel.GetFieldValue<long>(dr, "Position"),

                //  These values might not be NULL indicating that they may not have been exported from Shopify.
                Id          = ImportUsingExcel.GetFieldValue<long?>(dr, "Id"),
                ProductId   = ImportUsingExcel.GetFieldValue<long?>(dr, "ProductId"),

                AltText     = ImportUsingExcel.GetFieldValue<string>(dr, "AltText"),
                CreatedAt   = ImportUsingExcel.GetFieldValue<DateTime?>(dr, "CreatedAt"),
                Src         = ImportUsingExcel.GetFieldValue<string>(dr, "Src"),
                UpdatedAt   = ImportUsingExcel.GetFieldValue<DateTime?>(dr, "UpdatedAt")
            };

            // The ids are stored as one text cell: "101,,102" splits to 101 and 102 because empty
            // entries are dropped, while an entry that is not a whole number makes long.Parse
            // throw out of this method.
            string variantIds = ImportUsingExcel.GetFieldValue<string>(dr, "VariantIds");

            if (!string.IsNullOrWhiteSpace(variantIds))
            {
                string[] variantIdsArray = variantIds.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                List<long> variantList = image.VariantIds;

                foreach (string variantId in variantIdsArray)
                {
                    variantList.Add(long.Parse(variantId));
                }
            }

            // A missing or empty cell gives DateTime.MinValue here, because these targets are not
            // nullable.
            image.DateCreated       = ImportUsingExcel.GetFieldValue<DateTime>(dr, "DateCreated");
            image.DateLastUpdated   = ImportUsingExcel.GetFieldValue<DateTime>(dr, "DateLastUpdated");
            return image;
        }
    }
}
