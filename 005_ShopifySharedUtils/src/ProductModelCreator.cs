namespace ShopifyShared.Utils
{
    using Newtonsoft.Json.Linq;
    using ShopifyShared.Model;
    using System;
    using System.Data;

    public static class ProductModelCreator
    {
        /// <summary>
        /// Id and CreatedAt go through Convert, so null becomes 0 or DateTime.MinValue, but a
        /// missing published_at or updated_at key makes .Type throw.
        /// </summary>
        public static ShopifyProduct CreateModel(JObject shopifyProduct)
        {
            ShopifyProduct product = new ShopifyProduct(CreationSourceEnum.Imported)
            {
                Id      = Convert.ToInt64(shopifyProduct["id"]),
                Title   = (string)shopifyProduct["title"],

                // dateCreated will be the time when product was created in ERP/WMS.
                // Similarly dateLastUpdated will be the time when product was last updated in ERP/WMS.
                // createdAt and updatedAt will be the timestamps when product was created and updated in Shopify.

                // The fact that createdAt can be different than dateCreated is interesting.
                // This is useful when importing multiple products from WMS to Shopify.
                // Especially when a certain product fails to import and we need to be able to track exactly 
                // what error occurred for that specific product.
                // createdAt and updatedAt will have the same value until the product is updated within
                // the dashboard interface in Shopify.  Then updatedAt and createdAt can begin to differ.

                BodyHtml    = (string)shopifyProduct["body_html"],
                CreatedAt   = Convert.ToDateTime(shopifyProduct["created_at"]),
            };

            // gift_card is checked only for a missing key. An explicit null still reaches
            // Convert.ToBoolean, which gives false.
            if (shopifyProduct["gift_card"] != null)
            {
                product.GiftCard = Convert.ToBoolean(shopifyProduct["gift_card"]);
            }
            product.Handle      = (string)shopifyProduct["handle"];

            product.MetafieldsGlobalTitleTag        = (string)shopifyProduct["metafields_global_title_tag"];
            product.MetafieldsGlobalDescriptionTag  = (string)shopifyProduct["metafields_global_description_tag"];

            // product_type: Merchants can use this field to categorize their products. The field can be a free form text field, and has a maximum of 255 characters.
            product.ProductType = (string)shopifyProduct["product_type"];

            // published_at: The date and time (ISO 8601 format) when the product was published. Can be set to null to unpublish the product from the Online Store channel.
            // published: If set to true, this value will set published_at to the current date and time. If set to false or left unpassed, the value of published_at won't be affected.
            if (shopifyProduct["published_at"].Type != JTokenType.Null)
            {
                // Published is worked out from whether published_at is null, not read from the
                // JSON.
                product.Published   = true;
                product.PublishedAt = Convert.ToDateTime(shopifyProduct["published_at"]);
            }
            else
            {
                product.Published  = false;
            }

            product.PublishedScope  = (string)shopifyProduct["published_scope"];
            product.Tags            = (string)shopifyProduct["tags"];
            product.TemplateSuffix  = (string)shopifyProduct["template_suffix"];
            if (shopifyProduct["updated_at"].Type != JTokenType.Null)
            {
                // UpdatedAt may be NULL.  This is the case if product has never been updated since it was created in Shopify.
                product.UpdatedAt = Convert.ToDateTime(shopifyProduct["updated_at"]);
            }
            product.Vendor = (string)shopifyProduct["vendor"];

            if (shopifyProduct["images"] != null)
            {
                foreach (JToken shopifyImage in shopifyProduct["images"])
                {
                    ShopifyProductImage image = ImageModelCreator.CreateModel((JObject)shopifyImage);
                    product.Images.Add(image);
                }
            }

            if (shopifyProduct["metafields"] != null)
            {
                foreach (JToken metafield in shopifyProduct["metafields"])
                {
                    ShopifyMetafield eMetafield = MetafieldModelCreator.CreateModel((JObject)metafield);
                    product.Metafields.Add(eMetafield);
                }
            }

            if (shopifyProduct["options"] != null)
            {
                // Each element must be a JSON object, because the cast to JObject throws for any
                // other token.
                foreach (JToken shopifyOption in shopifyProduct["options"])
                {
                    ShopifyProductOption option = ProductOptionModelCreator.CreateModel((JObject)shopifyOption);
                    product.Options.Add(option);
                }
            }

            if (shopifyProduct["variants"] != null)
            {
                foreach (JToken shopifyVariant in shopifyProduct["variants"])
                {
                    // <variant> will contain things like Option1, option2, Option3, etc...
                    ShopifyProductVariant variant = ProductVariantModelCreator.CreateModel((JObject)shopifyVariant);
                    product.Variants.Add(variant);
                }
            }
            return product;
        }
        public static ShopifyProduct CreateModel(DataRow dr)
        {
            string tempCreationSource   = ImportUsingExcel.GetFieldValue<string>(dr, "CreationSource");
            // A missing or null CreationSource makes Enum.Parse throw, and the name must match
            // exactly.
            CreationSourceEnum creationSource = (CreationSourceEnum)Enum.Parse(typeof(CreationSourceEnum), tempCreationSource);

            // Product
            ShopifyProduct product = new ShopifyProduct(creationSource)
            {
                SysId   = ImportUsingExcel.GetFieldValue<long>(dr, "SysId"),

                //  These values might not be NULL indicating that they may not have been exported from Shopify.
                Id      = ImportUsingExcel.GetFieldValue<long?>(dr, "Id"),

                Title   = ImportUsingExcel.GetFieldValue<string>(dr, "Title"),

                // dateCreated will be the time when product was created in ERP/WMS.
                // Similarly dateLastUpdated will be the time when product was last updated in ERP/WMS.
                // createdAt and updatedAt will be the timestamps when product was created and updated in Shopify.

                // The fact that createdAt can be different than dateCreated is interesting.
                // This is useful when importing multiple products from WMS to Shopify.
                // Especially when a certain product fails to import and we need to be able to track exactly 
                // what error occurred for that specific product.
                // createdAt and updatedAt will have the same value until the product is updated within
                // the dashboard interface in Shopify.  Then updatedAt and createdAt can begin to differ.

                BodyHtml    = ImportUsingExcel.GetFieldValue<string>(dr, "BodyHtml"),
                CreatedAt   = ImportUsingExcel.GetFieldValue<DateTime?>(dr, "CreatedAt"),

                GiftCard    = ImportUsingExcel.GetFieldValue<bool>(dr, "GiftCard"),

                Handle      = ImportUsingExcel.GetFieldValue<string>(dr, "Handle"),

                MetafieldsGlobalTitleTag       = ImportUsingExcel.GetFieldValue<string>(dr, "MetafieldsGlobalTitleTag"),
                MetafieldsGlobalDescriptionTag = ImportUsingExcel.GetFieldValue<string>(dr, "MetafieldsGlobalDescriptionTag"),

                // product_type: Merchants can use this field to categorize their products. The field can be a free form text field, and has a maximum of 255 characters.
                ProductType = ImportUsingExcel.GetFieldValue<string>(dr, "ProductType"),

                // published_at: The date and time (ISO 8601 format) when the product was published. Can be set to null to unpublish the product from the Online Store channel.
                // published: If set to true, this value will set published_at to the current date and time. If set to false or left unpassed, the value of published_at won't be affected.
                PublishedAt = ImportUsingExcel.GetFieldValue<DateTime?>(dr, "PublishedAt"),

                Published = ImportUsingExcel.GetFieldValue<bool>(dr, "Published"),
                PublishedScope = ImportUsingExcel.GetFieldValue<string>(dr, "PublishedScope"),
                Tags = ImportUsingExcel.GetFieldValue<string>(dr, "Tags"),
                TemplateSuffix = ImportUsingExcel.GetFieldValue<string>(dr, "TemplateSuffix"),

                // UpdatedAt may be NULL.  This is the case if product has never been updated since it was created in Shopify.
                UpdatedAt = ImportUsingExcel.GetFieldValue<DateTime?>(dr, "UpdatedAt"),

                Vendor = ImportUsingExcel.GetFieldValue<string>(dr, "Vendor"),

                DateCreated = ImportUsingExcel.GetFieldValue<DateTime>(dr, "DateCreated"),
                DateLastUpdated = ImportUsingExcel.GetFieldValue<DateTime>(dr, "DateLastUpdated"),
            };
            return product;
        }
    }
}
