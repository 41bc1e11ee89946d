/*
 * Holds the header texts of a product sheet as constants, so the Excel and CSV importers look up
 * the same spelling. ImportUsingExcel reads every cell by these names, and a column that is
 * missing gives the type's default value. ImportUsingCSV uses some of them as keys to decide which
 * CSV columns are typed as bool or double before any row is loaded.
 */
namespace ShopifyShared.Utils
{
    using System;

    // Store the names so that we don't the same typos.
    internal sealed class ExcelColumnNames
    {
        internal const string Handle              = "Handle";
        internal const string Body_HTML           = "Body (HTML)";
        internal const string Type                = "Type";
        internal const string Published           = "Published";
        internal const string Tags                = "Tags";
        internal const string Title               = "Title";
        internal const string Vendor              = "Vendor";

        /// <summary>
        /// The Option1 to Option3 names become the product's options with positions 1, 2 and 3, and
        /// they are read only from the first row of each handle.
        /// </summary>
        internal const string Option1_Name        = "Option1 Name";
        internal const string Option2_Name        = "Option2 Name";
        internal const string Option3_Name        = "Option3 Name";

        /// <summary>
        /// The matching values are read from every row; each becomes one variant's Option1 to
        /// Option3 and is also added to that option's value list.
        /// </summary>
        internal const string Option1_Value       = "Option1 Value";
        internal const string Option2_Value       = "Option2 Value";
        internal const string Option3_Value       = "Option3 Value";

        internal const string Image_Src           = "Image Src";
        internal const string Image_Alt_Text      = "Image Alt Text";

        internal const string Gift_Card           = "Gift Card";

        internal const string SEO_Title           = "SEO Title";
        internal const string SEO_Description     = "SEO Description";

        /// <summary>
        /// Variant Grams, Inventory Qty, Price and Compare At Price are read as double, and
        /// Requires Shipping and Taxable as bool; the rest of this group is read as text.
        /// </summary>
        internal const string Variant_SKU         = "Variant SKU";
        internal const string Variant_Grams       = "Variant Grams";
        internal const string Variant_Inventory_Tracker = "Variant Inventory Tracker";
        internal const string Variant_Inventory_Qty     = "Variant Inventory Qty";
        internal const string Variant_Inventory_Policy  = "Variant Inventory Policy";
        internal const string Variant_Fulfillment_Service   = "Variant Fulfillment Service";
        internal const string Variant_Price             = "Variant Price";
        internal const string Variant_Compare_At_Price  = "Variant Compare At Price";
        internal const string Variant_Requires_Shipping = "Variant Requires Shipping";
        internal const string Variant_Taxable           = "Variant Taxable";
        internal const string Variant_Barcode           = "Variant Barcode";
        internal const string Variant_Weight_Unit       = "Variant Weight Unit";
        internal const string Variant_Tax_Code          = "Variant Tax Code";
    }
}
