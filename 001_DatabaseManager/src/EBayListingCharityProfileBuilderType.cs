/*
 * Turns eBay items' charity data into charity profile data objects keyed by item ID.
 * CreateListingCharityProfileDOs passes each item to CreateListingCharityProfileDO and keeps only
 * the non-null results, so items without a charity listing get no entry in the dictionary.
 */
using DataObject;
using eBayAPIManager.ebaySvc;
using System.Collections.Generic;

namespace DatabaseManager
{
    public static class EBayListingCharityProfileBuilderType
    {
        public static IDictionary<string, eBayCharityProfileDOType> CreateListingCharityProfileDOs(ItemType[] items)
        {
            // Capacity is sized to the item count. A repeated ItemID makes Dictionary.Add throw.
            IDictionary<string, eBayCharityProfileDOType> dict = new Dictionary<string, eBayCharityProfileDOType>(items.Length);
            // Loop Items
            foreach (ItemType item in items)
            {
                eBayCharityProfileDOType x = EBayListingCharityProfileBuilderType.CreateListingCharityProfileDO(item);
                if (x != null) { dict.Add(item.ItemID, x); }
            }
            return dict;
        }

        #region internal static

        internal static eBayCharityProfileDOType CreateListingCharityProfileDO(ItemType item)
        {
            // An item counts as a charity listing only when Charity is present and
            // CharityListingSpecified is set. Only the presence flag is checked, not the
            // CharityListing value itself.
            if (item.Charity == null) { return null; }
            if (item.Charity.CharityListingSpecified == false) { return null; }

            eBayCharityProfileDOType x = new eBayCharityProfileDOType
                {
                    CharityID = item.Charity.CharityID,
                    CharityName = item.Charity.CharityName,
                };

            if (item.Charity.DonationPercentSpecified)
            {
                x.DonationPercent = item.Charity.DonationPercent;
            }

            x.LogoURL = item.Charity.LogoURL;

            if (item.Charity.StatusSpecified)
            {
                x.Status = item.Charity.Status.ToString();
            }
            return x;
        }

        #endregion

    }

}
