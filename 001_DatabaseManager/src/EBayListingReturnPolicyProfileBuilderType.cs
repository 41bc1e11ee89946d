using DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;

namespace DatabaseManager
{
    /// <summary>
    /// Collects return policy fields per listing, copied from the API response without validation.
    /// </summary>
    public static class EBayListingReturnPolicyProfileBuilderType
    {
        /// <summary>
        /// Throws ArgumentNullException for null items. Items without a return policy are left out
        /// of the map, and a duplicate ItemID throws from Dictionary.Add.
        /// </summary>
        public static Dictionary<string, ReturnPolicyProfileDOType> CreateListingReturnPolicyProfileDOs(ItemType[] items)
        {

            //For error checking passed-in value.
            if (items == null)
                throw new ArgumentNullException("items");

            //Dictionary of item ids (keys) and ReturnPolicyProfileDOType objects (values).
            Dictionary<string, ReturnPolicyProfileDOType> returnPolicyProfileDOsByEBayItemID
                = new Dictionary<string, ReturnPolicyProfileDOType>();

            //Iterate through items.
            foreach (ItemType item in items)
            {
                //If a return policy exists for this item...
                if (item.ReturnPolicy != null)
                {
                    //Create a return policy profile DO object.
                    ReturnPolicyProfileDOType returnPolicyProfileDO = new ReturnPolicyProfileDOType
                    {
                        Description = item.ReturnPolicy.Description,
                        RefundOption = item.ReturnPolicy.RefundOption,
                        ReturnsAcceptedOption = item.ReturnPolicy.ReturnsAcceptedOption,
                        ReturnsWithinOption = item.ReturnPolicy.ReturnsWithinOption,
                        ShippingCostPaidByOption = item.ReturnPolicy.ShippingCostPaidByOption,
                        WarrantyDurationOption = item.ReturnPolicy.WarrantyDurationOption,
                        WarrantyOfferedOption = item.ReturnPolicy.WarrantyOfferedOption,
                        WarrantyTypeOption = item.ReturnPolicy.WarrantyTypeOption,
                        RestockingFeeValueOption = item.ReturnPolicy.RestockingFeeValueOption,
                    };

                    //Add dictionary entry for this item id and its corresponding return policy profile 
                    //DO.
                    returnPolicyProfileDOsByEBayItemID.Add(item.ItemID, returnPolicyProfileDO);
                }
            }

            //Return the collection of return policy profile DO objects.
            return returnPolicyProfileDOsByEBayItemID;
        }
    }
}
