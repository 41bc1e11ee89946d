/*
 * Converts an array of eBay ItemType records into a dictionary from ItemID to
 * ShippingProfileDOType. For each item that has ShippingDetails it copies calculated-rate,
 * discount, sales-tax and payment fields, turns location arrays into separator-terminated strings,
 * and flattens domestic and international service options into one list marked by IsDomestic.
 * Optional value fields are copied only when their Specified flag is set and amount fields only
 * when the amount object is non-null, so absent values leave the profile's defaults. Items without
 * ShippingDetails are skipped and get no dictionary entry.
 */
using eBayAPIManager.ebaySvc;
using Common;
using DataObject;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace DatabaseManager
{
    public static class EBayListingShippingProfileBuilderType
    {
        #region Methods

        public static IDictionary<string, ShippingProfileDOType> CreateListingShippingProfileDOs(ItemType[] items)
        {
            // The interpolated string has no placeholders, so "items" is the parameter name of the
            // exception.
            if (items == null)
            {
                // ReSharper disable LocalizableElement
                throw new ArgumentNullException($"items");
                // ReSharper restore LocalizableElement
            }

            // Capacity is the item count, though skipped items leave it partly unused; Add throws
            // on a duplicate or null ItemID.
            IDictionary<string, ShippingProfileDOType> mapOfSKUToListingDetailsProfiles = new Dictionary<string, ShippingProfileDOType>(items.Length);
            // One variable reused for the excluded-location list and the ship-to list, each time
            // with a new builder.
            StringBuilder stringBuilder;
            foreach (ItemType item in items)
            {
                if (item.ShippingDetails == null)
                {
                    continue;
                }

                // Added to the dictionary before its fields are filled in below.
                ShippingProfileDOType shippingProfileDOType = new ShippingProfileDOType();
                mapOfSKUToListingDetailsProfiles.Add(item.ItemID, shippingProfileDOType);
                if (item.ShippingDetails.CalculatedShippingRate != null)
                {
                    if (item.ShippingDetails.CalculatedShippingRate.InternationalPackagingHandlingCosts != null)
                    {
                        // Stores only the amount's numeric Value as a double; the currency on the
                        // amount is not kept.
                        shippingProfileDOType.CalculatedShippingRate_InternationalPackagingHandlingCosts =
                            (double) item.ShippingDetails.CalculatedShippingRate.InternationalPackagingHandlingCosts.Value;
                    }

                    // Specified flags mark whether the element was present in the response;
                    // without the check an absent value would read as its type default.
                    if (item.ShippingDetails.CalculatedShippingRate.MeasurementUnitSpecified)
                    {
                        shippingProfileDOType.CalculatedShippingRate_MeasurementUnit =
                            item.ShippingDetails.CalculatedShippingRate.MeasurementUnit.ToString();
                    }

                    // String fields are copied as-is, including null.
                    shippingProfileDOType.CalculatedShippingRate_OriginatingPostalCode =
                        item.ShippingDetails.CalculatedShippingRate.OriginatingPostalCode;
                    if (item.ShippingDetails.CalculatedShippingRate.PackagingHandlingCosts != null)
                    {
                        shippingProfileDOType.CalculatedShippingRate_PackagingHandlingCosts =
                            (double) item.ShippingDetails.CalculatedShippingRate.PackagingHandlingCosts.Value;
                    }

                    if (item.ShippingDetails.CalculatedShippingRate.ShippingIrregularSpecified)
                    {
                        shippingProfileDOType.CalculatedShippingRate_ShippingIrregular =
                            item.ShippingDetails.CalculatedShippingRate.ShippingIrregular;
                    }
                }

                // ExcludeShipToLocation
                if (item.ShippingDetails.ExcludeShipToLocation != null)
                {
                    // The separator follows every entry, including the last, so entries A and B
                    // become A, separator, B, separator; an empty array gives an empty string
                    // rather than null.
                    stringBuilder = new StringBuilder();
                    foreach (string shipToLocation in item.ShippingDetails.ExcludeShipToLocation)
                    {
                        stringBuilder.Append(shipToLocation);
                        stringBuilder.Append(UtilsType.Comma);
                    }

                    shippingProfileDOType.ExcludeShipToLocation = stringBuilder.ToString();
                }

                // GlobalShipping
                if (item.ShippingDetails.GlobalShippingSpecified)
                {
                    // Copied only when the response carried the flag, so an absent flag keeps the
                    // profile's default.
                    shippingProfileDOType.GlobalShipping = item.ShippingDetails.GlobalShipping;
                }

                // InternationalPromotionalShippingDiscount
                if (item.ShippingDetails.InternationalPromotionalShippingDiscountSpecified)
                {
                    shippingProfileDOType.InternationalPromotionalShippingDiscount =
                        item.ShippingDetails.InternationalPromotionalShippingDiscount;
                }

                // Profile ids and payment instructions need no Specified check because they are
                // reference values and are copied as-is, including null.
                shippingProfileDOType.InternationalShippingDiscountProfileID =
                    item.ShippingDetails.InternationalShippingDiscountProfileID;
                shippingProfileDOType.PaymentInstructions = item.ShippingDetails.PaymentInstructions;
                if (item.ShippingDetails.PromotionalShippingDiscountSpecified)
                {
                    shippingProfileDOType.PromotionalShippingDiscount =
                        item.ShippingDetails.PromotionalShippingDiscount;
                }

                if (item.ShippingDetails.SalesTax != null)
                {
                    // Percent is cast to double only when present; the state string below is
                    // copied regardless.
                    if (item.ShippingDetails.SalesTax.SalesTaxPercentSpecified)
                    {
                        shippingProfileDOType.SalesTax_SalesTaxPercent =
                            (double) item.ShippingDetails.SalesTax.SalesTaxPercent;
                    }

                    shippingProfileDOType.SalesTax_SalesTaxState = item.ShippingDetails.SalesTax.SalesTaxState;
                    if (item.ShippingDetails.SalesTax.ShippingIncludedInTaxSpecified)
                    {
                        shippingProfileDOType.SalesTax_ShippingIncludedInTax =
                            item.ShippingDetails.SalesTax.ShippingIncludedInTax;
                    }
                }

                shippingProfileDOType.ShippingDiscountProfileID = item.ShippingDetails.ShippingDiscountProfileID;
                // Stored as the enum member's name.
                shippingProfileDOType.ShippingType = item.ShippingDetails.ShippingType.ToString();
                if (item.ShipToLocations != null)
                {
                    // Same trailing-separator format as the excluded-location list above.
                    stringBuilder = new StringBuilder();
                    foreach (string shipToLocation in item.ShipToLocations)
                    {
                        stringBuilder.Append(shipToLocation);
                        stringBuilder.Append(UtilsType.Comma);
                    }

                    shippingProfileDOType.ShipToLocation = stringBuilder.ToString();
                }
                // Always a new list, so a profile with no service options has an empty list, not
                // null.
                shippingProfileDOType.ShippingServiceOptions = new List<ShippingServiceOptionDOType>();
                if (item.ShippingDetails.ShippingServiceOptions != null)
                {
                    foreach (ShippingServiceOptionsType shippingServiceOption in item.ShippingDetails.ShippingServiceOptions)
                    {
                        ShippingServiceOptionDOType shippingServiceOptionDOType = new ShippingServiceOptionDOType();
                        shippingProfileDOType.ShippingServiceOptions.Add(shippingServiceOptionDOType);
                        // Domestic options are added first and marked true; international options
                        // follow in the same list, marked false.
                        shippingServiceOptionDOType.IsDomestic = true;
                        if (shippingServiceOption.ExpeditedServiceSpecified)
                        {
                            shippingServiceOptionDOType.ExpeditedService = shippingServiceOption.ExpeditedService;
                        }

                        if (shippingServiceOption.FreeShippingSpecified)
                        {
                            shippingServiceOptionDOType.FreeShipping = shippingServiceOption.FreeShipping;
                        }

                        if (shippingServiceOption.ShippingInsuranceCost != null)
                        {
                            // Each cost is cast to double from the amount's Value only when the
                            // amount object exists.
                            shippingServiceOptionDOType.ShippingInsuranceCost =
                                (double) shippingServiceOption.ShippingInsuranceCost.Value;
                        }

                        shippingServiceOptionDOType.ShippingService = shippingServiceOption.ShippingService;
                        if (shippingServiceOption.ShippingServiceAdditionalCost != null)
                        {
                            shippingServiceOptionDOType.ShippingServiceAdditionalCost =
                                (double) shippingServiceOption.ShippingServiceAdditionalCost.Value;
                        }

                        if (shippingServiceOption.ShippingServiceCost != null)
                        {
                            shippingServiceOptionDOType.ShippingServiceCost =
                                (double) shippingServiceOption.ShippingServiceCost.Value;
                        }

                        // Priority and delivery times keep their defaults unless the response
                        // marked them present.
                        if (shippingServiceOption.ShippingServicePrioritySpecified)
                        {
                            shippingServiceOptionDOType.ShippingServicePriority = shippingServiceOption.ShippingServicePriority;
                        }

                        if (shippingServiceOption.ShippingTimeMaxSpecified)
                        {
                            shippingServiceOptionDOType.ShippingTimeMax = shippingServiceOption.ShippingTimeMax;
                        }

                        if (shippingServiceOption.ShippingTimeMinSpecified)
                        {
                            shippingServiceOptionDOType.ShippingTimeMin = shippingServiceOption.ShippingTimeMin;
                        }
                    }
                }

                if (item.ShippingDetails.InternationalShippingServiceOption != null)
                {
                    foreach (InternationalShippingServiceOptionsType shippingServiceOption in item.ShippingDetails.InternationalShippingServiceOption)
                    {
                        ShippingServiceOptionDOType shippingServiceOptionDOType = new ShippingServiceOptionDOType();
                        shippingProfileDOType.ShippingServiceOptions.Add(shippingServiceOptionDOType);
                        // International options carry no expedited, free-shipping or delivery-time
                        // fields, so those keep their defaults.
                        shippingServiceOptionDOType.IsDomestic = false;
                        if (shippingServiceOption.ShippingInsuranceCost != null)
                        {
                            shippingServiceOptionDOType.ShippingInsuranceCost =
                                (double) shippingServiceOption.ShippingInsuranceCost.Value;
                        }

                        shippingServiceOptionDOType.ShippingService = shippingServiceOption.ShippingService;
                        if (shippingServiceOption.ShippingServiceAdditionalCost != null)
                        {
                            shippingServiceOptionDOType.ShippingServiceAdditionalCost =
                                (double) shippingServiceOption.ShippingServiceAdditionalCost.Value;
                        }

                        if (shippingServiceOption.ShippingServiceCost != null)
                        {
                            shippingServiceOptionDOType.ShippingServiceCost =
                                (double) shippingServiceOption.ShippingServiceCost.Value;
                        }

                        if (shippingServiceOption.ShippingServicePrioritySpecified)
                        {
                            shippingServiceOptionDOType.ShippingServicePriority = shippingServiceOption.ShippingServicePriority;
                        }

                        if (shippingServiceOption.ShipToLocation != null)
                        {
                            // International locations go through UtilsType.StringArrayToCSV
                            // instead of the manual loop used for the profile-level lists.
                            shippingServiceOptionDOType.ShipToLocation =
                                UtilsType.StringArrayToCSV(shippingServiceOption.ShipToLocation, false, true,
                                                                         UtilsType.Comma);
                        }
                    }
                }
            }

            return mapOfSKUToListingDetailsProfiles;
        }


        #endregion
    }
}
