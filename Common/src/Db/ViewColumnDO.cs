using Common;

namespace DataObject
{
    /// <summary>
    /// One column of a saved view (a row of ViewColumns): which table and column it shows, where,
    /// and how.
    /// </summary>
    public class ViewColumnDO
    {
        public TableNamesEnum TableName { get; set; }

        public string ColumnName { get; set; }

        /// <summary>
        /// The header the grid shows; blank means the column's name.
        /// </summary>
        public string ColumnTitle { get; set; }

        public int DisplayIndex { get; set; }

        /// <summary>
        /// The header an export writes; blank means the column's name.
        /// </summary>
        public string ExportAsColumnName { get; set; }

        public bool IsCustomField { get; set; }

        public bool IsHidden { get; set; }

        public bool IsEditableInGrid { get; set; } = true;
    }
}
