namespace ShopifyShared.Model
{
    /// <summary>
    /// Where a product came from; stored by name in the product table's CreationSource column.
    /// </summary>
    public enum CreationSourceEnum
    {
        /// <summary>Read from the store's API.</summary>
        Imported,
        /// <summary>Read from an Excel or CSV file.</summary>
        File
    }

    /// <summary>
    /// Who tracks a variant's stock; the names are the store's own values.
    /// </summary>
    public enum InventoryManagementEnum
    {
        shopify
    }

    /// <summary>
    /// A variant's weight unit; the names are the store's own values, as in its product CSV.
    /// </summary>
    public enum WeightUnitEnum
    {
        g,
        kg,
        oz,
        lb
    }
}
