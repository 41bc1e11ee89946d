/*
 * Turns the variations of one eBay item into a list of EBayListingVariationDOType records, one per
 * variation, each tagged with the parent ItemID. It copies price, quantities, product identifiers,
 * sold quantity and discount pricing, and flattens the variation specifics into one string of
 * name, UtilsType.EqualityOperator, first value, with pairs joined by
 * UtilsType.DoubleVerticalBars. Fields whose Specified flag is false or whose source object is
 * null keep their defaults. An item without Variations yields null rather than an empty list, so
 * callers can tell "no variations" from "none found".
 */
using eBayAPIManager.ebaySvc;
using Common;
using DataObject;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace DatabaseManager
{
    public static class EBayListingVariationsBuilderType
    {
        #region Methods

        internal static List<EBayListingVariationDOType> CreateListingVariationDO(ItemType item)
        {
            if (item == null)
            {
                // ReSharper disable LocalizableElement
                throw new ArgumentNullException($"item");
                // ReSharper restore LocalizableElement
            }

            if (item.Variations == null)
            {
                // Null here means the item has no variation data at all; callers must check before
                // iterating.
                return null;
            }


            string itemID = item.ItemID;
            List<EBayListingVariationDOType> listingVariations = new List<EBayListingVariationDOType>();
            // The Variation array and each variation's VariationSpecifics are iterated without a
            // null check.
            foreach (VariationType variation in item.Variations.Variation)
            {
                EBayListingVariationDOType eBayListingVariationDOType = new EBayListingVariationDOType
                {
                    EBayItemID = itemID,
                    SKU = variation.SKU,
                    StartPrice = Convert.ToDecimal((variation.StartPrice).Value)
                };
                if (variation.QuantitySpecified)
                {
                    eBayListingVariationDOType.Quantity = variation.Quantity;
                }

                if (variation.UnitsAvailableSpecified)
                {
                    eBayListingVariationDOType.UnitsAvailable = variation.UnitsAvailable;
                }

                if (variation.VariationProductListingDetails != null)
                {
                    eBayListingVariationDOType.EAN = variation.VariationProductListingDetails.EAN;
                    eBayListingVariationDOType.ISBN = variation.VariationProductListingDetails.ISBN;
                    eBayListingVariationDOType.UPC = variation.VariationProductListingDetails.UPC;
                }

                StringBuilder stringBuilderVariationSpecifics = new StringBuilder();
                // For Color with values Red and Blue, and Size with value M, the result is Color,
                // equality sign, Red, double bars, Size, equality sign, M; a name with no values
                // still contributes the name and the equality sign.
                foreach (NameValueListType nameValue in variation.VariationSpecifics)
                {
                    // The separator goes only before the second and later pairs, so there is no
                    // leading or trailing separator.
                    if (stringBuilderVariationSpecifics.Length > 0)
                    {
                        stringBuilderVariationSpecifics.Append(UtilsType.DoubleVerticalBars);
                    }

                    stringBuilderVariationSpecifics.Append(nameValue.Name);
                    stringBuilderVariationSpecifics.Append(UtilsType.EqualityOperator);
                    foreach (string value in nameValue.Value)
                    {
                        stringBuilderVariationSpecifics.Append(value);
                        // Only the first value of a name is kept; later values are dropped.
                        break; // Use the first value
                    }
                }

                eBayListingVariationDOType.VariationSpecifics = stringBuilderVariationSpecifics.ToString();
                if (variation.SellingStatus != null)
                {
                    // QuantitySold is copied only when the response marked it present; otherwise
                    // it keeps its default.
                    if ((variation.SellingStatus).QuantitySoldSpecified)
                    {
                        eBayListingVariationDOType.QuantitySold = variation.SellingStatus.QuantitySold;
                    }
                }

                // Added to the list before the discount and MPN fields below are filled in.
                listingVariations.Add(eBayListingVariationDOType);

                if (variation.DiscountPriceInfo != null)
                {
                    if (variation.DiscountPriceInfo.MadeForOutletComparisonPrice != null)
                    {
                        eBayListingVariationDOType.MadeForOutletComparisonPrice =
                            Convert.ToDecimal(variation.DiscountPriceInfo.MadeForOutletComparisonPrice.Value);
                    }

                    if (variation.DiscountPriceInfo.MinimumAdvertisedPrice != null)
                    {
                        eBayListingVariationDOType.MinimumAdvertisedPrice =
                            Convert.ToDecimal(variation.DiscountPriceInfo.MinimumAdvertisedPrice.Value);
                    }

                    if (variation.DiscountPriceInfo.MinimumAdvertisedPriceExposureSpecified)
                    {
                        // Stored as the enum member's name.
                        eBayListingVariationDOType.MinimumAdvertisedPriceExposure =
                            variation.DiscountPriceInfo.MinimumAdvertisedPriceExposure.ToString(CultureInfo.InvariantCulture);
                    }

                    if (variation.DiscountPriceInfo.OriginalRetailPrice != null)
                    {
                        eBayListingVariationDOType.OriginalRetailPrice =
                            Convert.ToDecimal(variation.DiscountPriceInfo.OriginalRetailPrice.Value);
                    }

                    if (variation.DiscountPriceInfo.PricingTreatmentSpecified)
                    {
                        eBayListingVariationDOType.PricingTreatment =
                            variation.DiscountPriceInfo.PricingTreatment.ToString();
                    }

                    // Both sold flags are copied without a Specified check.
                    eBayListingVariationDOType.SoldOffeBay = variation.DiscountPriceInfo.SoldOffeBay;
                    eBayListingVariationDOType.SoldOneBay = variation.DiscountPriceInfo.SoldOneBay;
                }

                // MPN is taken only when the first name-value pair is named "MPN".
                if(variation.VariationProductListingDetails != null && variation.VariationProductListingDetails.NameValueList != null && variation.VariationProductListingDetails.NameValueList[0].Name == "MPN")
                {
                    // Only the first value of that first pair is stored.
                    eBayListingVariationDOType.MPN = variation.VariationProductListingDetails.NameValueList[0].Value[0];
                }
            }

            return listingVariations;
        }

        #endregion
    }
}
