/*
 * Builds the column catalogue for the transactions grid and handles order deletion, buyer lookups
 * and bulk order saving against SQL Server. The column catalogue reads the column schema of the
 * Transactions, Orders, Listing, Products and Addresses tables in a fixed order, then appends
 * picture, computed and custom-field columns, all numbered by one running display index. Per-table
 * lists flag some columns as hidden and a few as editable. SaveOrders walks each order, saving its
 * addresses, then its transactions, then the order row, and then recomputes the order's derived
 * transaction fields. Results and timing are collected in a MySqlResponseType and stored as
 * performance data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.Remoting;
using Common;
using DataObject;
using eBayAPIManager.ebaySvc;
using Microsoft.SqlServer.Management.Smo.Wmi;
using System.Linq;
using ShopifyShared;
using static Common.LogManagerType;
using GlobalData;
using Common.DataObject;
using static eBayAPIManager.ebaySvc.OrderLineItemCancelStateCodeType;

namespace DatabaseManager
{
    /// <summary>
    /// Database manager for SQL Server
    /// ** NOTE:
    /// ** *NEVER* use SELECT * when querying data from DB and erring over to DataGridView to render...
    /// ** this will cause plethora of GDI errors eventually... better to specify columns explicitly...
    /// </summary>
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region DB-specific Functions

        /// <summary>
        /// Returns one ViewColumnDO per available grid column, table by table. The list order and
        /// DisplayIndex values follow the order of the sections below: Transactions, Orders,
        /// Listing, Products, two picture thumbnails, Addresses, two folder columns, 24 picture
        /// locations, then custom fields. Only column schemas are read from the database; row data
        /// is never touched, apart from the custom-field names.
        /// </summary>
        public List<ViewColumnDO> GetListOfAvailableColumnsForTransactionsView()
        {
            // Accumulates every column from all sections. Later sections append to it, so it is
            // never reset.
            List<ViewColumnDO> viewColumns = new List<ViewColumnDO>();
            // Shared running counter for all sections, incremented after each use. For example, if
            // Transactions has 3 columns they get 0, 1 and 2, and the first Orders column then
            // gets 3, so indexes are unique and contiguous across the whole list.
            int displayIndex = 0;

            #region Create TransactionView columns

            // OLISH hidden columns
            #region OLISH
            string where = Common.DataObject.OrderLineItemIDField.FieldName + " IS NULL";
            // Only dt.Columns is read below, never its rows. The filter therefore only has to
            // produce a table carrying the Transactions column schema.
            DataTable dt = GetEmptyDataTable(TableNamesEnum.Transactions, where);
            var tablePrefix = GetTablePrefix(TableNamesEnum.Transactions);

            // list of columns we want to HIDE from the OrderLineItem table since those duplicate from the Order table
            var orderLineItemHiddenColumnList = new List<string>() {
                Common.DataObject.ActualHandlingCostField.FieldName.ToLower(),
                Common.DataObject.ActualShippingCostField.FieldName.ToLower(),

                Common.DataObject.AdjustmentAmountField.FieldName.ToLower(),
                Common.DataObject.AmountPaidField.FieldName.ToLower(),
                Common.DataObject.BuyerCheckoutMessageField.FieldName.ToLower(),
                Common.DataObject.BuyerGuaranteePriceField.FieldName.ToLower(),
                Common.DataObject.BuyerPaidStatusField.FieldName.ToLower(),
                Common.DataObject.ConvertedAdjustmentAmountField.FieldName.ToLower(),
                Common.DataObject.ConvertedAmountPaidField.FieldName.ToLower(),
                Common.DataObject.ConvertedTransactionPriceField.FieldName.ToLower(),
                "CreatedDate".ToLower(),
                "DepositType".ToLower(),
                Common.DataObject.FeedbackLeft_CommentTextField.FieldName.ToLower(),
                Common.DataObject.FeedbackLeft_CommentTypeField.FieldName.ToLower(),
                Common.DataObject.TotaleBayFeesField.FieldName.ToLower(),
                Common.DataObject.IntangibleItemField.FieldName.ToLower(),
                Common.DataObject.InvoiceSentTimeField.FieldName.ToLower(),
                Common.DataObject.IsMultiLegShippingField.FieldName.ToLower(),
                "LCRP_ProStoresStoreName".ToLower(),
                "LCRP_SellerThirdPartyUsername".ToLower(),
                Common.DataObject.SellerContactBuyerByEmailField.FieldName.ToLower(),
                Common.DataObject.Status_IntegratedMerchantCreditCardEnabledField.FieldName.ToLower(),
                Common.DataObject.TransactionSiteIDField.FieldName.ToLower(),
                Common.DataObject.UnpaidItem_StatusField.FieldName.ToLower(),
                Common.DataObject.UnpaidItem_TypeField.FieldName.ToLower(),
                Common.DataObject.BTSaleIDField.FieldName.ToLower(),
                Common.DataObject.DisputeIDField.FieldName.ToLower(),
                Common.DataObject.InsuranceCostField.FieldName.ToLower(),
                Common.DataObject.InsuranceValueField.FieldName.ToLower(),
                Common.DataObject.ExchangeRateField.FieldName.ToLower(),
                Common.DataObject.ExchangeRate2Field.FieldName.ToLower(),
                Common.DataObject.SaleStatusField.FieldName.ToLower(),

                Common.DataObject.FolderIDField.FieldName.ToLower(),
                Common.DataObject.CFGroupNameField.FieldName.ToLower(),
                Common.DataObject.CFNamesAndValuesField.FieldName.ToLower(),

                Common.DataObject.ListingSiteIDField.FieldName.ToLower(),

                Common.DataObject.CMP_ShippingServiceCostField.FieldName.ToLower(),
                Common.DataObject.CMP_AdjustmentAmountField.FieldName.ToLower(),
                Common.DataObject.CMP_SalesTaxAmountField.FieldName.ToLower(),
                Common.DataObject.CMP_TotaleBayFeesField.FieldName.ToLower(),
                Common.DataObject.CMP_FinalValueFeeField.FieldName.ToLower(),
                Common.DataObject.CMP_PaypalFeesField.FieldName.ToLower(),
                Common.DataObject.CMP_HandlingCostToSellerField.FieldName.ToLower(),
                Common.DataObject.CMP_ShippingCostToSellerField.FieldName.ToLower(),
                Common.DataObject.PlatformField.FieldName.ToLower(),
                Common.DataObject.RefundAmountField.FieldName.ToLower(),
                Common.DataObject.NotesField.FieldName.ToLower()
            };

            // list of columns we want *editable* in the grid...
            var hiddenColumnList = new List<string>() {
                Common.DataObject.ItemCostField.FieldName.ToLower(),
                Common.DataObject.IsConsignorPaidField.FieldName.ToLower()
            };

            // Each Transactions column is added even when hidden, so hidden columns keep a
            // DisplayIndex and stay in the catalogue. Only the IsHidden and IsEditableInGrid flags
            // differ between them.
            foreach (DataColumn dc in dt.Columns)
            {
                // IsEditableInGrid starts false, so a column becomes editable only when it appears
                // in the editable list. IsHidden is left at the ViewColumnDO default unless it
                // appears in the hide list.
                ViewColumnDO col = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Transactions,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++,
                    IsEditableInGrid = false
                };
                // The column is added before its flags are set. This works because the list holds
                // the same object that the flags are then written to.
                viewColumns.Add(col);

                var colName = dc.ColumnName;
                // Both the list entries and the column name are lowercased, so the match ignores
                // case. For example, a database column "Notes" matches the entry built from
                // NotesField.
                if (orderLineItemHiddenColumnList.Contains(colName.ToLower()))
                {
                    // The hide check comes first and the editable check is an else-if. A column
                    // named in both lists ends up hidden and not editable.
                    col.IsHidden = true;
                }
                else if (hiddenColumnList.Contains(colName.ToLower()))
                {
                    // For Transactions only ItemCost and IsConsignorPaid reach this branch,
                    // because hiddenColumnList holds exactly those two names at this point despite
                    // its name.
                    col.IsEditableInGrid = true;
                }
            }
            #endregion

            // Order hidden columns
            #region Order
            where = Common.DataObject.OrderIDField.FieldName + " IS NULL";
            // Reuses dt and where for the Orders schema. As with Transactions, only the columns of
            // the returned table are used.
            dt = GetEmptyDataTable(TableNamesEnum.Orders, where);
            tablePrefix = GetTablePrefix(TableNamesEnum.Orders);

            // list of columns we want to HIDE from the Order table
            var orderHiddenColumnList = new List<string>() {

                Common.DataObject.AmountSavedField.FieldName.ToLower(),
                Common.DataObject.BillingAddressIDField.FieldName.ToLower(),
                Common.DataObject.CheckoutStatus_IntegratedMerchantCreditCardEnabledField.FieldName.ToLower(),
                Common.DataObject.IntegratedMerchantCreditCardEnabledField.FieldName.ToLower(),
                Common.DataObject.IsPureBTImportedField.FieldName.ToLower(),
                Common.DataObject.ListingSiteIDField.FieldName.ToLower(),
                Common.DataObject.ML_ShipToAddressIDField.FieldName.ToLower(),
                Common.DataObject.OrderIDField.FieldName.ToLower(),
                Common.DataObject.PaymentHoldDetails_ExpectedReleaseDateField.FieldName.ToLower(),
                Common.DataObject.PaymentHoldDetails_NumOfReqSellerActionsField.FieldName.ToLower(),
                Common.DataObject.PaymentHoldDetails_RequiredSellerActionsField.FieldName.ToLower(),
                Common.DataObject.PaymentMethodsField.FieldName.ToLower(),
                Common.DataObject.SellingManagerSalesRecordNumberField.FieldName.ToLower(),
                Common.DataObject.ShippingAddressIDField.FieldName.ToLower(),
                Common.DataObject.SiteIDField.FieldName.ToLower(),
                Common.DataObject.SalesTaxPercentField.FieldName.ToLower(),
                Common.DataObject.SalesTaxStateField.FieldName.ToLower(),
                Common.DataObject.ShippingIncludedInTaxField.FieldName.ToLower(),
                Common.DataObject.SalesTaxAmountField.FieldName.ToLower()
            };

            // list of columns we want *editable* in the grid...
            hiddenColumnList.Clear();

            // The editable list was cleared just above, so only these two Orders columns become
            // editable. The same names sit in the Transactions hide list, so for a column such as
            // ActualHandlingCost the Transactions copy is hidden while the Orders copy is shown
            // and editable.
            hiddenColumnList.Add(Common.DataObject.ActualHandlingCostField.FieldName.ToLower());
            hiddenColumnList.Add(Common.DataObject.ActualShippingCostField.FieldName.ToLower());

            // Same hide-then-editable rule as the Transactions loop. The columns are tagged with
            // TableNamesEnum.Orders, so a name present in both tables yields two separate entries
            // that the flags tell apart.
            foreach (DataColumn dc in dt.Columns)
            {
                ViewColumnDO col = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Orders,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++,
                    IsEditableInGrid = false
                };
                // The column goes into the shared list with the next running DisplayIndex,
                // continuing where the Transactions section stopped.
                viewColumns.Add(col);
                var colName = dc.ColumnName;
                // Lowercase comparison, so database casing does not matter. OrderID itself is in
                // this hide list, so the order key column is listed but hidden.
                if (orderHiddenColumnList.Contains(colName.ToLower()))
                {
                    col.IsHidden = true;
                }
                else if (hiddenColumnList.Contains(colName.ToLower()))
                {
                    col.IsEditableInGrid = true;
                }
            }
            #endregion

            #region Listing
            // Listing hidden columns
            where = Common.DataObject.ListingIDField.FieldName + " = -1";
            // The Listing schema is fetched with a "= -1" filter instead of IS NULL. As before,
            // only the column definitions are read.
            dt = GetEmptyDataTable(TableNamesEnum.Listing, where);
            tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            // list of columns we want to HIDE from the Listing table
            var listingHiddenColumnList = new List<string>() {

        Common.DataObject.AdminEndedField.FieldName.ToLower(),
            Common.DataObject.AdultField.FieldName.ToLower(),
            Common.DataObject.AutoListField.FieldName.ToLower(),
            Common.DataObject.AutoListedIDField.FieldName.ToLower(),
            Common.DataObject.AvailableForPickupDropOffField.FieldName.ToLower(),
            "ApplicationData".ToLower(),
            Common.DataObject.ApplyShippingDiscountField.FieldName.ToLower(),
            Common.DataObject.AutoPayField.FieldName.ToLower(),
            Common.DataObject.BaseListingIDField.FieldName.ToLower(),
            Common.DataObject.BTListingIDField.FieldName.ToLower(),
            Common.DataObject.BuyerResponsibleForShippingField.FieldName.ToLower(),
            Common.DataObject.BidCountField.FieldName.ToLower(),
            Common.DataObject.BindingAuctionField.FieldName.ToLower(),
            Common.DataObject.BuyItNowPriceField.FieldName.ToLower(),
            Common.DataObject.CeilingPriceField.FieldName.ToLower(),
        Common.DataObject.CFGroupNameField.FieldName.ToLower(),
            Common.DataObject.CharityIDField.FieldName.ToLower(),
            Common.DataObject.CheckoutEnabledField.FieldName.ToLower(),
            Common.DataObject.ConditionDisplayNameField.FieldName.ToLower(),
            Common.DataObject.ConditionIDField.FieldName.ToLower(),
            Common.DataObject.CountryField.FieldName.ToLower(),
            Common.DataObject.CrossBorderTradeField.FieldName.ToLower(),
            Common.DataObject.CurrentPriceField.FieldName.ToLower(),
            Common.DataObject.CategoryBasedAttributesPrefillField.FieldName.ToLower(),
            Common.DataObject.CategoryMappingAllowedField.FieldName.ToLower(),
        Common.DataObject.CFNamesAndValuesField.FieldName.ToLower(),
			Common.DataObject.ConsignorIDField.FieldName.ToLower(),
            Common.DataObject.ConsignorPolicyIDField.FieldName.ToLower(),
            Common.DataObject.ConvertedCurrentPriceField.FieldName.ToLower(),
            Common.DataObject.CurrencyField.FieldName.ToLower(),
            Common.DataObject.DateAutoListTurnedOnField.FieldName.ToLower(),
            Common.DataObject.DateCreatedField.FieldName.ToLower(),
            Common.DataObject.DaysActiveField.FieldName.ToLower(),
            Common.DataObject.DateLastModifiedByWLField.FieldName.ToLower(),
            Common.DataObject.DateLastRefreshedField.FieldName.ToLower(),
            Common.DataObject.DigitalDeliveryField.FieldName.ToLower(),
            Common.DataObject.DisableBuyerRequirementsField.FieldName.ToLower(),
            Common.DataObject.DispatchTimeMaxField.FieldName.ToLower(),
            Common.DataObject.DonationPercentField.FieldName.ToLower(),
            Common.DataObject.eBayNotesField.FieldName.ToLower(),
            Common.DataObject.eBayItemIDField.FieldName.ToLower(),
            Common.DataObject.eBayPlusField.FieldName.ToLower(),
            Common.DataObject.eBayUserIDField.FieldName.ToLower(),
            Common.DataObject.EligibleForPickupDropOffField.FieldName.ToLower(),
            Common.DataObject.EligibleForPickupInStoreField.FieldName.ToLower(),
            Common.DataObject.emailDeliveryAvailableField.FieldName.ToLower(),
            Common.DataObject.ExcludeShipToLocationsField.FieldName.ToLower(),
            Common.DataObject.FeeXMLField.FieldName.ToLower(),
            Common.DataObject.FloorPriceField.FieldName.ToLower(),
            Common.DataObject.FolderIDField.FieldName.ToLower(),
            Common.DataObject.ForceEndListingBeforeAutoRenewalField.FieldName.ToLower(),
            Common.DataObject.FreeAddedCategory_CategoryIDField.FieldName.ToLower(),
            Common.DataObject.GalleryDurationField.FieldName.ToLower(),
            Common.DataObject.GalleryTypeField.FieldName.ToLower(),
            Common.DataObject.GalleryURLField.FieldName.ToLower(),
            Common.DataObject.GetItFastField.FieldName.ToLower(),
            Common.DataObject.GiftIconField.FieldName.ToLower(),
            Common.DataObject.GiftServicesField.FieldName.ToLower(),
            Common.DataObject.HasPublicMessagesField.FieldName.ToLower(),
            Common.DataObject.HasReservePriceField.FieldName.ToLower(),
            Common.DataObject.HasUnansweredQuestionsField.FieldName.ToLower(),
            Common.DataObject.HideFromSearchField.FieldName.ToLower(),
            Common.DataObject.HitCountField.FieldName.ToLower(),
            Common.DataObject.HitCounterField.FieldName.ToLower(),
            Common.DataObject.IsInventoryTrackingMethodSKUField.FieldName.ToLower(),
            Common.DataObject.IntegratedMerchantCreditCardEnabledField.FieldName.ToLower(),
            Common.DataObject.IsArchivedField.FieldName.ToLower(),
            Common.DataObject.IsFlaggedField.FieldName.ToLower(),
            Common.DataObject.ItemPolicyViolation_PolicyIDField.FieldName.ToLower(),
            Common.DataObject.ItemPolicyViolation_PolicyTextField.FieldName.ToLower(),
            Common.DataObject.LeadCountField.FieldName.ToLower(),
            "ListingCheckoutRedirectPreference_ProStoresStoreName".ToLower(),
            "ListingCheckoutRedirectPreference_SellerThirdPartyUsername".ToLower(),
            Common.DataObject.ListingDesigner_LayoutIDField.FieldName.ToLower(),
            Common.DataObject.ListingDesigner_ThemeIDField.FieldName.ToLower(),
            Common.DataObject.ListingDesigner_OptimalPictureSizeField.FieldName.ToLower(),
            Common.DataObject.ListingEnhancementField.FieldName.ToLower(),
            Common.DataObject.ListingSubtype2Field.FieldName.ToLower(),
            Common.DataObject.ListingTemplateIDField.FieldName.ToLower(),
            Common.DataObject.LocationField.FieldName.ToLower(),
            Common.DataObject.MadeForOutletComparisonPriceField.FieldName.ToLower(),
            Common.DataObject.MarkAsSoldOffeBayField.FieldName.ToLower(),
            Common.DataObject.MaxBidField.FieldName.ToLower(),
            Common.DataObject.MaximumQuantityField.FieldName.ToLower(),
            Common.DataObject.MaxRecordedPriceField.FieldName.ToLower(),
            Common.DataObject.MinimumAdvertisedPriceField.FieldName.ToLower(),
            Common.DataObject.MinimumAdvertisedPriceExposureField.FieldName.ToLower(),
            Common.DataObject.MinimumBestOfferPriceField.FieldName.ToLower(),
            Common.DataObject.MinimumToBidField.FieldName.ToLower(),
            Common.DataObject.NumCompatibilitiesField.FieldName.ToLower(),
            Common.DataObject.NumVariationsField.FieldName.ToLower(),
            Common.DataObject.OriginalPriceField.FieldName.ToLower(),
            Common.DataObject.OriginalRetailPriceField.FieldName.ToLower(),
            Common.DataObject.OutOfStockField.FieldName.ToLower(),
            Common.DataObject.PayPerLeadEnabledField.FieldName.ToLower(),
            Common.DataObject.PaymentMethodsField.FieldName.ToLower(),
            Common.DataObject.PayPalEmailAddressField.FieldName.ToLower(),
            Common.DataObject.PhotoDisplayField.FieldName.ToLower(),
            Common.DataObject.PictureDetails_GalleryErrorInfoField.FieldName.ToLower(),
            Common.DataObject.PictureDetails_GalleryStatusField.FieldName.ToLower(),
            Common.DataObject.PictureSourceField.FieldName.ToLower(),
            Common.DataObject.PictureVariationSpecificNameField.FieldName.ToLower(),
            Common.DataObject.PricingTreatmentField.FieldName.ToLower(),
            "PrimaryCategoryID".ToLower(),
            Common.DataObject.PostalCodeField.FieldName.ToLower(),
            Common.DataObject.ProductIDField.FieldName.ToLower(),
            Common.DataObject.QuantityField.FieldName.ToLower(),
            Common.DataObject.QuantityAvailableField.FieldName.ToLower(),
            Common.DataObject.QuantitySoldField.FieldName.ToLower(),
            Common.DataObject.ReasonHideFromSearchField.FieldName.ToLower(),
            Common.DataObject.RelistedItemIDField.FieldName.ToLower(),
            Common.DataObject.RelistFromeBayItemIDField.FieldName.ToLower(),
            Common.DataObject.ReserveMetField.FieldName.ToLower(),
            Common.DataObject.ReservePriceField.FieldName.ToLower(),
            Common.DataObject.SalesTaxPercentField.FieldName.ToLower(),
            Common.DataObject.SalesTaxStateField.FieldName.ToLower(),
            Common.DataObject.SecondaryCategory_CategoryIDField.FieldName.ToLower(),
            Common.DataObject.ScheduleTimeField.FieldName.ToLower(),
            Common.DataObject.SecondChanceEligibleField.FieldName.ToLower(),
            Common.DataObject.SecondChanceOriginalItemIDField.FieldName.ToLower(),
            Common.DataObject.SelectedValuesForEachVariationNameField.FieldName.ToLower(),
            Common.DataObject.SentToFacebookField.FieldName.ToLower(),
            Common.DataObject.SentToTwitterField.FieldName.ToLower(),
            Common.DataObject.ShippingIncludedInTaxField.FieldName.ToLower(),
            Common.DataObject.ShippingIrregularField.FieldName.ToLower(),
            Common.DataObject.ShippingPackageField.FieldName.ToLower(),
            Common.DataObject.ShopifyIDField.FieldName.ToLower(),
            Common.DataObject.SiteField.FieldName.ToLower(),
            Common.DataObject.ShipToLocationsField.FieldName.ToLower(),
            Common.DataObject.SoldOffeBayField.FieldName.ToLower(),
            Common.DataObject.SoldOneBayField.FieldName.ToLower(),
            Common.DataObject.Storefront_StoreURLField.FieldName.ToLower(),
            Common.DataObject.ThirdPartyCheckoutIntegrationField.FieldName.ToLower(),
            Common.DataObject.TopRatedListingField.FieldName.ToLower(),
            Common.DataObject.TotaleBayFeesField.FieldName.ToLower(),
            Common.DataObject.TotalQuestionCountField.FieldName.ToLower(),
            Common.DataObject.UseTaxTableField.FieldName.ToLower(),
            Common.DataObject.UUIDField.FieldName.ToLower(),
            Common.DataObject.VATDetails_BusinessSellerField.FieldName.ToLower(),
            Common.DataObject.VATDetails_RestrictedToBusinessField.FieldName.ToLower(),
            Common.DataObject.VATDetails_VATIDField.FieldName.ToLower(),
            Common.DataObject.VATDetails_VATPercentField.FieldName.ToLower(),
            Common.DataObject.VATDetails_VATSiteField.FieldName.ToLower(),
            Common.DataObject.ViewItemURLField.FieldName.ToLower(),
            Common.DataObject.WaitingToUploadField.FieldName.ToLower(),
                "PaymentProfileID".ToLower(),
                "ShippingProfileID".ToLower(),
                "ReturnProfileID".ToLower()
            };

            // list of columns we want *editable* in the grid...
            hiddenColumnList.Clear();

            // The editable list was cleared just before this loop and nothing is added back. No
            // Listing column becomes editable; each one is either hidden or visible and read-only.
            foreach (DataColumn dc in dt.Columns)
            {
                // Listing columns continue the shared DisplayIndex sequence after the last Orders
                // column.
                ViewColumnDO col = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Listing,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++,
                    IsEditableInGrid = false
                };
                viewColumns.Add(col);
                var colName = dc.ColumnName;
                // Names such as "PaymentProfileID" and "ApplicationData" in the hide list are
                // lowercased literals rather than field constants. They still match
                // case-insensitively, like the rest.
                if (listingHiddenColumnList.Contains(colName.ToLower()))
                {
                    col.IsHidden = true;
                }
                else if (hiddenColumnList.Contains(colName.ToLower()))
                {
                    col.IsEditableInGrid = true;
                }
            }
            #endregion

            #region Product
            // Product hidden columns
            var where1 = Common.DataObject.ProductIDField.FieldName + " = -1";
            // Uses a separate variable where1 for the Products and Addresses filters; where keeps
            // the Listing filter. Only the returned columns are used.
            dt = GetEmptyDataTable(TableNamesEnum.Products, where1);
            tablePrefix = GetTablePrefix(TableNamesEnum.Products);

            // list of columns we want to HIDE from the Product table
            var productHiddenColumnList = new List<string>() {
                Common.DataObject.ADTemplateIDField.FieldName.ToLower(),
                Common.DataObject.AmznDescriptionField.FieldName.ToLower(),
                Common.DataObject.AmznTitleField.FieldName.ToLower(),
                Common.DataObject.ASINField.FieldName.ToLower(),
                Common.DataObject.AverageUnitCostField.FieldName.ToLower(),
                Common.DataObject.Bullet1Field.FieldName.ToLower(),
                Common.DataObject.Bullet2Field.FieldName.ToLower(),
                Common.DataObject.Bullet3Field.FieldName.ToLower(),
                Common.DataObject.Bullet4Field.FieldName.ToLower(),
                Common.DataObject.Bullet5Field.FieldName.ToLower(),
            Common.DataObject.CFNamesAndValuesField.FieldName.ToLower(),
                Common.DataObject.CISNameValueGroupIDField.FieldName.ToLower(),
				Common.DataObject.ConsignorIDField.FieldName.ToLower(),
                Common.DataObject.ConsignorPolicyIDField.FieldName.ToLower(),
                Common.DataObject.eBayProductDetailsURLField.FieldName.ToLower(),
                Common.DataObject.eBayProductIDField.FieldName.ToLower(),
                Common.DataObject.eBayProductReferenceIDField.FieldName.ToLower(),
                Common.DataObject.FolderIDField.FieldName.ToLower(),
                Common.DataObject.GenericKeywordsField.FieldName.ToLower(),
                Common.DataObject.IncludeeBayProductDetailsField.FieldName.ToLower(),
                Common.DataObject.IncludeStockPhotoURLField.FieldName.ToLower(),
                Common.DataObject.InventoryCountsUpdatedOnField.FieldName.ToLower(),
                Common.DataObject.InventoryIDField.FieldName.ToLower(),
                Common.DataObject.IsObsoleteField.FieldName.ToLower(),
                Common.DataObject.Keyword1Field.FieldName.ToLower(),
                Common.DataObject.Keyword2Field.FieldName.ToLower(),
                Common.DataObject.Keyword3Field.FieldName.ToLower(),
                Common.DataObject.Keyword4Field.FieldName.ToLower(),
                Common.DataObject.Keyword5Field.FieldName.ToLower(),
                Common.DataObject.MeasurementSystemField.FieldName.ToLower(),
                Common.DataObject.MergedIntoProductIDField.FieldName.ToLower(),
                Common.DataObject.MetricPackageHeightField.FieldName.ToLower(),
                Common.DataObject.MetricPackageLengthField.FieldName.ToLower(),
                Common.DataObject.MetricPackageWidthField.FieldName.ToLower(),
                Common.DataObject.MetricWeightMajorField.FieldName.ToLower(),
                Common.DataObject.MetricWeightMinorField.FieldName.ToLower(),
                Common.DataObject.MfgField.FieldName.ToLower(),
                Common.DataObject.NumListingsField.FieldName.ToLower(),
                Common.DataObject.OpeningQtyField.FieldName.ToLower(),
                Common.DataObject.PackageHeightField.FieldName.ToLower(),
                Common.DataObject.PackageLengthField.FieldName.ToLower(),
                Common.DataObject.PackageWidthField.FieldName.ToLower(),
                Common.DataObject.Platinum1Field.FieldName.ToLower(),
                Common.DataObject.Platinum2Field.FieldName.ToLower(),
                Common.DataObject.Platinum3Field.FieldName.ToLower(),
                Common.DataObject.Platinum4Field.FieldName.ToLower(),
                Common.DataObject.Platinum5Field.FieldName.ToLower(),
                Common.DataObject.ProductIDField.FieldName.ToLower(),
                Common.DataObject.RevisedFromProductIDField.FieldName.ToLower(),
                Common.DataObject.RevisedIntoProductIDField.FieldName.ToLower(),
                Common.DataObject.StockPhotoURLField.FieldName.ToLower(),
                Common.DataObject.TagsField.FieldName.ToLower(),
                Common.DataObject.TitleField.FieldName.ToLower(),
                Common.DataObject.TotalQtyActiveField.FieldName.ToLower(),
                Common.DataObject.TotalQtyAvailableToListField.FieldName.ToLower(),
                Common.DataObject.TotalQtyInStockField.FieldName.ToLower(),
                Common.DataObject.TotalQtyInwardsField.FieldName.ToLower(),
                Common.DataObject.TotalQtyScheduledField.FieldName.ToLower(),
                Common.DataObject.TotalQtyShippedReturnedField.FieldName.ToLower(),
                Common.DataObject.TotalQtySoldField.FieldName.ToLower(),
                Common.DataObject.TotalQtySoldAndShippedField.FieldName.ToLower(),
                Common.DataObject.TotalQtyToShipField.FieldName.ToLower(),
                Common.DataObject.TrackInventoryField.FieldName.ToLower(),
                Common.DataObject.UseStockPhotoURLAsGalleryField.FieldName.ToLower(),
                Common.DataObject.VendorField.FieldName.ToLower(),
                Common.DataObject.WeightMajorField.FieldName.ToLower(),
                Common.DataObject.WeightMinorField.FieldName.ToLower()
            };

            // list of columns we want *editable* in the grid...
            hiddenColumnList.Clear();

            // As with Listing, the editable list is empty here, so Products columns are only
            // hidden or read-only. ProductID and Title are among the hidden ones.
            foreach (DataColumn dc in dt.Columns)
            {
                // Tagged with TableNamesEnum.Products so the grid can tell these apart from
                // same-named columns of other tables, for example ConsignorID, which also appears
                // in the Listing hide list.
                ViewColumnDO col = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Products,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++,
                    IsEditableInGrid = false
                };
                viewColumns.Add(col);
                var colName = dc.ColumnName;
                if (productHiddenColumnList.Contains(colName.ToLower()))
                {
                    col.IsHidden = true;
                }
                else if (hiddenColumnList.Contains(colName.ToLower()))
                {
                    col.IsEditableInGrid = true;
                }
            }
            #endregion

            #region Product Images (different tables)

            #region Product Gallery (ProductImages)
            // A fixed picture column not read from any table schema. It takes the next
            // DisplayIndex right after the last Products column and before any Address column, and
            // has no hidden or editable flag set here.
            ViewColumnDO col2 = new ViewColumnDO
            {
                TableName = TableNamesEnum.Pictures,
                ColumnName = "Thumbnail",
                DisplayIndex = displayIndex++,
            };
            viewColumns.Add(col2);
            #endregion

            #region Product Image Adv (ProductImages)
            // The second fixed picture column. It follows "Thumbnail" by one index, so the two
            // thumbnails always sit together between Products and Addresses.
            ViewColumnDO col3 = new ViewColumnDO
            {
                TableName = TableNamesEnum.Pictures,
                ColumnName = "Thumbnail_From_LocalPath",
                DisplayIndex = displayIndex++,
            };
            viewColumns.Add(col3);
            #endregion

            #endregion Product Images (different tables)

            #region Address hidden columns
            // where1 is reassigned for the Addresses schema. AddressID is also in the hide list
            // below, so the key column is catalogued but not shown.
            where1 = Common.DataObject.AddressIDField.FieldName + " IS NULL";
            dt = GetEmptyDataTable(TableNamesEnum.Addresses, where1);
            tablePrefix = GetTablePrefix(TableNamesEnum.Addresses);

            // list of columns we want to HIDE from the Address table
            var addressHiddenColumnList = new List<string>() {
                Common.DataObject.AddressIDField.FieldName.ToLower(),
                Common.DataObject.AddressOwnerField.FieldName.ToLower(),
                Common.DataObject.AddressUsageField.FieldName.ToLower(),
                Common.DataObject.BTAddressIDField.FieldName.ToLower(),
                Common.DataObject.CompanyNameField.FieldName.ToLower(),
                Common.DataObject.CountryField.FieldName.ToLower(),
                Common.DataObject.eBayAddressIDField.FieldName.ToLower(),
                Common.DataObject.ExternalAddressIDField.FieldName.ToLower(),
                Common.DataObject.FirstNameField.FieldName.ToLower(),
                Common.DataObject.InternationalNameField.FieldName.ToLower(),
                Common.DataObject.InternationalStateAndCityField.FieldName.ToLower(),
                Common.DataObject.InternationalStreetField.FieldName.ToLower(),
                Common.DataObject.LastNameField.FieldName.ToLower(),
                Common.DataObject.PhoneAreaOrCityCodeField.FieldName.ToLower(),
                Common.DataObject.PhoneCountryCodeField.FieldName.ToLower(),
                Common.DataObject.PhoneCountryPrefixField.FieldName.ToLower(),
                Common.DataObject.PhoneLocalNumberField.FieldName.ToLower(),
                Common.DataObject.Phone2Field.FieldName.ToLower(),
                Common.DataObject.Phone2AreaOrCityCodeField.FieldName.ToLower(),
                Common.DataObject.Phone2CountryCodeField.FieldName.ToLower(),
                Common.DataObject.Phone2CountryPrefixField.FieldName.ToLower(),
                Common.DataObject.Phone2LocalNumberField.FieldName.ToLower(),
                Common.DataObject.ReferenceIDField.FieldName.ToLower()
            };

            // list of columns we want *editable* in the grid...
            hiddenColumnList.Clear();

            // The editable list is still empty, so Address columns are hidden or read-only only.
            // Name, phone, company and country parts are hidden, while the remaining address
            // columns stay visible.
            foreach (DataColumn dc in dt.Columns)
            {
                ViewColumnDO col = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Addresses,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++,
                    IsEditableInGrid = false
                };
                viewColumns.Add(col);
                var colName = dc.ColumnName;
                if (addressHiddenColumnList.Contains(colName.ToLower()))
                {
                    col.IsHidden = true;
                }
                else if (hiddenColumnList.Contains(colName.ToLower()))
                {
                    col.IsEditableInGrid = true;
                }
            }
            #endregion

            #region Computed columns
            // A computed column listed under the Transactions table but not taken from its schema.
            // Its name contains a space, so it cannot collide with a schema-derived column name;
            // it is read-only.
            ViewColumnDO col4b = new ViewColumnDO
            {
                TableName = TableNamesEnum.Transactions,
                ColumnName = "Folder IDs",
                DisplayIndex = displayIndex++,
                IsEditableInGrid = false
            };
            viewColumns.Add(col4b);
            // The companion computed column to "Folder IDs", placed immediately after it in
            // display order and also read-only.
            ViewColumnDO col4c = new ViewColumnDO
            {
                TableName = TableNamesEnum.Transactions,
                ColumnName = "Folder Names",
                DisplayIndex = displayIndex++,
                IsEditableInGrid = false
            };
            viewColumns.Add(col4c);
            #endregion

            // all those product picture columns
            for (int i = 0; i < 24; i++)
            {
                // Generates PictureLoc1 through PictureLoc24: i = 0 gives "PictureLoc1" and i = 23
                // gives "PictureLoc24". The names are 1-based while the loop is 0-based, and the
                // 24 columns take consecutive indexes.
                ViewColumnDO col = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Pictures,
                    ColumnName = "PictureLoc" + (i + 1).ToString(),
                    DisplayIndex = displayIndex++,
                };
                viewColumns.Add(col);
            }

            // all those custom fields..
            foreach (DataRow dr in GetAllCustomFieldsOfType(CustomFieldTypeEnum.Custom).Rows)
            {
                // The name is read with "as string", so a DBNull or non-string value yields a null
                // ColumnName rather than an exception. Custom fields are appended last, in the row
                // order returned by GetAllCustomFieldsOfType.
                string colName = dr[CFNameField.FieldName] as string;
                // IsCustomField marks these entries so they can be told apart from schema columns.
                // Their TableName is CustomFields, and their indexes continue after PictureLoc24.
                ViewColumnDO col = new ViewColumnDO
                {
                    TableName = TableNamesEnum.CustomFields,
                    ColumnName = colName,
                    DisplayIndex = displayIndex++,
                    IsCustomField = true
                };
                viewColumns.Add(col);
            }

            #endregion Create TransactionView columns

            // The list is returned in DisplayIndex order, since every entry was appended at the
            // moment its index was taken.
            return viewColumns;
        }


        /// <summary>
        /// Delete order that has already been imported...
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public int DeleteOrder(string orderID)
        {
            // Stays 0 unless the final DELETE completes, so an exception anywhere in the try block
            // leads to a return value of 0.
            int num = 0;
            try
            {
                // Transactions belonging to the order are removed before the order row itself. If
                // this call throws, the order row is not deleted, because control jumps to the
                // catch.
                DeleteAllTransactionsForOrder(orderID);

                // T-SQL accepts DELETE without FROM. The order ID is passed as parameter @p1
                // rather than concatenated into the statement.
                string strSQL = "DELETE " + TableNamesEnum.Orders.ToString()  + " WHERE " + Common.DataObject.OrderIDField.FieldName + " = @p1";
                // GetDbParameters(1) supplies a single parameter slot. It is filled positionally,
                // so index 0 must line up with @p1 in the SQL text.
                DbParameter[] parameters = GetDbParameters(1);
                parameters[0].Value = orderID;
                // num takes whatever ExecuteSQL returns for the DELETE statement.
                num = ExecuteSQL(strSQL, parameters);
            }
            catch (Exception)
            {
            }

            // Exceptions are swallowed by the empty catch, so callers only see the returned count
            // and never an error.
            return num;
        }

        /// <summary>
        /// Returns one row per distinct buyer user ID across all orders, sorted by that ID. There
        /// is no seller or site filter.
        /// </summary>
        public DataTable GetAllUniqueBuyerIDs()
        {
            string strSQL = "SELECT DISTINCT " + Common.DataObject.BuyerUserIDField.FieldName + " FROM " + TableNamesEnum.Orders.ToString() + " ORDER BY " + Common.DataObject.BuyerUserIDField.FieldName;
            DataTable dtBuyers = ExecuteSelectSQL(strSQL);
            return dtBuyers;
        }

        
        /// <summary>
        /// Lists buyers who have at least one order with neither a paid time nor a shipped time,
        /// limited to the given seller. GROUP BY returns each such buyer once, in no guaranteed
        /// order since no ORDER BY is given.
        /// </summary>
        public DataTable GetAllUniqueBuyerIDsThatHasUnpaidUnshippedOrders(string sellerUserID)
        {
            // Both PaidTime and ShippedTime must be NULL, so an order that is paid but not
            // shipped, or shipped but not paid, does not count.
            string strSQL = @"SELECT " + Common.DataObject.BuyerUserIDField.FieldName + " FROM " + TableNamesEnum.Orders.ToString() + " WHERE " + Common.DataObject.PaidTimeField.FieldName + " IS NULL AND "
               + Common.DataObject.ShippedTimeField.FieldName + " IS NULL AND " + Common.DataObject.SellerUserIDField.FieldName + @" = @p1 GROUP BY " + Common.DataObject.BuyerUserIDField.FieldName;

            // @p1 carries sellerUserID and filters on SellerUserID only. Buyers are not checked
            // against any site.
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = sellerUserID;
            DataTable dtBuyers = ExecuteSelectSQL(strSQL, parameters);
            return dtBuyers;
        }

        /// <summary>
        /// Get all unpaid and unshipped orders for specific buyer...
        /// </summary>
        /// <param name="buyerUserID"></param>
        /// <param name="DbManager"></param>
        /// <returns></returns>
        public string GetAllUnpaidUnshippedOrdersForBuyerWhereClause(SiteCodeType siteCode, string sellerUserID, string buyerUserID, IDatabaseManager DbManager)
        {
            // Table aliases for Orders, Transactions and Listing come from GetTablePrefix. The
            // joins and conditions below qualify every column through them.
            string tablePrefix = GetTablePrefix(TableNamesEnum.Orders);
            string tablePrefix2 = GetTablePrefix(TableNamesEnum.Transactions);
            string tablePrefix3 = GetTablePrefix(TableNamesEnum.Listing);

            // The seller and its related accounts from GetAllSellerAccountsOldOrNew are turned
            // into a CSV string and written straight into the IN list. Orders under any of those
            // accounts therefore match.
            string sellerUserIDsCSV = Common.UtilsType.StringCollectionToCSV(GetAllSellerAccountsOldOrNew(sellerUserID), true);

            // Builds a complete SELECT that joins Orders to Transactions on OrderID and
            // Transactions to Listing on eBayItemID = ItemID. Unpaid, unshipped rows are filtered
            // by site and buyer. Only @p1 (site ID) and @p2 (buyer user ID) stay as placeholders,
            // and the caller must bind them when running the statement.
            string strSQL = @"SELECT " + tablePrefix2 + @".*, " + tablePrefix + @".*, " + tablePrefix3 + @".* FROM " + TableNamesEnum.Orders.ToString() + " " + tablePrefix + @" INNER JOIN " + TableNamesEnum.Transactions.ToString() + " " + tablePrefix2 
                + @" ON " + tablePrefix2 + "." + Common.DataObject.OrderIDField.FieldName + " = " + tablePrefix + "." + Common.DataObject.OrderIDField.FieldName 
                + @" INNER JOIN " + TableNamesEnum.Listing.ToString() + " " + tablePrefix3 + " ON " + tablePrefix3 + "." + Common.DataObject.eBayItemIDField.FieldName + " = " + tablePrefix2 + "." + Common.DataObject.ItemIDField.FieldName 
                + @" WHERE " + tablePrefix + "." + Common.DataObject.OrderIDField.FieldName + " = " + tablePrefix2 + "." + Common.DataObject.OrderLineItemIDField.FieldName + @" AND " + tablePrefix + "." + Common.DataObject.SiteIDField.FieldName + @" = @p1 AND "
                + tablePrefix + "." + Common.DataObject.PaidTimeField.FieldName + @" IS NULL AND " + tablePrefix + "." + Common.DataObject.ShippedTimeField.FieldName + @" IS NULL AND "
                + tablePrefix + "." + Common.DataObject.SellerUserIDField.FieldName + @" IN (" + sellerUserIDsCSV + @") AND " + tablePrefix + "." + Common.DataObject.BuyerUserIDField.FieldName + @" = @p2";
            // The method returns the SQL text and does not execute it. siteCode and buyerUserID
            // are not put into the string, only referenced through @p1 and @p2.
            return strSQL;
        }

      
        /// <summary>
        /// Saves the given orders together with their shipping addresses and transactions...
        /// </summary>
        /// <param name="mySqlResponse"></param>
        /// <param name="orders"></param>
        /// <returns></returns>
        public bool SaveOrders(out MySqlResponseType mySqlResponse, OrderType[] orders, DateTime dateLastRefreshed, SiteCodeType siteCode, string sellerUserID)
        {
            // The response is created before anything else, so it always exists for the caller.
            // Through the finally block, its performance data is saved even on the early return or
            // after an exception.
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SalesHistory;
            // Records the input order count for performance data. A null array is logged as "0" so
            // this line cannot throw.
            mySqlResponse.PerformanceDataObject.AddInput("Number of Orders", orders == null ? "0" : orders.Length.ToString());
            // The start time in UTC, used in finally to compute the total execution time in
            // milliseconds.
            var time = DateTime.UtcNow;

            // Never changes below, so the method returns true. Per-order failures are reported
            // only through mySqlResponse and the log.
            bool res = true;

            try
            {

                // An empty or null batch returns true immediately. The finally block still runs,
                // so performance data with zero orders is saved.
                if (orders == null || orders.Length == 0)
                    return true;

                #region Update/Merge buyers and orders and transactions

                foreach (OrderType order in orders)
                {
                    // Checked before each order, so a shutdown stops the batch between orders.
                    // Orders already saved stay saved and the rest are skipped.
                    if (GlobalData.MainWindowViewModel.ShutdownInitiated)
                        break;

                    // The per-order try means an exception in one order is logged and the loop
                    // moves on to the next order instead of aborting the batch.
                    try
                    {

                        // first, save *addresses* (Shipping Addresses *only* imported...)
                        long eBayShippingAddressID = 0;
                        // A shipping address is saved only when it carries a non-blank AddressID.
                        // Otherwise 0 is passed to SaveOrder as the shipping address ID.
                        if (order.ShippingAddress != null && !string.IsNullOrWhiteSpace(order.ShippingAddress.AddressID))
                        {
                            // The ID returned by SaveAddress is later given to SaveOrder, so the
                            // address has to be stored before the order row.
                            eBayShippingAddressID = SaveAddress(order.ShippingAddress, 0);
                        }

                        // *and now, since eBay supports multi-leg shipping...*
                        long ML_eBayShippingAddressID = 0;
                        // Each step of the chain MultiLegShippingDetails,
                        // SellerShipmentToLogisticsProvider, ShipToAddress is null-checked. A
                        // missing part or a blank AddressID leaves the multi-leg address ID at 0.
                        if (order.MultiLegShippingDetails != null && order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider !=
                            null && order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShipToAddress != null
                             && !string.IsNullOrWhiteSpace(order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShipToAddress.AddressID))
                        {
                            // The stored multi-leg ship-to address ID is handed to SaveOrder
                            // alongside the normal shipping address ID.
                            ML_eBayShippingAddressID = SaveAddress(order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShipToAddress, 0);
                        }


                        // transactions first
                        MySqlResponseType mySqlResponse1;
                        // Transactions are saved before the order. When this fails, the order row
                        // is not written for this order and its computed fields are not updated.
                        SaveTransactions(out mySqlResponse1, order, siteCode);
                        // Only failed sub-responses are merged, so mySqlResponse ends up holding
                        // the failures of the batch and not every successful step.
                        if (!mySqlResponse1.IsSuccessful())
                            mySqlResponse.MergeResponse(mySqlResponse1);
                        if (!mySqlResponse1.IsSuccessful())
                        {
                            LogManagerType.LogError(LogManager, "Failed to save transactions for order: " + order.OrderID);
                            // Skips the rest of this order, including SaveOrder and the
                            // computed-field update. The loop goes on to the next order.
                            continue;
                        }

                        // next, order
                        MySqlResponseType mySqlResponse2;
                        // Saves the order row with the refresh time, the site, and the two address
                        // IDs gathered above. Either ID may be 0 when the order has no such
                        // address.
                        SaveOrder(out mySqlResponse2, order, dateLastRefreshed, siteCode, eBayShippingAddressID, ML_eBayShippingAddressID);
                        if (!mySqlResponse2.IsSuccessful())
                            mySqlResponse.MergeResponse(mySqlResponse2);
                        if (!mySqlResponse2.IsSuccessful())
                        {
                            LogManagerType.LogError(LogManager, "Failed to save order: " + order.OrderID);
                            // A failed order save skips
                            // UpdateAllComputedFieldsForTransactionsOfOrder. The transactions
                            // already saved for this order remain in place.
                            continue;
                        }

                        // Runs only after both transactions and order were saved. It refreshes the
                        // derived fields of this order's transactions, which can depend on the
                        // order row just written.
                        UpdateAllComputedFieldsForTransactionsOfOrder(order.OrderID);
                    }
                    catch (Exception ex)
                    {
                        // The order ID is logged first so the exception entry that follows can be
                        // traced to a specific order.
                        LogManagerType.LogError(LogManager, "Exception while trying to save the order: " + order.OrderID);
                        LogManagerType.LogException(LogManager, ex);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Reached only for exceptions outside the per-order handler. The loop itself
                // catches each order's exceptions.
                HandleException(ex);
            }
            finally
            {
                // Measured from the start of the method, so the time includes address,
                // transaction, order and computed-field work for every processed order.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - time).TotalMilliseconds;
                // Runs in finally, so performance data is stored on every exit: the empty batch,
                // the normal end and after an exception.
                SavePerformanceData(mySqlResponse.PerformanceDataObject);
            }

            // The returned flag is always true here. Callers need mySqlResponse.IsSuccessful() to
            // detect per-order failures.
            return res;
        }

        #endregion DB-specific Functions
    }
}
