/*
 * Holds a built-in HTML invoice layout as one string constant. Order and address values are marked
 * by tokens in double square brackets, such as [[BuyerName]], [[ItemID]] and [[OrderTotal]]. Any
 * code that fills the layout has to use these exact token names. The item row sits inside an
 * element with id SaleTransaction, which the markup's own notes say must stay and is the row
 * repeated per transaction. Fixed rows for shipping, sales tax, adjustments and the order total
 * follow that row, then a note naming the currency.
 */
namespace DatabaseManager
{
    /// <summary>
    /// The class is internal and static, with no instances or state, so only code inside this
    /// assembly can read the template. Changes to the text take effect only after a rebuild,
    /// because the value is compiled in as a constant rather than loaded at runtime. Editing this
    /// markup changes every invoice that uses this default layout, so any renamed token has to be
    /// renamed wherever it is substituted.
    /// </summary>
    internal static class InvoiceTemplate
    {
        /// <summary>
        /// This is a verbatim string, so a double quote would have to be written as two. That is
        /// why every HTML attribute uses single quotes, and any new markup should too. The logo and
        /// company-name blocks are inside HTML comments, so [[CompanyName]] does not show in the
        /// output unless that block is uncommented. The meta tag declares ISO-8859-1, so the text
        /// written out should match that encoding. The shipping, tax and adjustment rows leave
        /// their ID, quantity and unit-price cells empty and fill only the last column.
        /// </summary>
        public const string INVOICE_TEMPLATE = @"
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
			<img class='logoStyle' src='http://www.yourwebsite.com/yourlogo.jpg' alt='Your logo'/>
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
</html>";
    }
}
