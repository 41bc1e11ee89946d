/*
 * Tests the two product importers on files the tests write to the temp folder. ImportUsingExcel
 * reads a named sheet of an .xlsx file, and ImportUsingCSV reads comma- or tab-separated text,
 * both laid out in the store's product-CSV columns. Rows that share a handle are folded into one
 * product, with the later rows adding variants and option values. A row whose handle starts with #
 * is skipped, and a row with no handle is recorded as a row error. A missing Title column makes
 * either importer return null with a message. WriteXlsx assembles the workbook from bare OpenXML
 * parts in a zip, so no spreadsheet library is needed to write it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using Common;
using ShopifyShared.Model;
using ShopifyShared.Utils;
using Xunit;

namespace BackEnd.Tests.Shopify
{
    /// <summary>
    /// Product import from an Excel sheet and from comma or tab separated files, in the store's
    /// product-CSV columns. The files are written by the tests.
    /// </summary>
    public class ShopifyImportTests
    {
        [Fact]
        public void ExcelRowsSharingAHandleBecomeOneProductWithVariants()
        {
            // The sheet has six rows: the header, two shirt rows, a #old row that is skipped
            // without an error, a mug row, and a row with no handle.
            string file = WriteXlsx("Products",
                new object[] { "Handle", "Title", "Vendor", "Published", "Option1 Name", "Option1 Value", "Variant SKU", "Variant Grams", "Variant Inventory Tracker", "Variant Inventory Qty", "Variant Price", "Variant Taxable", "Variant Weight Unit", "Image Src" },
                new object[] { "shirt", "Shirt", "Acme", true, "Size", "S", "SH-S", 200, "shopify", 5, 19.5, true, "g", "http://img/s.jpg" },
                new object[] { "shirt", null, null, null, null, "M", "SH-M", 210, "shopify", 3, 21, false, "g", null },
                new object[] { "#old", "Old", null, null, null, null, null, null, null, null, null, null, null, null },
                new object[] { "mug", "Mug", "Acme", false, null, null, "MUG", 300, null, 2, 7, true, "kg", null },
                new object[] { null, "No handle", null, null, null, null, null, null, null, null, null, null, null, null });

            ImportUsingExcel import = new ImportUsingExcel();
            // Import takes the file path and the sheet name that WriteXlsx put into workbook.xml.
            List<ShopifyProduct> products = import.Import(file, "Products");

            Assert.Equal(new[] { "shirt", "mug" }, products.Select(p => p.Handle));
            ShopifyProduct shirt = products[0];
            Assert.Equal(CreationSourceEnum.File, shirt.CreationSource);
            // Published comes from the shirt's first row; the second row's empty Published cell
            // does not clear it.
            Assert.True(shirt.Published);
            // The second row's Option1 Value M joins the first row's S under the single Size
            // option, even though the second row gives no option name.
            Assert.Equal(new[] { "S", "M" }, shirt.Options.Single().Values);
            Assert.Equal(new[] { "SH-S", "SH-M" }, shirt.Variants.Select(v => v.SKU));
            // Numbers arrive as decimals: a price of 19.5 and 200 grams.
            Assert.Equal(19.5m, shirt.Variants[0].Price);
            Assert.Equal(200m, shirt.Variants[0].Grams);
            Assert.Equal(5, shirt.Variants[0].InventoryQuantity);
            // The tracker text shopify maps to the enum value of the same name.
            Assert.Equal(InventoryManagementEnum.shopify, shirt.Variants[1].InventoryManagement);
            Assert.False(shirt.Variants[1].Taxable);
            Assert.Equal("http://img/s.jpg", shirt.Images.Single().Src);

            ShopifyProductVariant mug = products[1].Variants.Single();
            // An empty Variant Inventory Tracker cell gives null rather than a default value.
            Assert.Null(mug.InventoryManagement);
            Assert.Equal(WeightUnitEnum.kg, mug.WeightUnit);
            // Errors are keyed by row index. The no-handle row is the sixth row written and is
            // reported at 5, so the header is index 0 and the indexes count from zero.
            Assert.Equal("Handle must be specified", import.ErrorMessageByRowIndex[5]);
            // This is the only error, so the #old row was skipped without one.
            Assert.Single(import.ErrorMessageByRowIndex);
            // Both ends of the import are UTC, so their difference is its length.
            Assert.Equal(new[] { DateTimeKind.Utc, DateTimeKind.Utc }, new[] { import.StartTime.Kind, import.EndTime.Kind });
        }

        [Fact]
        public void ExcelSheetWithoutTitleGivesNullAndTheMessage()
        {
            // The sheet has no Title column, so the import fails before reading any products.
            string file = WriteXlsx("Products", new object[] { "Handle", "Vendor" }, new object[] { "shirt", "Acme" });

            ImportUsingExcel import = new ImportUsingExcel();

            // The failure shows as a null list, with the reason in ErrorMessage.
            Assert.Null(import.Import(file, "Products"));
            Assert.Equal("Missing required fields: Title", import.ErrorMessage);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CsvAndTabFilesGiveTheirProducts(bool isCSVDelimited)
        {
            // The same lines are written with either delimiter, and in both cases the quoted title
            // comes back without its quotes and with its comma.
            string d = isCSVDelimited ? "," : "\t";
            string file = WriteText(
                string.Join(d, "Handle", "Title", "Published", "Option1 Name", "Option1 Value", "Variant Price", "Variant Requires Shipping"),
                string.Join(d, "shirt", "\"Shirt, cotton\"", "TRUE", "Size", "S", "19.99", "TRUE"),
                string.Join(d, "shirt", "", "", "", "M", "21.50", "FALSE"),
                string.Join(d, "mug", "Mug", "FALSE", "", "", "7", "TRUE"));

            // The message out parameter is null on success, as the assert below checks.
            List<ShopifyProduct> products = new ImportUsingCSV().CreateModel(file, isCSVDelimited, out AbstractMessageType message);

            Assert.Null(message);
            Assert.Equal(new[] { "Shirt, cotton", "Mug" }, products.Select(p => p.Title));
            Assert.True(products[0].Published);
            // Prices are parsed as decimals: 19.99 and 21.50.
            Assert.Equal(new[] { 19.99m, 21.50m }, products[0].Variants.Select(v => v.Price));
            Assert.Equal(new[] { true, false }, products[0].Variants.Select(v => v.RequiresShipping));
            Assert.Equal(new[] { "S", "M" }, products[0].Options.Single().Values);
            Assert.False(products[1].Published);
        }

        [Fact]
        public void CsvThatCannotBeOpenedOrHasNoTitleGivesNullAndAnError()
        {
            // A new GUID file name under the temp path names a file that does not exist, so
            // opening it fails with an ErrorMessageType.
            List<ShopifyProduct> missing = new ImportUsingCSV().CreateModel(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv"), true, out AbstractMessageType openError);
            List<ShopifyProduct> noTitle = new ImportUsingCSV().CreateModel(WriteText("Handle,Vendor", "shirt,Acme"), true, out AbstractMessageType titleError);

            Assert.Null(missing);
            Assert.IsType<ErrorMessageType>(openError);
            Assert.Null(noTitle);
            // The CSV importer gives the same missing-column text as the Excel importer.
            Assert.Equal("Missing required fields: Title", titleError.Message);
        }

        /// <summary>
        /// Writes the lines to a new uniquely named .csv file in the temp folder and returns its
        /// path; tab-separated content is given a .csv name too.
        /// </summary>
        private static string WriteText(params string[] lines)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            File.WriteAllLines(file, lines);
            return file;
        }

        /// <summary>
        /// Writes a one-sheet .xlsx of the smallest OpenXML parts: strings inline, booleans and
        /// numbers typed, null cells left out.
        /// </summary>
        private static string WriteXlsx(string sheetName, params object[][] rows)
        {
            // These are the SpreadsheetML and relationships namespaces that the workbook and sheet
            // parts are written in.
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rels = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            StringBuilder sheet = new StringBuilder("<worksheet xmlns=\"" + main + "\"><sheetData>");
            for (int r = 0; r < rows.Length; r++)
            {
                // The r attribute numbers rows from 1, one more than the array index.
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // A cell reference is a column letter plus the row number; adding c to 'A'
                    // covers columns A to Z, which is enough for the 14 columns used here.
                    string cell = "<c r=\"" + (char)('A' + c) + (r + 1) + "\"";
                    object value = rows[r][c];
                    // Strings are written inline with t="inlineStr" and their XML characters
                    // escaped, so no shared-strings part is needed. Booleans are written as 1 or 0
                    // with t="b", other non-null values are written as numbers in invariant
                    // culture so that 19.5 keeps its point, and null cells are left out entirely.
                    if (value is string text)
                        sheet.Append(cell + " t=\"inlineStr\"><is><t>" + SecurityElement.Escape(text) + "</t></is></c>");
                    else if (value is bool flag)
                        sheet.Append(cell + " t=\"b\"><v>" + (flag ? 1 : 0) + "</v></c>");
                    else if (value != null)
                        sheet.Append(cell + "><v>" + Convert.ToString(value, CultureInfo.InvariantCulture) + "</v></c>");
                }
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            // The zip holds the workbook, the relationship part that points rId1 at the sheet, and
            // the sheet itself; disposing the archive at the end of the using block finishes the
            // file.
            using (ZipArchive zip = new ZipArchive(File.Create(file), ZipArchiveMode.Create))
            {
                // The sheet name written here is the one Import looks up.
                Add(zip, "xl/workbook.xml", "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + rels + "\"><sheets><sheet name=\"" + sheetName + "\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Add(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + rels + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Add(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
            }
            return file;
        }

        /// <summary>
        /// Writes one entry as text. Disposing the writer closes the entry's stream before the next
        /// entry is created, which ZipArchive requires in create mode.
        /// </summary>
        private static void Add(ZipArchive zip, string name, string xml)
        {
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                writer.Write(xml);
        }
    }
}
