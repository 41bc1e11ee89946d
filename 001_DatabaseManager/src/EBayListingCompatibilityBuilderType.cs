/*
 * Flattens each eBay item's vehicle or part compatibility entries into compatibility data objects,
 * grouped by item ID. CreateListingCompatibilityDOs calls CreateListingCompatibilityDO once per
 * item. That method returns an empty list rather than null when the item has no compatibility
 * list, so every item gets a dictionary entry. A repeated ItemID makes Dictionary.Add throw.
 */
using DataObject;
using eBayAPIManager.ebaySvc;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DatabaseManager
{
    public static class EBayListingCompatibilityBuilderType
    {
        public static IDictionary<string, List<EBayListingCompatibilityDOType>> CreateListingCompatibilityDOs(ItemType[] items)
        {
            IDictionary<string, List<EBayListingCompatibilityDOType>> dict = new Dictionary<string, List<EBayListingCompatibilityDOType>>(items.Length);
            StringBuilder strBuilder = new StringBuilder();
            // Loop Items
            foreach (ItemType item in items)
            {
                List<EBayListingCompatibilityDOType> x = CreateListingCompatibilityDO(item);
                if (x != null) { dict.Add(item.ItemID, x); }
            }
            return dict;
        }


        #region internal static

        internal static List<EBayListingCompatibilityDOType> CreateListingCompatibilityDO(ItemType item)
        {
            string eBayItemID = item.ItemID;
            List<EBayListingCompatibilityDOType> listingCompatibilityDOList = new List<EBayListingCompatibilityDOType>();

            if (item.ItemCompatibilityList == null) { return listingCompatibilityDOList; }

            // Loop Item compatibilities
            foreach (ItemCompatibilityType compatibility in item.ItemCompatibilityList.Compatibility)
            {
                EBayListingCompatibilityDOType x = new EBayListingCompatibilityDOType
                {
                    eBayItemID = eBayItemID,
                    CompatibilityNotes = compatibility.CompatibilityNotes,
                };
                // Namevalue string
                StringBuilder strBuilder = new StringBuilder();
                // Pairs are joined as Name=FirstValue followed by "||". For example, Make=A and
                // Year=2010 give "Make=A||Year=2010||", with a trailing separator. Pairs with a
                // null Name are skipped, and any values after the first are dropped.
                foreach (NameValueListType nvlt in compatibility.NameValueList)
                {
                    if (nvlt.Name != null)
                    {
                        strBuilder.Append(nvlt.Name + "=" + nvlt.Value[0]);
                        strBuilder.Append("||");
                    }
                }
                x.CompatibilityNamesAndValues = strBuilder.ToString();
                // Delete
                if (compatibility.DeleteSpecified && compatibility.Delete)
                {
                    // Reached only when the Delete flag is both present and true. Otherwise
                    // isDeleted keeps the object's initial value.
                    x.isDeleted = true;
                }
                // Add To List
                listingCompatibilityDOList.Add(x);
            }
            return listingCompatibilityDOList;
        }

        #endregion

    }

}
