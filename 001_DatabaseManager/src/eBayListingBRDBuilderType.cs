/*
 * Turns the buyer-requirement section of eBay API items into EBayListingBRDDOType rows.
 * CreateListingBRDDOs walks the item array and calls CreateListingBRDDO for each item. That method
 * returns null when an item has no buyer requirements, and those nulls are dropped. The resulting
 * list can therefore be shorter than the input, but it keeps the input order.
 */
using DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using Common;

namespace DatabaseManager
{
    public static class EBayListingBRDBuilderType
    {
        /// <summary>
        /// A null array throws ArgumentNullException, and an empty array yields an empty list. With
        /// three items where only the second has BuyerRequirementDetails, the result holds one row
        /// for that item.
        /// </summary>
        public static List<EBayListingBRDDOType> CreateListingBRDDOs(ItemType[] items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            List<EBayListingBRDDOType> listingBRDAttributes = new List<EBayListingBRDDOType>();
            foreach (ItemType item in items)
            {
                EBayListingBRDDOType listingAttribute = CreateListingBRDDO(item);
                if (listingAttribute != null)
                {
                    listingBRDAttributes.Add(listingAttribute);
                }
            }
            return listingBRDAttributes;
        }

        /// <summary>
        /// The row is keyed by the item ID. Each optional value is copied only when its parent
        /// object exists and its Specified flag is set, so absent values keep the data object's
        /// defaults.
        /// </summary>
        internal static EBayListingBRDDOType CreateListingBRDDO(ItemType item)
        {
            if (item.BuyerRequirementDetails == null)
            {
                return null;
            }
            EBayListingBRDDOType dataObj = new EBayListingBRDDOType
            {
                EBayItemId = item.ItemID
            };
            // The item-count and feedback-score limits are copied independently. A requirement
            // block that specifies only one of them fills only that field.
            if(item.BuyerRequirementDetails.MaximumItemRequirements != null)
            {
                if (item.BuyerRequirementDetails.MaximumItemRequirements.MaximumItemCountSpecified)
                {
                    dataObj.MaximumItemRequirementsItemCount = item.BuyerRequirementDetails.MaximumItemRequirements.MaximumItemCount;
                }
                if (item.BuyerRequirementDetails.MaximumItemRequirements.MinimumFeedbackScoreSpecified)
                {
                    dataObj.MaximumItemRequirementsMinFeedbackScore = item.BuyerRequirementDetails.MaximumItemRequirements.MinimumFeedbackScore;
                }
            }
            if(item.BuyerRequirementDetails.MaximumUnpaidItemStrikesInfo != null)
            {
                if(item.BuyerRequirementDetails.MaximumUnpaidItemStrikesInfo.CountSpecified)
                {
                    dataObj.MaximumUnpaidItemStrikesCount = item.BuyerRequirementDetails.MaximumUnpaidItemStrikesInfo.Count;
                }
                if(item.BuyerRequirementDetails.MaximumUnpaidItemStrikesInfo.PeriodSpecified)
                {
                    // The period enum is stored by its member name rather than its numeric value.
                    dataObj.MaximumUnpaidItemStrikesPeriod = item.BuyerRequirementDetails.MaximumUnpaidItemStrikesInfo.Period.ToString();
                }
            }
            // ShipToRegistrationCountry and ZeroFeedbackScore sit directly on
            // BuyerRequirementDetails, so only their Specified flags are checked.
            if (item.BuyerRequirementDetails.ShipToRegistrationCountrySpecified)
            {
                dataObj.ShipToRegistrationCountry = item.BuyerRequirementDetails.ShipToRegistrationCountry;
            }
            if (item.BuyerRequirementDetails.ZeroFeedbackScoreSpecified)
            {
                dataObj.ZeroFeedbackScore = item.BuyerRequirementDetails.ZeroFeedbackScore;
            }
            return dataObj;
        }
    }
}
