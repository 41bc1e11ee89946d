/*
 * Expands the variation pictures of one eBay item into a flat list with one record per picture
 * URL, each carrying the ItemID, the item title and the variation-specific value the picture
 * belongs to. It returns null when the item has no Variations or no Pictures, and an empty list
 * when the first picture group has no picture sets.
 */
using eBayAPIManager.ebaySvc;
using DataObject;
using System;
using System.Collections.Generic;

namespace DatabaseManager
{
    public static class EBayListingVariationsPicturesBuilderType
    {
        #region Methods

        internal static List<ListingVariationPicturesDOType> CreateListingVariationPicturesDO(ItemType item)
        {
            if (item == null)
            {
                // ReSharper disable LocalizableElement
                throw new ArgumentNullException($"item");
                // ReSharper restore LocalizableElement
            }

            if (item.Variations == null)
            {
                return null;
            }

            if (item.Variations.Pictures == null)
            {
                return null;
            }

            string itemID = item.ItemID;
            // Only the first picture group is read; an empty Pictures array throws here.
            PicturesType pictures = item.Variations.Pictures[0];
            List<ListingVariationPicturesDOType> listingVariations = new List<ListingVariationPicturesDOType>();
            if (pictures.VariationSpecificPictureSet != null)
            {
                foreach (VariationSpecificPictureSetType variationSpecificPictureSet in pictures.VariationSpecificPictureSet)
                {
                    if (variationSpecificPictureSet.PictureURL != null)
                    {
                        // A set for the value Red with two URLs yields two records, both with
                        // VariationSpecificValue Red.
                        foreach (string pictureURL in variationSpecificPictureSet.PictureURL)
                        {
                            ListingVariationPicturesDOType eBayListingVariationDOType =
                                new ListingVariationPicturesDOType
                                {
                                    EBayItemID = itemID, VariationSpecificValue = variationSpecificPictureSet.VariationSpecificValue, PictureURL = pictureURL, ItemTitle = item.Title
                                };
                            listingVariations.Add(eBayListingVariationDOType);
                        }
                    }
                }
            }

            return listingVariations;
        }

        #endregion
    }
}
