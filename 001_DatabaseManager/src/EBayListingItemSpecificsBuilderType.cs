/*
 * Builds item-specific name/value data objects for each eBay item ID, one object per non-blank
 * value. Each item's ItemSpecifics are expanded first. Variation specifics are then appended only
 * for names not already in the list, and these are marked as used by variations. Every item gets
 * an entry, possibly an empty list. A repeated ItemID makes Dictionary.Add throw.
 */
using DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;

namespace DatabaseManager
{
    public static class EBayListingItemSpecificsBuilderType
    {
        public static IDictionary<string, List<EBayListingItemSpecificsDOType>> CreateListingItemSpecificDOs(ItemType[] items)
        {
            IDictionary<string, List<EBayListingItemSpecificsDOType>> dict = new Dictionary<string, List<EBayListingItemSpecificsDOType>>(items.Length);
            // Loop Items
            foreach (ItemType item in items)
            {
                List<EBayListingItemSpecificsDOType> x = CreateListingItemSpecificDO(item);
                dict.Add(item.ItemID, x);
            }
            return dict;
        }


        #region internal static

        internal static List<EBayListingItemSpecificsDOType> CreateListingItemSpecificDO(ItemType item)
        {
            List<EBayListingItemSpecificsDOType> listingItemSpecificsDOList = new List<EBayListingItemSpecificsDOType>();
            string eBayItemID = item.ItemID;
            if (item.ItemSpecifics != null)
            {
                // Loop Specifics
                foreach (NameValueListType nvl in item.ItemSpecifics)
                {
                    // values is replaced, not merged, in the split case below, so the loop that
                    // follows sees only the split pieces.
                    string[] values = nvl.Value;
                    // For category 617, a single-valued Actor specific is split on commas. For
                    // example, "A, B" becomes "A" and " B", which are trimmed below to "A" and
                    // "B". Empty pieces are removed by the split, and whitespace-only pieces are
                    // skipped by the blank check.
                    if (item.PrimaryCategory.CategoryID == "617" && nvl.Name == "Actor" && values.Length == 1)
                    {

                        values = values[0].Split(",".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Loop Specific Values
                    foreach (string value in values)
                    {
                        // Make sure we do NOT save empty values. Occurs in the case of String[] {""} array; throws exception during save
                        if (!String.IsNullOrWhiteSpace(value))
                        {
                            EBayListingItemSpecificsDOType x = new EBayListingItemSpecificsDOType
                            {
                                EBayItemID = eBayItemID,
                                Name = nvl.Name,
                                Value = value.Trim(),
                            };

                            // Source is copied only when it is flagged as specified, and the enum
                            // is stored as its name text.
                            if (nvl.SourceSpecified)
                            {
                                x.Source = nvl.Source.ToString();
                            }

                            listingItemSpecificsDOList.Add(x);
                        }
                    }
                }
            }

            // Now we look at Variations
            if (item.Variations != null && item.Variations.VariationSpecificsSet != null)
            {
                // Loop Variation Specifics
                foreach (NameValueListType nvl in item.Variations.VariationSpecificsSet)
                {
                    EBayListingItemSpecificsDOType x = null;

                    // Is this in the item specifics too?
                    foreach (EBayListingItemSpecificsDOType s in listingItemSpecificsDOList)
                    {
                        // The name match is exact and case-sensitive. Entries added by earlier
                        // variation specifics are also in this list, so a repeated variation name
                        // is only added once. On a match, none of the variation's values are
                        // added.
                        if (s.Name.Equals(nvl.Name))
                        {
                            x = s;
                            break;
                        }
                    }

                    // Ok. the variation isn't in the item specifics, so we need to create it
                    if (x == null)
                    {
                        // Loop Variation Specific Values
                        foreach (string value in nvl.Value)
                        {
                            // Make sure we do NOT save empty values. Occurs in the case of String[] {""} array; throws exception during save
                            if (!String.IsNullOrWhiteSpace(value))
                            {
                                x = new EBayListingItemSpecificsDOType
                                {
                                    EBayItemID = eBayItemID,
                                    Name = nvl.Name,
                                    Value = value.Trim(),
                                };

                                if (nvl.SourceSpecified)
                                {
                                    x.Source = nvl.Source.ToString();
                                }

                                // Marks entries that exist only because of variations. An entry
                                // that came from ItemSpecifics is not flagged, even when a
                                // variation uses the same name.
                                x.IsUsedByVariations = true;
                                listingItemSpecificsDOList.Add(x);
                            }
                        }
                    }
                }
            }

            // Order is item specifics first, in source order, followed by the variation-only
            // entries.
            return listingItemSpecificsDOList;
        }

        #endregion

    }

}
