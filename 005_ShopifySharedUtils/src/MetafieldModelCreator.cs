/*
 * Builds a ShopifyMetafield either from a metafield object of the Shopify API, as
 * ProductModelCreator does for a product's metafields, or from a stored DataRow read with
 * ImportUsingExcel.GetFieldValue. The JSON overload needs values for its non-nullable fields,
 * while the row overload tolerates gaps through nullable types.
 */
namespace ShopifyShared.Utils
{
    using Newtonsoft.Json.Linq;
    using ShopifyShared.Model;
    using System;
    using System.Data;
    using System.Linq;

    public static class MetafieldModelCreator
    {
        /// <summary>
        /// created_at, id, owner_id and updated_at are cast to non-nullable types, so each must be
        /// present with a value; the string keys become null when absent.
        /// </summary>
        public static ShopifyMetafield CreateModel(JObject metafield)
        {
            ShopifyMetafield returnVal;

            returnVal = new ShopifyMetafield()
            {
                CreatedAt       = (DateTime)metafield["created_at"],
                Description     = (string)metafield["description"],
                Id              = (long)metafield["id"],
                Key             = (string)metafield["key"],
                Namespace       = (string)metafield["namespace"],
                OwnerId         = (long)metafield["owner_id"],
                OwnerResource   = (string)metafield["owner_resource"],
                UpdatedAt       = (DateTime)metafield["updated_at"],
                Value           = (string)metafield["value"],
                ValueType       = (string)metafield["value_type"],
            };
            return returnVal;
        }
        /// <summary>
        /// Column names here are the model's property names, not sheet headers. MetafieldId,
        /// DateCreated and DateLastUpdated fall back to 0 and DateTime.MinValue when missing or
        /// empty, and the other fields fall back to null.
        /// </summary>
        public static ShopifyMetafield CreateModel(DataRow dr)
        {
            ShopifyMetafield metafield = new ShopifyMetafield()
            {
                MetafieldId = ImportUsingExcel.GetFieldValue<long>(dr, "MetafieldId"),

                //  These values might not be NULL indicating that they may not have been exported from Shopify.
                Id = ImportUsingExcel.GetFieldValue<long?>(dr, "Id"),
                CreatedAt = ImportUsingExcel.GetFieldValue<DateTime?>(dr, "CreatedAt"),
                Description = ImportUsingExcel.GetFieldValue<string>(dr, "Description"),
                Key = ImportUsingExcel.GetFieldValue<string>(dr, "Key"),
                Namespace = ImportUsingExcel.GetFieldValue<string>(dr, "Namespace"),
                OwnerId = ImportUsingExcel.GetFieldValue<long?>(dr, "OwnerId"),
                OwnerResource = ImportUsingExcel.GetFieldValue<string>(dr, "OwnerResource"),
                UpdatedAt = ImportUsingExcel.GetFieldValue<DateTime?>(dr, "UpdatedAt"),
                Value = ImportUsingExcel.GetFieldValue<string>(dr, "Value"),
                ValueType = ImportUsingExcel.GetFieldValue<string>(dr, "ValueType"),

                DateCreated = ImportUsingExcel.GetFieldValue<DateTime>(dr, "DateCreated"),
                DateLastUpdated = ImportUsingExcel.GetFieldValue<DateTime>(dr, "DateLastUpdated"),
            };
            return metafield;
        }
    }
}
