/*
 * Turns the rows of a product sheet into ShopifyProduct models, one product per distinct Handle
 * and one variant per row. Import first checks that the mandatory Title column exists. It then
 * walks the rows in order, skips rows whose handle is blank or starts with '#', and passes each
 * remaining row to CreateProduct together with any product already built for that handle. Failures
 * are caught per row and stored in ErrorMessageByRowIndex under a one-based row number, so one bad
 * row does not stop the rest. GetFieldValue is the shared cell reader, and the model creators also
 * use it for stored rows.
 */
namespace ShopifyShared.Utils
{
    using Common;
    using ShopifyShared.Model;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public class ImportUsingExcel
    {
        // Public variables.
        #region "Public Variables"
        public DateTime StartTime;
        /// <summary>
        /// Set when the DataTable overload finishes; it is not set when that overload returns null
        /// for missing columns.
        /// </summary>
        public DateTime EndTime;
        /// <summary>
        /// Number of rows in the table, skipped rows included.
        /// </summary>
        public int TotalToProcess;
        /// <summary>
        /// Zero-based index of the row being processed. It starts at -1, so after the loop it is
        /// one less than TotalToProcess: 3 rows end at 2.
        /// </summary>
        public int TotalProcessed;
        /// <summary>
        /// Filled only when required columns are missing, in which case Import returns null.
        /// </summary>
        public string ErrorMessage;
        /// <summary>
        /// Keyed by one-based data row number, so the third data row is key 3; entries build up
        /// across Import calls on the same instance.
        /// </summary>
        public Dictionary<int, string> ErrorMessageByRowIndex = new Dictionary<int, string>();
        #endregion

        // Public methods.
        #region "Public Methods"
        public List<ShopifyProduct> Import(string strFile, string sheetName)
        {
            // StartTime is set only by this overload; the table overload it calls sets EndTime.
            this.StartTime = DateTime.UtcNow;

            DataTable SheetDT = ExcelReader.LoadXLS(strFile, sheetName);
            return Import(SheetDT);
        }
        /// <summary>
        /// Applies the row rules to a table whose columns are named as in the sheet; the CSV import
        /// hands its rows in here too.
        /// </summary>
        internal List<ShopifyProduct> Import(DataTable SheetDT)
        {
            // Articles must be specified.
            HashSet<string> listOfMandatoryColumns = BuildListOfMandatoryColumns();

            // Returns the mandatory names absent from the table, giving e.g. "Missing required
            // fields: Title"; no rows are read in that case.
            HashSet<string> missingRequiredFields = CheckIfAllMandatoryColumnsExist(SheetDT, listOfMandatoryColumns);
            if (missingRequiredFields.Count > 0)
            {
                this.ErrorMessage = "Missing required fields: " + string.Join(",", missingRequiredFields);
                return null;
            }

            List<ShopifyProduct> productList = new List<ShopifyProduct>();
            // Keys are handles as written and are compared case-sensitively, so "Shirt" and
            // "shirt" become two products.
            Dictionary<string, ShopifyProduct> productHandleDictionary = new Dictionary<string, ShopifyProduct>();
            this.TotalToProcess = SheetDT.Rows.Count;
            this.TotalProcessed = -1; // Counter starts at zero.
            foreach (DataRow dr in SheetDT.Rows)
            {
                try
                {
                    this.TotalProcessed++;

                    string handle = GetFieldValue<string>(dr, ExcelColumnNames.Handle);
                    if (string.IsNullOrWhiteSpace(handle))
                    {
                        // Blank or whitespace-only handles are recorded as errors, while rows
                        // skipped by '#' below get no entry.
                        this.ErrorMessageByRowIndex.Add(TotalProcessed + 1, "Handle must be specified");
                        continue;
                    }
                    if (handle.StartsWith("#"))
                    {
                        // This row is ignored, possibly deleted by the user without having to remove the row.
                        continue;
                    }

                    ShopifyProduct existingProduct = null;
                    // A repeated handle reuses the product from its first row. Later rows of that
                    // handle only add a variant, possibly an image, and the product-level fields
                    // that CreateProduct reassigns on every row.
                    if (productHandleDictionary.ContainsKey(handle))
                    {
                        existingProduct = productHandleDictionary[handle];
                    }

                    ShopifyProduct shopifyProduct = CreateProduct(dr, existingProduct);

                    // Only the first row of a handle adds to the list, which keeps products in the
                    // order they first appear.
                    if (!productHandleDictionary.ContainsKey(handle))
                    {
                        productHandleDictionary.Add(handle, shopifyProduct);
                        productList.Add(shopifyProduct);
                    }
                }
                catch (Exception e)
                {
                    // Any exception from reading or converting the row lands here and the loop
                    // goes on; option values or an image added to the product before the failing
                    // step stay on it.
                    this.ErrorMessageByRowIndex.Add(TotalProcessed + 1, e.Message); // We display starting with one and not zero.
                }
            }
            this.EndTime = DateTime.UtcNow;
            return productList;
        }
        // 1. Confirm that all the columns that must be specified in the Excel sheet are present, otherwise report that.
        //      1.1 Title
        // 2. Create the product model.
        #endregion

        // Private methods.
        #region "Private Methods"
        private HashSet<string> CheckIfAllMandatoryColumnsExist(DataTable dt, HashSet<string> mandatoryColumns)
        {
            HashSet<string> missingColumns = new HashSet<string>();

            foreach (string column in mandatoryColumns)
            {
                if (!dt.Columns.Contains(column))
                {
                    missingColumns.Add(column);
                }
            }
            return missingColumns;
        }
        private HashSet<string> BuildListOfMandatoryColumns()
        {
            // Title is the only mandatory column. Handle is not checked here, so a sheet without a
            // Handle column produces an error entry for every row.
            return new HashSet<string>() { ExcelColumnNames.Title };
        }
        /// <summary>
        /// Builds a new product from the row's product fields and options when existingProduct is
        /// null, and otherwise reuses that product. In both cases the row then becomes one new
        /// variant appended to the product.
        /// </summary>
        private ShopifyProduct CreateProduct(DataRow dr, ShopifyProduct existingProduct)
        {
            ShopifyProduct shopifyProduct;

            try
            {
                /////////////////////
                // Begin product.  //
                /////////////////////

                // 1. Set attributes that are specified once: "Handle", "Title", etc.
                // 2. Set "options", typically "Option1 Name" or "Option2 Name".
                // 3. Set "variants", "Option1 Name":"Option1 Value", etc.
                // The number of variants will be equal to the number of Option1 Value for example.  This is required by Shopify.
                // Shopify extracts the variants not from the service but from the attribute associated with the product.

                if (existingProduct != null)
                {
                    shopifyProduct = existingProduct;
                }
                else
                {
                    // Products built here are marked CreationSourceEnum.File. Published is read as
                    // bool, so an empty cell means false and the column must hold bool values.
                    shopifyProduct = new ShopifyProduct(CreationSourceEnum.File)
                    {
                        BodyHtml    = GetFieldValue<string>(dr, ExcelColumnNames.Body_HTML),
                        Handle      = GetFieldValue<string>(dr, ExcelColumnNames.Handle),
                        ProductType = GetFieldValue<string>(dr, ExcelColumnNames.Type),
                        Published   = GetFieldValue<bool>(dr, ExcelColumnNames.Published),
                        Tags        = GetFieldValue<string>(dr, ExcelColumnNames.Tags),
                        Title       = GetFieldValue<string>(dr, ExcelColumnNames.Title),
                        Vendor      = GetFieldValue<string>(dr, ExcelColumnNames.Vendor),
                    };

                    List<ShopifyProductOption> listOptions = shopifyProduct.Options;

                    // An option is created only for a name cell that has a value, and its position
                    // is fixed at 1, 2 or 3.
                    if (GetFieldValue<string>(dr, ExcelColumnNames.Option1_Name) != null)
                    {
                        ShopifyProductOption option1 = new ShopifyProductOption()
                        {
                            Name = GetFieldValue<string>(dr, ExcelColumnNames.Option1_Name),
                            Position = 1
                        };
                        listOptions.Add(option1);
                    }
                    if (GetFieldValue<string>(dr, ExcelColumnNames.Option2_Name) != null)
                    {
                        ShopifyProductOption option2 = new ShopifyProductOption()
                        {
                            Name = GetFieldValue<string>(dr, ExcelColumnNames.Option2_Name),
                            Position = 2
                        };
                        listOptions.Add(option2);
                    }
                    if (GetFieldValue<string>(dr, ExcelColumnNames.Option3_Name) != null)
                    {
                        ShopifyProductOption option3 = new ShopifyProductOption()
                        {
                            Name = GetFieldValue<string>(dr, ExcelColumnNames.Option3_Name),
                            Position = 3
                        };
                        listOptions.Add(option3);
                    }
                }
                /////////////////////
                //    End product. //
                /////////////////////

                /////////////////////
                // Begin variant.  //
                /////////////////////

                List<ShopifyProductVariant> listVariants = shopifyProduct.Variants;

                ShopifyProductVariant variant = new ShopifyProductVariant()
                {
                    Option1 = GetFieldValue<string>(dr, ExcelColumnNames.Option1_Value),
                    Option2 = GetFieldValue<string>(dr, ExcelColumnNames.Option2_Value),
                    Option3 = GetFieldValue<string>(dr, ExcelColumnNames.Option3_Value),
                };
                // Values are placed by list index, so Option2 Value lands in the second option
                // that exists. A value with no option at that index makes the list indexer throw,
                // and the row fails.
                if (!string.IsNullOrWhiteSpace(variant.Option1))
                {
                    shopifyProduct.Options[0].Values.Add(variant.Option1);
                }
                if (!string.IsNullOrWhiteSpace(variant.Option2))
                {
                    shopifyProduct.Options[1].Values.Add(variant.Option2);
                }
                if (!string.IsNullOrWhiteSpace(variant.Option3))
                {
                    shopifyProduct.Options[2].Values.Add(variant.Option3);
                }

                variant.SKU = GetFieldValue<string>(dr, ExcelColumnNames.Variant_SKU);
                // Grams is read as double, so the cell must hold a number, and then cast to
                // decimal; an empty cell gives null.
                variant.Grams = (decimal?)GetFieldValue<double?>(dr, ExcelColumnNames.Variant_Grams);

                if (GetFieldValue<string>(dr, ExcelColumnNames.Variant_Inventory_Tracker) != null)
                {
                    if (GetFieldValue<string>(dr, ExcelColumnNames.Variant_Inventory_Tracker) == InventoryManagementEnum.shopify.ToString())
                    {
                        variant.InventoryManagement = InventoryManagementEnum.shopify;
                    }
                    else
                    {
                        variant.InventoryManagement = InventoryManagementEnum.shopify;
                    }
                }

                double? qty = GetFieldValue<double?>(dr, ExcelColumnNames.Variant_Inventory_Qty);
                if (qty != null)
                {
                    // Convert.ToInt64 rounds to the nearest whole number, halves to even: 3.7
                    // gives 4 and 2.5 gives 2. An empty cell leaves InventoryQuantity untouched.
                    variant.InventoryQuantity = Convert.ToInt64(qty);
                }
                variant.InventoryPolicy = GetFieldValue<string>(dr, ExcelColumnNames.Variant_Inventory_Policy);
                variant.FulfillmentService = GetFieldValue<string>(dr, ExcelColumnNames.Variant_Fulfillment_Service);

                double? price = GetFieldValue<double?>(dr, ExcelColumnNames.Variant_Price);
                if (price != null)
                {
                    // Price and compare-at price are set only when their cells have a value, e.g.
                    // 19.99 becomes 19.99m.
                    variant.Price = Convert.ToDecimal(price);
                }

                double? compareAtPrice = GetFieldValue<double?>(dr, ExcelColumnNames.Variant_Compare_At_Price);
                if (compareAtPrice != null)
                {
                    variant.CompareAtPrice = Convert.ToDecimal(compareAtPrice);
                }

                bool? requiresShipping = GetFieldValue<bool?>(dr, ExcelColumnNames.Variant_Requires_Shipping);
                // An empty cell and false both give false, so this value is always assigned.
                if (requiresShipping != null && requiresShipping == true)
                {
                    variant.RequiresShipping = true;
                }
                else
                {
                    variant.RequiresShipping = false;
                }
                bool? taxable = GetFieldValue<bool?>(dr, ExcelColumnNames.Variant_Taxable);
                if (taxable != null && taxable == true)
                {
                    variant.Taxable = true;
                }
                else
                {
                    variant.Taxable = false;
                }

                variant.Barcode = GetFieldValue<string>(dr, ExcelColumnNames.Variant_Barcode);

                // Each row with an Image Src adds an image to the product, so the rows of one
                // handle can build up several images.
                if (GetFieldValue<string>(dr, ExcelColumnNames.Image_Src) != null)
                {
                    ShopifyProductImage image = new ShopifyProductImage()
                    {
                        Src = GetFieldValue<string>(dr, ExcelColumnNames.Image_Src)
                    };
                    shopifyProduct.Images.Add(image);
                    if (GetFieldValue<string>(dr, ExcelColumnNames.Image_Alt_Text) != null)
                    {
                        image.AltText = GetFieldValue<string>(dr, ExcelColumnNames.Image_Alt_Text); // Set a variant alt text for this image.
                    }
                }

                // Gift Card, SEO Title and SEO Description are product-level but reassigned on
                // every row, so the last row of a handle decides them, and a blank cell gives
                // false or null.
                bool? isGiftCard = GetFieldValue<bool?>(dr, ExcelColumnNames.Gift_Card);
                if (isGiftCard != null && isGiftCard == true)
                {
                    shopifyProduct.GiftCard = true; // Store this at the product level, not the variant level.
                }
                else
                {
                    shopifyProduct.GiftCard = false;
                }

                // SEO allows you to specify the meta title and meta description.  
                // Neither of these two have the capability of specifying tax code.
                shopifyProduct.MetafieldsGlobalTitleTag = GetFieldValue<string>(dr, ExcelColumnNames.SEO_Title);
                shopifyProduct.MetafieldsGlobalDescriptionTag = GetFieldValue<string>(dr, ExcelColumnNames.SEO_Description);

                if (GetFieldValue<string>(dr, ExcelColumnNames.Variant_Weight_Unit) != null)
                {
                    string weightUnit = GetFieldValue<string>(dr, ExcelColumnNames.Variant_Weight_Unit);
                    // Enum.Parse is case-sensitive here and throws for a name that is not in
                    // WeightUnitEnum, which fails the row.
                    variant.WeightUnit = (WeightUnitEnum)Enum.Parse(typeof(WeightUnitEnum), weightUnit);
                }

                if (GetFieldValue<string>(dr, ExcelColumnNames.Variant_Tax_Code) != null)
                {
                    variant.TaxCode = GetFieldValue<string>(dr, ExcelColumnNames.Variant_Tax_Code);
                }

                // The variant is added only after every field has been read, so a failing row adds
                // no variant.
                listVariants.Add(variant);
                /////////////////////
                //    End variant. //
                /////////////////////
            }
            catch (Exception)
            {
                throw;
            }
            return shopifyProduct;
        }
        #endregion

        // Public static methods.
        #region "Public Static Methods"
        internal static T GetFieldValue<T>(DataRow dr, string fieldName)
        {
            T fieldValue = default(T);
            // A missing column or a DBNull cell gives default(T): null for string and nullable
            // types, 0 or false otherwise. Otherwise the cell is unboxed, so T must match the
            // stored type: a double cell read as double? gives 19.99, but read as long or decimal
            // it throws InvalidCastException.
            if (dr.Table.Columns.Contains(fieldName) && dr[fieldName] != System.DBNull.Value)
            {
                fieldValue = (T)dr[fieldName];
            }
            return fieldValue;
        }
        #endregion
    }
}
