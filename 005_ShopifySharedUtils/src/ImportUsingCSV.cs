/*
 * Loads a comma- or tab-separated product file into a DataTable whose columns take the header
 * names, then hands the table to ImportUsingExcel so CSV rows follow the same rules as Excel rows.
 * The first parsed record triggers the column setup, and after that every record, the first one
 * included, becomes one row. Cells stay text, except for the bool and double columns listed in
 * typedColumns. Empty cells are left as DBNull so that GetFieldValue returns defaults for them.
 */
namespace ShopifyShared.Utils
{
    using Common;
    using GenericParsing;
    using ShopifyShared.Model;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;

    /// <summary>
    /// Reads a comma or tab delimited product file, in the columns of the Excel import, and builds
    /// the products through that import's row rules.
    /// </summary>
    public class ImportUsingCSV
    {
        public string CSVFilename { get; set; }

        private string _columnDelimiter;
        public char? TextQualifier;
        private bool toValidateColumns;
        private bool allMandatoryColumnsExist;
        private bool hasFatalError;

        /// <summary>
        /// A CSV cell is text. The columns that the row rules read as an Excel boolean or number
        /// are typed so, and the table turns "TRUE" or "19.99" into that type as a row is added.
        /// </summary>
        private static readonly Dictionary<string, Type> typedColumns = new Dictionary<string, Type>()
        {
            { ExcelColumnNames.Published,                   typeof(bool) },
            { ExcelColumnNames.Gift_Card,                   typeof(bool) },
            { ExcelColumnNames.Variant_Requires_Shipping,   typeof(bool) },
            { ExcelColumnNames.Variant_Taxable,             typeof(bool) },
            { ExcelColumnNames.Variant_Grams,               typeof(double) },
            { ExcelColumnNames.Variant_Inventory_Qty,       typeof(double) },
            { ExcelColumnNames.Variant_Price,               typeof(double) },
            { ExcelColumnNames.Variant_Compare_At_Price,    typeof(double) },
        };

        /// <summary>
        /// Returns null with an ErrorMessageType when the parser cannot be set up. It returns an
        /// empty list when the file has no data rows, and the Title check then does not run;
        /// otherwise it returns the importer's result. isCSVDelimited true picks a comma, false
        /// picks a tab.
        /// </summary>
        public List<ShopifyProduct> CreateModel(string csvFileName, bool isCSVDelimited, out AbstractMessageType message)
        {
            List<ShopifyProduct> productList = new List<ShopifyProduct>();

            this.CSVFilename = csvFileName;
            if (isCSVDelimited)
            {
                _columnDelimiter = ",";
            }
            else
            {
                _columnDelimiter = "\t";
            }
            // A double quote as text qualifier lets a quoted cell contain the delimiter.
            this.TextQualifier = '"';
            this.toValidateColumns = true;
            message = null;
            // The invariant locale keeps the table's conversion of text into typed columns
            // independent of the machine culture.
            DataTable sheetDT = new DataTable() { Locale = CultureInfo.InvariantCulture };
            using (GenericParser parser = new GenericParser())
            {
                try
                {
                    SetParserProperties(parser);
                }
                catch (Exception e)
                {
                    message = new ErrorMessageType(e.Message);
                    return null;
                }
                while (parser.Read())
                {
                    // Columns can only be built once the parser has read the header, so this runs
                    // on the first record and is then switched off.
                    if (this.toValidateColumns)
                    {
                        this.toValidateColumns = false;
                        this.allMandatoryColumnsExist = ConfirmIfAllMandatoryColumnsExist(parser);
                        if (!allMandatoryColumnsExist)
                        {
                            hasFatalError = true;
                            break;
                        }
                        AddColumns(sheetDT, parser);
                    }
                    AddRow(sheetDT, parser);
                }
                if (hasFatalError) return null;
            }
            if (sheetDT.Rows.Count == 0) return productList;

            // A missing Title column gives null and the importer's message; a row that fails is
            // left out.
            ImportUsingExcel importUsingExcel = new ImportUsingExcel();
            productList = importUsingExcel.Import(sheetDT);
            if (productList == null)
            {
                message = new ErrorMessageType(importUsingExcel.ErrorMessage);
            }
            return productList;
        }
        private void AddColumns(DataTable dt, GenericParser parser)
        {
            for (int i = 0; i < parser.ColumnCount; i++)
            {
                string columnName = parser.GetColumnName(i);
                Type columnType;
                // The lookup is case-sensitive: a header spelled "published" is not found in
                // typedColumns and stays a string column.
                if (!typedColumns.TryGetValue(columnName, out columnType))
                {
                    columnType = typeof(string);
                }
                // A header name that appears twice makes Columns.Add throw, and CreateModel does
                // not catch that.
                dt.Columns.Add(columnName, columnType);
            }
        }
        /// <summary>
        /// An empty cell becomes DBNull, as an empty Excel cell does.
        /// </summary>
        private void AddRow(DataTable dt, GenericParser parser)
        {
            DataRow dr = dt.NewRow();
            for (int i = 0; i < parser.ColumnCount; i++)
            {
                if (!string.IsNullOrEmpty(parser[i]))
                {
                    // Assigning text to a bool or double column converts it as the row is filled,
                    // so "19.99" is stored as 19.99; text that cannot be converted throws.
                    dr[i] = parser[i];
                }
            }
            dt.Rows.Add(dr);
        }
        private bool ConfirmIfAllMandatoryColumnsExist(GenericParser parser)
        {
            return true;
        }
        private void SetParserProperties(GenericParser parser)
        {
            parser.SetDataSource(this.CSVFilename);
            if (!string.IsNullOrEmpty(this._columnDelimiter))
            {
                // Only the first character of the delimiter string is used.
                parser.ColumnDelimiter = _columnDelimiter.ToCharArray()[0];
            }
            parser.FirstRowHasHeader = true;
            parser.MaxBufferSize = 8388608; // 8 times 1024 * 1024 = 8 MB
            parser.TextQualifier = this.TextQualifier;
            parser.FirstRowSetsExpectedColumnCount = true;
            parser.TrimResults = true;
        }
    }
}
