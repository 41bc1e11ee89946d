/*
 * Seeds and maintains invoice templates and their placeholder tags, saves user ad template tags,
 * reads saved views, and edits the SQL Server schema of the application's tables. The seeding
 * methods build fixed data and pass it to private save helpers. Those helpers read the current
 * rows with ExecuteSelectSQL, update an existing DataRow or add a new one through SetFieldValue,
 * and write the table back with SaveChanges. The schema helpers query the sys catalog views or
 * compose ALTER, CREATE and DROP statements from TableNamesEnum names. Most of them catch and
 * ignore failures from ExecuteSQL, so a rerun that meets an existing key, index or constraint does
 * not stop the caller. The [[Name]] placeholders in the seeded template match the tag names seeded
 * by InsertDefaultInvoiceTemplateTags.
 */
#region using directives

using DatabaseManager.Helper;
using DataObject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Common;
using static Common.UtilsType;
using Common.DataObject;
using System.ComponentModel;

#endregion

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Seeds the built-in invoice template. The HTML is a complete page whose [[Tag]] markers
        /// are later replaced with order data; the same markers are registered as tags by
        /// InsertDefaultInvoiceTemplateTags.
        /// </summary>
        public void InsertDefaultInvoiceTemplates()
        {
            // The title is the lookup key in SaveSystemInvoiceTemplate, so calling this again
            // updates the same row instead of adding a second template.
            string wlDefaultInvoiceTemplate = "Wonder Lister default invoice template";
            // Trim removes the newline that follows the opening quote of the verbatim string and
            // any trailing whitespace, so the stored HTML starts directly with the doctype.
            string wlDefaultInvoiceTemplateHTML = @"
<!DOCTYPE html>
<html>
	<head>
		<meta charset='ISO-8859-1'>
		<title>Invoice</title>
        <style type='text/css'>
		.bodyStyle
		{
		}
		
		.logoStyle
		{
			width:100%; 
			height: 1in; 
			border: 0;
		}
		
		.companyNameStyle
		{
			font-weight: bold;
			font-size: 16px;
			text-align: center;
		}
		
		.invoiceStyle
		{
			text-align: center; 
			font-weight: bold; 
			font-size: 12px; 
			font-family: arial; 
			margin-top: 0.2in;
		}
		
		.addressTableStyle
		{
			width: 100%; 
			margin-top: 0.5in; 
			padding: 0px;
		}
		
		.buyerAddressStyle
		{
			width: 100%; 
			vertical-align: top;
		}
		
		.sellerAddressStyle
		{
			vertical-align: top; 
			white-space: nowrap;
		}
		
		.saleDateStyle
		{
			width: 100%; 
			margin-top: 0.1in;
		}
		
		.salesTableStyle
		{
			width: 100%; 
			margin-top: 0.1in; 
			border: 1px solid black; 
			border-spacing: 10px;
			border-collapse: collapse;
		}
		
		.salesTableHeaderCellStyle
		{
			border: 1px solid black; 
		}
		
		.salesTableItemIDCellStyle
		{
			border: 1px solid black; 
			padding: 3px; 
		}
		
		.salesTableTitleCellStyle
		{
			border: 1px solid black; 
			padding: 3px; 
		}
		
		.salesTableQuantityCellStyle
		{
			border: 1px solid black;
			text-align: right; 
			white-space: nowrap; 
			padding: 3px; 
		}
		
		.salesTableUnitPriceCellStyle
		{
			border: 1px solid black; 
			text-align: right; 
			white-space: nowrap; 
			padding: 3px; 
		}
		
		.salesTableSubTotalCellStyle
		{
			border: 1px solid black; 
			text-align: right; 
			white-space: nowrap;
			padding: 3px; 
		}
		
		.salesTableOrderTotalCellStyle
		{
			border: 1px solid black; 
			padding: 3px; 
			font-weight: bold;
		}
		
		.salesTableQuantityTotalCellStyle
		{
			border: 1px solid black; 
			text-align: right; 
			padding: 3px; 
			font-weight: bold;
		}
		
		.salesTableSubTotalTotalCellStyle
		{
			border: 1px solid black; 
			text-align: right; 
			padding: 3px; 
			font-weight: bold;
		}
		
		.currencyNoteStyle
		{
			text-align: right;
			font-style: italic;
			font-size: small;
		}
		
        </style>
	</head>
	
	<body class='bodyStyle'>
		<!-- ***************************************************** 	-->
		<!-- 					Company logo 						-->
		<!-- 	Uncomment the <div> tag to insert a logo and       	-->
		<!-- 	Change the src to the directory where your logo is 	-->
		<!-- ***************************************************** 	-->
        <!--
		<div>
			<img class='logoStyle' src='' alt='Your logo'/>
		</div>
        -->
		
		<!-- ***************************************************** 	-->
		<!-- 					Company name 						-->
		<!-- 	Uncomment the <div> tag to insert company name     	-->
		<!-- ***************************************************** 	-->
        <!--
		<div class='companyNameStyle'>[[CompanyName]]</div>
        -->
		
		<!-- ***************************************************** 	-->
		<!-- 					Invoice Header  					-->
		<!-- ***************************************************** 	-->
		<div class='invoiceStyle'>I N V O I C E</div>
		
		<!-- ***************************************************** 	-->
		<!-- 			Buyer & Seller addresses table 				-->
		<!-- ***************************************************** 	-->
		<table class='addressTableStyle'>
			<tr>
				<td class='buyerAddressStyle'>
					<div>[[BuyerName]]</div>
					<div>[[BuyerStreet]]</div>
					<div>[[BuyerStreet1]]</div>
					<div>[[BuyerStreet2]]</div>
					<div>[[BuyerCity]]</div>
					<div>[[BuyerStateOrProvince]] [[BuyerPostalCode]]</div>
					<div>[[BuyerCountryName]]</div>
					<div>[[BuyerPhone]]</div>
				</td>
				<td class='sellerAddressStyle'>
					<div>[[SellerName]]</div>
					<div>[[SellerStreet]]</div>
					<div>[[SellerStreet1]]</div>
					<div>[[SellerStreet2]]</div>
					<div>[[SellerCity]]</div>
					<div>[[SellerStateOrProvince]] [[SellerPostalCode]]</div>
					<div>[[SellerCountryName]]</div>
				</td>
			</tr>
		</table>
		
		<!-- ***************************************************** 	-->
		<!-- 				Data of sale 							-->
		<!-- ***************************************************** 	-->
		<p class='saleDateStyle'>Date: [[SaleDate]]</p>
		
		<!-- ***************************************************** 	-->
		<!-- 			Sale transactions table						-->
		<!-- ***************************************************** 	-->
		<table class='salesTableStyle'>
			<tr>
				<!-- ********************************************************************** 	-->
				<!-- 	Change the text to what you like to be printed  						-->
				<!-- 	For example, instead of 'Item ID', you may want to print 'eBay Item' 	-->
				<!-- ***************************************************** 						-->
				<th class='salesTableHeaderCellStyle'>Item ID</th>
				<th class='salesTableHeaderCellStyle'>Item Title</th>
				<th class='salesTableHeaderCellStyle'>Quantity</th>
				<th class='salesTableHeaderCellStyle'>Unit Price</th>
				<th class='salesTableHeaderCellStyle'>Sub Total</th>
			</tr>
			
			<!-- ********************************************************************** 	-->
			<!-- 	This row will repeat for each transaction in this order 				-->
			<!-- 	DO NOT REMOVE THE id='SaleTransaction' 									-->
			<!-- ********************************************************************** 	-->
            <div id='SaleTransaction'>
			    <tr>
				    <td class='salesTableItemIDCellStyle'>[[ItemID]]</td>
				    <td class='salesTableTitleCellStyle'>[[ItemTitle]]</td>
				    <td class='salesTableQuantityCellStyle'>[[Quantity]]</td>
				    <td class='salesTableUnitPriceCellStyle'>[[UnitPrice]]</td>
				    <td class='salesTableSubTotalCellStyle'>[[SubTotal]]</td>
			    </tr>
            </div>
			
			<!-- ********************************************************************** 	-->
			<!-- 	Shipping row	 														-->
			<!-- ********************************************************************** 	-->
			<tr>
				<td class='salesTableItemIDCellStyle'>&nbsp;</td>
				<td class='salesTableTitleCellStyle'>Shipping - [[ShippingServiceDescription]]</td>
				<td class='salesTableQuantityCellStyle'>&nbsp;</td>
				<td class='salesTableUnitPriceCellStyle'>&nbsp;</td>
				<td class='salesTableSubTotalCellStyle'>[[ShippingCharged]]</td>
			</tr>
			
			<!-- ********************************************************************** 	-->
			<!-- 	Sales Tax row. If you do not charge Sales Tax, you can remove this 		-->
			<!-- ********************************************************************** 	-->
			<tr>
				<td class='salesTableItemIDCellStyle'>&nbsp;</td>
				<td class='salesTableTitleCellStyle'>Sales Tax</td>
				<td class='salesTableQuantityCellStyle'>&nbsp;</td>
				<td class='salesTableUnitPriceCellStyle'>&nbsp;</td>
				<td class='salesTableSubTotalCellStyle'>[[SalesTaxAmount]]</td>
			</tr>
			
			<!-- ********************************************************************** 	-->
			<!--	Adjustments row															-->	
			<!-- ********************************************************************** 	-->
			<tr>
				<td class='salesTableItemIDCellStyle'>&nbsp;</td>
				<td class='salesTableTitleCellStyle'>Adjustments</td>
				<td class='salesTableQuantityCellStyle'>&nbsp;</td>
				<td class='salesTableUnitPriceCellStyle'>&nbsp;</td>
				<td class='salesTableSubTotalCellStyle'>[[AdjustmentAmount]]</td>
			</tr>
			
			<!-- ********************************************************************** 	-->
			<!--	Order Total row															-->
			<!-- ********************************************************************** 	-->
			<tr>
				<td class='salesTableItemIDCellStyle'>&nbsp;</td>
				<td class='salesTableOrderTotalCellStyle'>Order Total</td>
				<td class='salesTableQuantityTotalCellStyle'>[[TotalQuantity]]</td>
				<td class='salesTableUnitPriceCellStyle'>&nbsp;</td>
				<td class='salesTableSubTotalTotalCellStyle'>[[OrderTotal]]</td>
			</tr>
		</table>
		
		<!-- ********************************************************************** 	-->
		<!-- 	Currency note															-->
		<!-- ********************************************************************** 	-->
		<p class='currencyNoteStyle'>Note: All prices are in [[Currency]]</p>
	</body>
</html>".Trim();

            // Whether the template becomes the default is decided inside the save helper, not
            // here.
            SaveSystemInvoiceTemplate(wlDefaultInvoiceTemplate, wlDefaultInvoiceTemplateHTML);
        }

        /// <summary>
        /// Inserts or updates one system invoice template by title, decides its IsDefault flag, and
        /// writes the result with SaveChanges.
        /// </summary>
        private void SaveSystemInvoiceTemplate(string templateTitle, string htmlContent)
        {
            // First check if there are any other default templates. If not, we will make this template the default
            bool makeThisTheDefaultTemplate = false;
            // Looks for any default template other than this one. Excluding this title means a
            // system template that is already the default keeps that status on a rerun, as long as
            // no other template is marked as the default.
            string sqlGetDefaultTemplate = "SELECT * FROM " + TableNamesEnum.InvoiceTemplates.ToString() + " WHERE IsDefault = 'true' AND Title != @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = templateTitle;

            DataTable defaultTemplatesDT = ExecuteSelectSQL(sqlGetDefaultTemplate, parameters);
            // Example: on a first run the table is empty, so zero rows come back and this template
            // becomes the default. If a user template is already marked default, one row comes
            // back and the flag stays false. A null result also leaves the flag false.
            if (defaultTemplatesDT != null && defaultTemplatesDT.Rows.Count == 0)
            {
                makeThisTheDefaultTemplate = true;
            }

            // A second query fetches the row for this title itself, so its table can be handed to
            // SaveChanges whether the row already exists or is new.
            string sqlGetSystemInvoiceTemplate = "SELECT * FROM " + TableNamesEnum.InvoiceTemplates.ToString() + " WHERE Title = @p1";
            parameters = GetDbParameters(1);
            parameters[0].Value = templateTitle;

            DataTable dtSystemInvoiceTemplate = ExecuteSelectSQL(sqlGetSystemInvoiceTemplate, parameters);
            DataRow systemInvoiceTemplateDR;
            if (dtSystemInvoiceTemplate != null && dtSystemInvoiceTemplate.Rows.Count > 0)
            {
                // The existing row is reused and only its content and default flag change below.
                systemInvoiceTemplateDR = dtSystemInvoiceTemplate.Rows[0];
            }
            else
            {
                // Title, IsSystem and DateCreated are set only when the row is created, so a rerun
                // keeps the original creation time in UTC.
                systemInvoiceTemplateDR = dtSystemInvoiceTemplate.NewRow();
                systemInvoiceTemplateDR["Title"] = templateTitle;
                systemInvoiceTemplateDR["IsSystem"] = true;
                systemInvoiceTemplateDR["DateCreated"] = DateTime.UtcNow;
                dtSystemInvoiceTemplate.Rows.Add(systemInvoiceTemplateDR);
            }

            // The HTML and IsDefault are written on every run, so any edits to the system
            // template's HTML are replaced by the built-in text when this runs again.
            SetFieldValue(systemInvoiceTemplateDR, "HTMLContent", htmlContent.Trim());
            SetFieldValue(systemInvoiceTemplateDR, "IsDefault", makeThisTheDefaultTemplate);
            // Added or changed rows in the table are written back to the InvoiceTemplates table.
            SaveChanges(dtSystemInvoiceTemplate, TableNamesEnum.InvoiceTemplates.ToString());
        }

        /// <summary>
        /// Seeds the fixed set of 42 system tags that invoice templates can use. There are 9 buyer,
        /// 8 seller, 1 date, 5 line-item and 7 order-level tags, plus 12 picture tags that the
        /// default template does not use.
        /// </summary>
        public void InsertDefaultInvoiceTemplateTags()
        {
            // Each tag is created with an empty HTML body and IsSystem set to true. Its name is
            // the text written between [[ and ]] in a template.
            List<AdTemplateTagDOType> listOfInvoiceTemplateTags = new()
            {
                // Buyer address
                new AdTemplateTagDOType("BuyerName", "Buyer name", string.Empty, true),
                new AdTemplateTagDOType("BuyerStreet", "Buyer street", string.Empty, true),
                new AdTemplateTagDOType("BuyerStreet1", "Buyer street1", string.Empty, true),
                new AdTemplateTagDOType("BuyerStreet2", "Buyer street2", string.Empty, true),
                new AdTemplateTagDOType("BuyerCity", "Buyer city", string.Empty, true),
                new AdTemplateTagDOType("BuyerStateOrProvince", "Buyer state/province", string.Empty, true),
                new AdTemplateTagDOType("BuyerPostalCode", "Buyer zip/postal code", string.Empty, true),
                new AdTemplateTagDOType("BuyerCountryName", "Buyer country name", string.Empty, true),
                new AdTemplateTagDOType("BuyerPhone", "Buyer phone", string.Empty, true),

                // Seller address
                new AdTemplateTagDOType("SellerName", "Seller name", string.Empty, true),
                new AdTemplateTagDOType("SellerStreet", "Seller street", string.Empty, true),
                new AdTemplateTagDOType("SellerStreet1", "Seller street1", string.Empty, true),
                new AdTemplateTagDOType("SellerStreet2", "Seller street2", string.Empty, true),
                new AdTemplateTagDOType("SellerCity", "Seller city", string.Empty, true),
                new AdTemplateTagDOType("SellerStateOrProvince", "Seller state/province", string.Empty, true),
                new AdTemplateTagDOType("SellerPostalCode", "Seller zip/postal code", string.Empty, true),
                new AdTemplateTagDOType("SellerCountryName", "Seller country name", string.Empty, true),

                new AdTemplateTagDOType("SaleDate", "Date of sale", string.Empty, true),

                new AdTemplateTagDOType("ItemID", "eBay Item ID", string.Empty, true),
                new AdTemplateTagDOType("ItemTitle", "Item title", string.Empty, true),
                new AdTemplateTagDOType("Quantity", "Quantity sold", string.Empty, true),
                new AdTemplateTagDOType("UnitPrice", "Unit price", string.Empty, true),
                new AdTemplateTagDOType("SubTotal", "SubTotal = Quantity times Unit price", string.Empty, true),

                new AdTemplateTagDOType("ShippingServiceDescription", "Shipping service used for shipping", string.Empty, true),
                new AdTemplateTagDOType("ShippingCharged", "Shipping amount charged for the order", string.Empty, true),
                new AdTemplateTagDOType("SalesTaxAmount", "Sales tax amount charged for the order", string.Empty, true),
                new AdTemplateTagDOType("AdjustmentAmount", "Adjustment amount for the order", string.Empty, true),
                new AdTemplateTagDOType("TotalQuantity", "Total Quantity", string.Empty, true),
                new AdTemplateTagDOType("OrderTotal", "Order Total", string.Empty, true),
                new AdTemplateTagDOType("Currency", "Currency for the order", string.Empty, true),

                new AdTemplateTagDOType("Picture1", "First Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture2", "Second Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture3", "Third Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture4", "Fourth Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture5", "Fifth Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture6", "Sixth Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture7", "Seventh Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture8", "Eighth Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture9", "Ninth Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture10", "Tenth Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture11", "Eleventh Picture of the listing", string.Empty, true),
                new AdTemplateTagDOType("Picture12", "Twelveth Picture of the listing", string.Empty, true),
            };

            // The tags go to the InvoiceTemplateTags table, which is separate from the
            // AdTemplateTags table used by the user-tag methods below.
            SaveSystemInvoiceTemplateTags(listOfInvoiceTemplateTags);
        }

        /// <summary>
        /// Inserts or updates each given tag by name in the InvoiceTemplateTags table. Only
        /// existing rows with IsSystem 'true' are loaded, so user tags are not matched or changed
        /// here.
        /// </summary>
        private void SaveSystemInvoiceTemplateTags(List<AdTemplateTagDOType> listOfSystemDefinedInvoiceTemplateTags)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.InvoiceTemplateTags.ToString() + " WHERE IsSystem = 'true'";

            // All system tag rows are loaded once, and each tag is then matched in memory with
            // DataTable.Select instead of one query per tag.
            DataTable dtSysInvTemplTags = ExecuteSelectSQL(sql);

            // A temporary helper column is added to the in-memory table so each tag that appears
            // in the given list can be marked.
            DataColumn dcDeleted = AddDeletedColumnToTable(dtSysInvTemplTags);

            foreach (AdTemplateTagDOType tag in listOfSystemDefinedInvoiceTemplateTags)
            {
                // The filter compares the TagName column to the tag name inside single quotes. A
                // name that is not found yields an empty array, so a new row is created.
                DataRow[] drsTags = dtSysInvTemplTags.Select(string.Format("TagName = '{0}'", tag.TagName));
                bool isNew = false;
                DataRow sysInvTemplTagDR;
                if (drsTags == null || drsTags.Length == 0)
                {
                    sysInvTemplTagDR = dtSysInvTemplTags.NewRow();
                    isNew = true;
                }
                else
                {
                    sysInvTemplTagDR = drsTags[0];
                }

                // Every tag that appears in the list is marked as not deleted.
                sysInvTemplTagDR[dcDeleted] = false;

                // For an existing row, accepting changes right after setting the helper flag
                // clears the Modified state caused by that flag. The row is then changed only by
                // the field assignments that follow.
                if (!isNew)
                    sysInvTemplTagDR.AcceptChanges();

                // Set the changed values
                SetFieldValue(sysInvTemplTagDR, "TagName", tag.TagName);
                SetFieldValue(sysInvTemplTagDR, "Description", tag.Description);
                SetFieldValue(sysInvTemplTagDR, "HTMLContent", tag.HTMLContent.Trim());
                SetFieldValue(sysInvTemplTagDR, "IsSystem", tag.IsSystem);

                // New rows are added to the table only after their fields are filled, so the
                // values are set before the row joins the table.
                if (isNew)
                    dtSysInvTemplTags.Rows.Add(sysInvTemplTagDR);
            }

            // The helper column is passed to RemoveDeletedColumnFromTable before saving, because
            // it has no matching column in the database table.
            RemoveDeletedColumnFromTable(dtSysInvTemplTags, dcDeleted);

            SaveChanges(dtSysInvTemplTags, TableNamesEnum.InvoiceTemplateTags.ToString());
        }

        /// <summary>
        /// Returns every invoice template row, sorted by title.
        /// </summary>
        public DataTable GetAllInvoiceTemplates()
        {
            string sql = "SELECT * FROM " + TableNamesEnum.InvoiceTemplates.ToString() + " ORDER BY Title";

            return ExecuteSelectSQL(sql);
        }

        /// <summary>
        /// Returns one TagName column listing the ad template tags together with product custom
        /// fields. Custom field names get a suffix; for example, a field named Color becomes "Color
        /// (Custom Field)". UNION removes duplicate names, and the ORDER BY sorts the combined
        /// result using the first SELECT's column name.
        /// </summary>
        public DataTable GetAllTagsUsableInListingTemplate()
        {
            string sql = "SELECT TagName FROM " + TableNamesEnum.AdTemplateTags.ToString() + " " +
                         "UNION " +
                         "SELECT (CFName + ' (Custom Field)') FROM " + TableNamesEnum.CustomFields.ToString() + " WHERE CFType = 'Product' " +
                         "ORDER BY TagName";

            return ExecuteSelectSQL(sql, null);
        }

        /// <summary>
        /// Returns only the tags users created in AdTemplateTags, sorted by name.
        /// </summary>
        public DataTable GetAllUserDefinedAdTemplateTags()
        {
            string sql = "SELECT * FROM " + TableNamesEnum.AdTemplateTags.ToString() + " WHERE IsSystem = 'false' ORDER BY TagName";

            return ExecuteSelectSQL(sql);
        }

        /// <summary>
        /// Inserts or updates a user tag in AdTemplateTags by name. It returns false with a message
        /// when the tag is a system tag or its name clashes with a system tag. Otherwise it returns
        /// the result of SaveChanges.
        /// </summary>
        public bool SaveUserDefinedAdTemplateTag(AdTemplateTagDOType adTemplateTagDO, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Incoming system tags are rejected before any database access.
            if (adTemplateTagDO.IsSystem)
            {
                errorMessage = "Saving of a System tag is not supported";
                return false;
            }

            string sql = "SELECT * FROM " + TableNamesEnum.AdTemplateTags.ToString() + " WHERE TagName = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = adTemplateTagDO.TagName;

            // The match uses TagName only, so a user tag and a system tag cannot share a name.
            DataTable userAdTemplTagsDT = ExecuteSelectSQL(sql, parameters);
            DataRow userAdTemplTagsDR;
            if (userAdTemplTagsDT == null || userAdTemplTagsDT.Rows.Count == 0)
            {
                // A new row gets its name and IsSystem false here. Only the description and HTML
                // are set below, for both new and existing rows.
                userAdTemplTagsDR = userAdTemplTagsDT.NewRow();
                userAdTemplTagsDR["TagName"] = adTemplateTagDO.TagName;
                userAdTemplTagsDR["IsSystem"] = false;

                userAdTemplTagsDT.Rows.Add(userAdTemplTagsDR);
            }
            else
            {
                userAdTemplTagsDR = userAdTemplTagsDT.Rows[0];
                // An existing row with this name that is marked as a system tag blocks the save,
                // so a user edit cannot overwrite a system tag.
                if (Convert.ToBoolean(userAdTemplTagsDR["IsSystem"]))
                {
                    errorMessage = "There is a system defined tag of the same name. Please use a different name.";
                    return false;
                }
            }

            // Set the changed values
            SetFieldValue(userAdTemplTagsDR, "Description", adTemplateTagDO.Description);
            // The HTML is stored trimmed, so leading and trailing whitespace is not kept.
            SetFieldValue(userAdTemplTagsDR, "HTMLContent", adTemplateTagDO.HTMLContent.Trim());

            return SaveChanges(userAdTemplTagsDT, TableNamesEnum.AdTemplateTags.ToString());
        }

        /// <summary>
        /// Packs the arguments into a ViewDO and passes it to the ViewDO overload of SaveView.
        /// NumOfFrozenColumns defaults to 0.
        /// </summary>
        public void SaveView(ViewTypeEnum viewType, string viewName, bool isSystem, bool isDefault, bool isPublic, string createdBy, List<ViewColumnDO> selectedColumns, int numOfFrozenColumns = 0)
        {
            ViewDO viewDO = new()
            {
                ViewType = viewType,
                ViewName = viewName,
                IsSystem = isSystem,
                IsPublic = isPublic,
                CreatedBy = createdBy,
                ViewColumns = selectedColumns,
                NumOfFrozenColumns = numOfFrozenColumns,
            };
            SaveView(viewDO);
        }

        /// <summary>
        /// Returns the distinct view names saved for one view type, sorted by name. DISTINCT lists
        /// a name once even when several rows share it.
        /// </summary>
        public List<string> GetListOfViewNamesForType(ViewTypeEnum viewType)
        {
            string sql = "SELECT DISTINCT ViewName FROM " + TableNamesEnum.Views.ToString() + " WHERE ViewType = @p1 ORDER BY ViewName";
            DbParameter[] parameters = GetDbParameters(1);
            // The view type is stored and matched as the enum member's name text, not its number.
            parameters[0].Value = viewType.ToString();

            DataTable dtViewNames = ExecuteSelectSQL(sql, parameters);

            List<string> listOfViewNames = new();
            foreach (DataRow row in dtViewNames.Rows)
            {
                // The "as string" cast turns a database null into a null entry instead of throwing
                // an exception.
                listOfViewNames.Add(row["ViewName"] as string);
            }

            return listOfViewNames;
        }

        /// <summary>
        /// Returns all rows saved for one type and name. The table is renamed after the Views table
        /// so callers receive it under the database table's name.
        /// </summary>
        public DataTable GetView(ViewTypeEnum viewType, string viewName)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.Views.ToString() + " WHERE ViewType = @p1 AND ViewName = @p2";
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = viewType.ToString();
            parameters[1].Value = viewName;

            DataTable viewDT = ExecuteSelectSQL(sql, parameters);
            viewDT.TableName = TableNamesEnum.Views.ToString();

            return viewDT;
        }

        /// <summary>
        /// Lists the indexes on a table from the sys catalog views, one row per indexed column,
        /// with uniqueness and primary-key flags. A two-column index therefore gives two rows with
        /// the same INDEX_NAME. When columnName is given, only indexes that include that column are
        /// listed.
        /// </summary>
        public DataTable GetIndexesOnTable(TableNamesEnum tne, string columnName = null)
        {
            string sql = "SELECT ind.name as INDEX_NAME, ind.IS_UNIQUE, ind.IS_PRIMARY_KEY, col.name as COLUMN_NAME " +
                         "  FROM sys.indexes ind " +
                         "INNER JOIN sys.index_columns ic ON ind.object_id = ic.object_id and ind.index_id = ic.index_id " +
                         "INNER JOIN sys.columns col ON ic.object_id = col.object_id and ic.column_id = col.column_id " +
                         "INNER JOIN sys.tables t ON ind.object_id = t.object_id " +
                         "WHERE t.Name = @p1 " + (string.IsNullOrWhiteSpace(columnName) ? "" : "AND col.name = @p2 ") +
                         "ORDER BY ind.index_id, ic.index_column_id";
            DbParameter[] parameters = GetDbParameters(1);
            if (string.IsNullOrWhiteSpace(columnName))
            {
                parameters = GetDbParameters(1);
            }
            else
            {
                parameters = GetDbParameters(2);
            }
            // The table is matched by its enum name, so the enum member name must equal the SQL
            // Server table name.
            parameters[0].Value = tne.ToString();
            if (!string.IsNullOrWhiteSpace(columnName))
            {
                parameters[1].Value = columnName;
            }

            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// Drops a column after dropping every index or key that includes it, because SQL Server
        /// refuses to drop a column that an index or a primary key or unique constraint uses. A
        /// multi-column index that includes the column is dropped as a whole.
        /// </summary>
        public void DropColumn(TableNamesEnum tne, string columnName)
        {
            string sql;
            foreach (DataRow dr in GetIndexesOnTable(tne, columnName).Rows)
            {
                // A multi-column index appears once per column in the list, but with a column
                // filter only the matching column's row is returned, so each index is dropped
                // once.
                DropIndexOrConstraint(dr["INDEX_NAME"] as string, tne);
            }

            // The column name is inserted as raw SQL text without quoting.
            sql = "ALTER TABLE " + tne.ToString() + " DROP COLUMN " + columnName;
            ExecuteSQL(sql, null, true, "does not exist", -1);
        }

        public DataTable GetDefaultConstraintsOnTable(TableNamesEnum tne)
        {
            string sql = "SELECT TABLE_NAME = t.Name, COLUMN_NAME = c.Name, CONSTRAINT_NAME = dc.Name, dc.definition" +
                         "  FROM sys.tables t " +
                         " INNER JOIN sys.default_constraints dc ON t.object_id = dc.parent_object_id " +
                         " INNER JOIN sys.columns c ON dc.parent_object_id = c.object_id AND c.column_id = dc.parent_column_id " +
                         "  WHERE t.Name = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = tne.ToString();

            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// Drops a name taken from sys.indexes. Primary keys and unique constraints also appear
        /// there but cannot be removed with DROP INDEX, so such a failure falls back to ALTER TABLE
        /// DROP CONSTRAINT.
        /// </summary>
        public void DropIndexOrConstraint(string indexName, TableNamesEnum tne)
        {
            // The index drop is tried first; if it fails the name is dropped as a constraint instead
            string sql = "DROP INDEX " + indexName + " ON " + tne.ToString();
            try
            {
                ExecuteSQL(sql, null);
            }
            catch (Exception)
            {
                DropConstraint(indexName, tne);
            }
        }

        /// <summary>
        /// Drops a named constraint and ignores any failure, including a constraint that does not
        /// exist.
        /// </summary>
        public void DropConstraint(string constraintName, TableNamesEnum tne)
        {
            string sql = "ALTER TABLE " + tne.ToString() + " DROP CONSTRAINT " + constraintName;
            try
            {
                ExecuteSQL(sql, null);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Adds a primary key named PK_ plus the table name. For example, table Views with columns
        /// A and B gives "ADD CONSTRAINT PK_Views PRIMARY KEY (A,B)", with the list joined by
        /// CollectionToCSV using ",". Failures, such as a key that already exists, are ignored.
        /// </summary>
        public void AddPrimaryKey(TableNamesEnum tne, List<string> pkColumnNames)
        {
            string listOfPKColumnsInCSV = UtilsType.CollectionToCSV(pkColumnNames, false, ",");
            string sql = "ALTER TABLE " + tne.ToString() + " ADD CONSTRAINT PK_" + tne.ToString() + " PRIMARY KEY (" + listOfPKColumnsInCSV + ")";
            try
            {
                ExecuteSQL(sql, null);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Creates an index over the listed columns and ignores failures. When isUnique is false,
        /// the statement reads "CREATE  INDEX" with an extra space, which SQL Server accepts.
        /// </summary>
        public void AddIndex(TableNamesEnum tne, string indexName, List<string> listOfColumnNamesInIndex, bool isUnique)
        {
            string listOfIndexColumnsInCSV = UtilsType.CollectionToCSV(listOfColumnNamesInIndex, false, ",");
            string sql = "CREATE " + (isUnique ? "UNIQUE" : "") + " INDEX " + indexName + " ON " + tne.ToString() + " (" + listOfIndexColumnsInCSV + ")";
            try
            {
                ExecuteSQL(sql, null);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Adds a named default. defaultValue is inserted as SQL text, so a string default must
        /// carry its own quotes, for example "'false'", while a number such as "0" needs none.
        /// Failures are ignored.
        /// </summary>
        public void AddDefaultConstraint(TableNamesEnum tne, string columnName, string constraintName, string defaultValue)
        {
            string sql = "ALTER TABLE " + tne.ToString() + " ADD CONSTRAINT " + constraintName + " DEFAULT " + defaultValue + " FOR " + columnName;
            try
            {
                ExecuteSQL(sql, null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reports and rethrows the exception while the application is running. Once shutdown has
        /// started, the exception is ignored and this method returns normally.
        /// </summary>
        private void HandleException(Exception ex)
        {
            if (!GlobalData.MainWindowViewModel.ShutdownInitiated)
            {
                // The source is set before reporting so the handler can attribute the error to
                // this database manager.
                ex.Source = MessageSource.BaseSQLServerDatabaseManagerType.ToString();
                WLExceptionHandler.HandleException(ex, null);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the DbParameters from a list of values and runs the SELECT with them.
        /// </summary>
        public DataTable ExecuteSelectSQLWithParameterValues(string sql, List<object> parameterValues, bool logSQL = true)
        {
            // Parameters stay null when the list is null or empty, so the SELECT runs without
            // parameters.
            DbParameter[] parameters = null;
            if (parameterValues != null && parameterValues.Count > 0)
            {
                parameters = GetDbParameters(parameterValues.Count);
                int pIndex = 0;
                foreach (object param in parameterValues)
                {
                    // Values are assigned in list order, so the first value goes to parameters[0],
                    // which this class elsewhere binds to @p1, the second to @p2, and so on.
                    parameters[pIndex++].Value = param;
                }
            }
            return ExecuteSelectSQL(sql, parameters, logSQL);
        }

        /// <summary>
        /// Variation of SELECT that takes SQL String as input and outputs DataTable
        /// </summary>
        public DataTable ExecuteSelectSQL(string sql)
        {
            // Runs the SELECT with no parameters.
            return ExecuteSelectSQL(sql, null);
        }
    }
}
