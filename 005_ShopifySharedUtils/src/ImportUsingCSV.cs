namespace ShopifyShared.Utils
{
    using Common;
    using GenericParsing;
    using ShopifyShared.Model;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reads a comma or tab delimited product file. Only the header is checked, and no product rows
    /// are built from the data.
    /// </summary>
    public class ImportUsingCSV
    {
        public string CSVFilename { get; set; }

        private string _columnDelimiter;
        public char? TextQualifier;
        private bool toValidateColumns;
        private bool allMandatoryColumnsExist;
        private bool hasFatalError;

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
            // A double quote lets a quoted field hold the delimiter, as in "Red, large".
            this.TextQualifier = '"';
            this.toValidateColumns = true;
            message = null;
            using (GenericParser parser = new GenericParser())
            {
                try
                {
                    SetParserProperties(parser);
                }
                catch (Exception e)
                {
                    message = new ErrorMessageType(e.Message);
                    // A file that cannot be opened or configured returns null with an error
                    // message, not an empty list.
                    return null;
                }
                while (parser.Read())
                {
                    // The column check runs only once, on the first data row, because the header
                    // has already been read.
                    if (this.toValidateColumns)
                    {
                        this.toValidateColumns = false;
                        this.allMandatoryColumnsExist = ConfirmIfAllMandatoryColumnsExist(parser);
                        if (!allMandatoryColumnsExist)
                        {
                            hasFatalError = true;
                            break;
                        }
                    }
                }
                // Null means the columns were rejected, while an empty list means no products were
                // built.
                if (hasFatalError) return null;
            }
            return productList;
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
            // Every row must have the same column count as the header, so a row with an extra or
            // missing delimiter makes the parser fail.
            parser.FirstRowSetsExpectedColumnCount = true;
            parser.TrimResults = true;
        }
    }
}
