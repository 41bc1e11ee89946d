/*
 * Describes how one column of a table named by Common.TableNamesEnum is shown in a grid and
 * exported: its title, a line-broken header title, alignment, format and editing flags. The
 * parameterised constructor fills blanks by fallback (title from column name, export name from
 * title) and builds the multi-line title. The empty constructor leaves every property at its
 * default so values can be assigned one by one.
 */
using System;

namespace DataObject
{
    public class ColumnProperyDO : Common.DataObject.BaseDOType
    {
        public Common.TableNamesEnum TableName { get; set; }
        public string ColumnName { get; set; }
        public string ColumnTitle { get; set; }
        public string MultiLineColumnTitle { get; set; }
        public bool IsRightAligned { get; set; }
        public bool IsEditableInGrid { get; set; }
        public bool IsUTCDateTime { get; set; }
        public string StringFormat { get; set; }
        public string ExportedColumnName { get; set; }
        public bool IsMemoField { get; set; }
        public bool IsBoolean { get; set; }

        public ColumnProperyDO() { }

        public ColumnProperyDO(
            Common.TableNamesEnum tableName,
            String columnName,
            String columnTitle = null,
            Boolean isRightAligned = false,
            bool isEditableInGrid = false,
            bool isUTCDateTime = false,
            string stringFormat = null,
            string exportedColumnName = null,
            bool isMemoField = false,
            bool isBoolean = false)
        {
            this.TableName = tableName;
            this.ColumnName = columnName;
            // A blank or whitespace title falls back to the column name, so at least one of the
            // two must hold a non-space character, or the split below yields no entries.
            if (string.IsNullOrWhiteSpace(columnTitle))
                this.ColumnTitle = this.ColumnName;
            else
                this.ColumnTitle = columnTitle;
            // Splitting on spaces with empty entries removed puts each word on its own line joined
            // by carriage returns, e.g. "Unit  Cost" gives "Unit\rCost"; a one-word title stays as
            // it is.
            string[] columnTitles = this.ColumnTitle.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            this.MultiLineColumnTitle = columnTitles[0];
            for (int i = 1; i < columnTitles.Length; i++)
            {
                this.MultiLineColumnTitle += "\r" + columnTitles[i];
            }
            this.IsRightAligned = isRightAligned;
            this.IsEditableInGrid = isEditableInGrid;
            this.IsUTCDateTime = isUTCDateTime;
            this.StringFormat = stringFormat;
            // Falls back to the resolved ColumnTitle, not the multi-line one, so exports keep a
            // single-line title.
            if (string.IsNullOrWhiteSpace(exportedColumnName))
                this.ExportedColumnName = this.ColumnTitle;
            else
                this.ExportedColumnName = exportedColumnName;
            this.IsMemoField = isMemoField;
            this.IsBoolean = isBoolean;
        }
    }
}
