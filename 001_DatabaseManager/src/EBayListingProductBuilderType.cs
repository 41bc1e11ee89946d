/*
 * Maps eBay items onto product data objects, merging any product already stored in the database
 * with the values eBay returns. CreateListingProductDOs looks up each item's known product ID and
 * calls CreateListingProductDO. That method loads the stored row when it can, then overwrites
 * descriptive, identifier, title and shipping fields from the item. When the product has no ad
 * template, the description is scanned for a template marker, and a missing template is created
 * from the description with listing-tool banners removed by RemovePoweredByBanners. A separate
 * extractor is tried last. All database access goes through the IDatabaseManager passed in.
 */
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.Data;
using DataObject;
using Common;

namespace DatabaseManager
{
    public static class EBayListingProductBuilderType
    {
        /// <summary>
        /// Returns one product per item, keyed by ItemID. A repeated ItemID makes Dictionary.Add
        /// throw.
        /// </summary>
        public static IDictionary<string, ProductDOType> CreateListingProductDOs(ItemType[] items, IDictionary<string, long> itemIdsToProductIds, IDatabaseManager dbManager, LogManagerType logManager)
        {
            LogManagerType.LogDebug(logManager, $@"CreateListingProductDOs() -> started");

            IDictionary<string, ProductDOType> dict = new Dictionary<string, ProductDOType>(items.Length);
            // Loop Items
            // Create Product Objects
            foreach (ItemType item in items)
            {
                // 0 means no known product. TryGetValue also leaves 0 when the item is absent from
                // the map, and the map itself may be null.
                long refProductId = 0;
                if (itemIdsToProductIds != null)
                {
                    itemIdsToProductIds.TryGetValue(item.ItemID, out refProductId);
                }

                // A long converts to a long? that always has a value. From this path, a missing
                // mapping therefore reaches CreateListingProductDO as 0, not null, and the zero
                // case triggers the lookup by eBay item ID.
                ProductDOType x = CreateListingProductDO(item, refProductId, dbManager, logManager);
                dict.Add(item.ItemID, x);
            }
            return dict;
        }

        #region internal static

        /// <summary>
        /// refProductId may be null or 0, and either one makes the method look the product up by
        /// eBay item ID.
        /// </summary>
        internal static ProductDOType CreateListingProductDO(ItemType item, long? refProductId, IDatabaseManager DbManager, LogManagerType logManager)
        {
            ProductDOType product = new ProductDOType(DbManager);

            // did we find it already?
            long productID = 0;
            // A null reference ID is only logged. productID stays 0, and the listing lookup below
            // runs.
            if (refProductId.HasValue)
            {
                productID = refProductId.Value;
            }
            else
            {
                LogManagerType.LogDebug(logManager, $@"CreateListingProductDO() -> refProductId is null");
            }

            DataTable dtProduct;

            // A zero ID falls back to the listing table. The first row for this eBay item ID
            // supplies the ProductID.
            if (productID == 0)
            {
                dtProduct = DbManager.GetListingByeBayItemID(item.ItemID);
                if (dtProduct != null && dtProduct.Rows.Count > 0)
                {
                    productID = Convert.ToInt64(dtProduct.Rows[0]["ProductID"]);
                }
            }

            // With a positive ID, the stored product is loaded, so fields that the item does not
            // overwrite below keep their database values. If the product row is missing, the
            // object stays as constructed and the new-product inventory defaults are not applied.
            if (productID > 0)
            {
                // wow found it
                LogManagerType.LogDebug(logManager, $@"CreateListingProductDOs() -> Found Product ID: {productID} for Item ID: {item.ItemID}");

                dtProduct = DbManager.GetProductById(productID);
                if (dtProduct != null && dtProduct.Rows.Count > 0)
                {
                    // Init must run before the item fields below so that the item values overwrite
                    // the stored ones, not the other way round.
                    product.Init(dtProduct.Rows[0]);
                }
            }
            else
            {
                // New products do not track inventory. Quantity comes from the item when it is
                // specified, and otherwise defaults to 1.
                product.TrackInventory = false;

                if (item.QuantitySpecified)
                {
                    product.QtyInStock = item.Quantity;
                }
                else
                {
                    product.QtyInStock = 1;
                }
            }

            // Refresh the Description 
            product.Description = string.IsNullOrWhiteSpace(item.Description) ? null : item.Description;

            // If this product is not associated with a template
            if (product.AdTemplateID == null)
            {
                // Then Create the template from the Item Description
                long createdTemplateId = CreateAdTemplateFromeBayDescription(item.Description, DbManager, logManager);
                // CreateAdTemplateFromeBayDescription returns 0 when it neither finds nor creates
                // a template. In that case AdTemplateID stays null, which lets the extractor at
                // the end try instead.
                if (createdTemplateId != 0)
                {
                    product.AdTemplateID = createdTemplateId;
                }
            }

            // Blank or whitespace text is stored as null, here and for SKU, UPC, EAN, Brand, MPN
            // and the product reference fields. A stored value is therefore cleared when eBay
            // sends a blank, not kept.
            product.ConditionDescription = string.IsNullOrWhiteSpace(item.ConditionDescription) ? null : item.ConditionDescription;

            product.SKU = string.IsNullOrWhiteSpace(item.SKU) ? null : item.SKU;

            // Unlike the fields above, SubTitle is overwritten only when the item has one, so a
            // stored subtitle survives a blank.
            if (!string.IsNullOrWhiteSpace(item.SubTitle))
            {
                product.SubTitle = item.SubTitle;
            }

            // First Title
            if (string.IsNullOrWhiteSpace(item.SellerProvidedTitle))
            {
                // The plain Title is used only when SellerProvidedTitle is blank.
                product.Title = item.Title;
            }
            else
            {
                // Seller Provided Title is what would show through the API. That should always get precedence
                product.Title = item.SellerProvidedTitle;
            }

            // Product Details
            if (item.ProductListingDetails != null)
            {
                // The typed detail fields set UPC and EAN first. Later name/value sources can
                // still replace them.
                product.UPC = string.IsNullOrWhiteSpace(item.ProductListingDetails.UPC) ? null : item.ProductListingDetails.UPC;

                if (!String.IsNullOrWhiteSpace(item.ProductListingDetails.ISBN))
                {
                    // A 10-character ISBN goes to ISBN. Any other length, such as a 13-digit
                    // value, goes to ISBN_13, and the other field is left unchanged.
                    if (item.ProductListingDetails.ISBN.Length == 10)
                    {
                        product.ISBN = item.ProductListingDetails.ISBN; // ISBN is only 10 chars
                    }
                    else
                    {
                        product.ISBN_13 = item.ProductListingDetails.ISBN;
                    }
                }

                product.EAN = string.IsNullOrWhiteSpace(item.ProductListingDetails.EAN) ? null : item.ProductListingDetails.EAN;

                // Brand and MPN are changed only when BrandMPN exists.
                if (item.ProductListingDetails.BrandMPN != null)
                {
                    product.Brand = string.IsNullOrWhiteSpace(item.ProductListingDetails.BrandMPN.Brand) ? null : item.ProductListingDetails.BrandMPN.Brand;
                    product.MPN = string.IsNullOrWhiteSpace(item.ProductListingDetails.BrandMPN.MPN) ? null : item.ProductListingDetails.BrandMPN.MPN;
                }

                product.eBayProductReferenceID = string.IsNullOrWhiteSpace(item.ProductListingDetails.ProductReferenceID) ? null : item.ProductListingDetails.ProductReferenceID;
                product.eBayProductDetailsURL = string.IsNullOrWhiteSpace(item.ProductListingDetails.DetailsURL) ? null : item.ProductListingDetails.DetailsURL;
                    // These stock-photo and product-details values are copied as they are, without
                    // the blank-to-null rule.
                    product.IncludeStockPhotoURL = item.ProductListingDetails.IncludeStockPhotoURL;
                    product.UseStockPhotoURLAsGallery = item.ProductListingDetails.UseStockPhotoURLAsGallery;
                product.StockPhotoURL = item.ProductListingDetails.StockPhotoURL;
                    product.IncludeeBayProductDetails = item.ProductListingDetails.IncludeeBayProductDetails;

                // Look for product info in Product Details/NameValueList
                if (item.ProductListingDetails.NameValueList != null)
                {
                    // Loop Specifics
                    foreach (NameValueListType nvl in item.ProductListingDetails.NameValueList)
                    {
                        // Name/value pairs override the typed fields above, using only the first
                        // value of each pair. Names are matched exactly, and both "MPN" and
                        // "Manufacturer Part Number" fill MPN.
                        if (nvl.Name == "UPC")
                        {
                            product.UPC = nvl.Value[0];
                        }
                        else if (nvl.Name == "ISBN")
                        {
                            // Same length rule as the typed ISBN: a 10-character value fills ISBN,
                            // and anything else fills ISBN_13.
                            if (nvl.Value[0].Length == 10)
                            {
                                product.ISBN = nvl.Value[0];
                            }
                            else
                            {
                                product.ISBN_13 = nvl.Value[0];
                            }
                        }
                        else if (nvl.Name == "EAN")
                        {
                            product.EAN = nvl.Value[0];
                        }
                        else if (nvl.Name == "Brand")
                        {
                            product.Brand = nvl.Value[0];
                        }
                        else if (nvl.Name == "MPN" || nvl.Name == "Manufacturer Part Number")
                        {
                            product.MPN = nvl.Value[0];
                        }
                    }
                }
            }

            // Look for product info in ItemSpecifics/NameValueList
            if (item.ItemSpecifics != null)
            {
                // Loop Specifics
                foreach (NameValueListType nvl in item.ItemSpecifics)
                {
                    // ItemSpecifics are applied last, so a UPC, ISBN, EAN, Brand or MPN found here
                    // wins over both product-details sources.
                    if (nvl.Name == "UPC")
                    {
                        product.UPC = nvl.Value[0];
                    }
                    else if (nvl.Name == "ISBN")
                    {
                        if (nvl.Value[0].Length == 10)
                        {
                            product.ISBN = nvl.Value[0];
                        }
                        else
                        {
                            product.ISBN_13 = nvl.Value[0];
                        }
                    }
                    else if (nvl.Name == "EAN")
                    {
                        product.EAN = nvl.Value[0];
                    }
                    else if (nvl.Name == "Brand")
                    {
                        product.Brand = nvl.Value[0];
                    }
                    else if (nvl.Name == "MPN" || nvl.Name == "Manufacturer Part Number")
                    {
                        product.MPN = nvl.Value[0];
                    }
                }
            }

            // Shipping Dims
            if (item.ShippingPackageDetails != null)
            {

                string sysDefault;
                // sysDefault only determines weight/dim MeasurementUnit if all SystemUnit of dim and weight are not assigned and MeasurementUnit is not defined
                // 		sysDefault is used only if the average user defaulted the measurement unit at the account level during selling on eBay and left all dimensions blank, we can safely assume
                // 		what system of measurement they used to enter the weight
                // in all other cases, sysDefault will be ignored
                // We really don't understand exactly how this works. Sadly, the API simply does not return the details in a form that makes this simple
                if (item.Site == SiteCodeType.US || item.Site == SiteCodeType.eBayMotors)
                {
                    // US and eBay Motors sites default to English units, and every other site
                    // defaults to Metric.
                    sysDefault = MeasurementSystemCodeType.English.ToString();
                }
                else
                {
                    sysDefault = MeasurementSystemCodeType.Metric.ToString();
                }

                // Precedence for the measurement system: first the package's MeasurementUnit; then
                // the first of length, width, depth, major weight and minor weight whose system is
                // specified; and last the site default.
                if (item.ShippingPackageDetails.MeasurementUnitSpecified == true)
                {
                    // Note that MeasurementUnit is typically not specified. This only applies to combined weight.
                    product.MeasurementSystem = item.ShippingPackageDetails.MeasurementUnit.ToString();
                }
                else
                {
                    // Must go individually and find a value that is specified
                    if (item.ShippingPackageDetails.PackageLength != null && item.ShippingPackageDetails.PackageLength.measurementSystemSpecified)
                    {
                        product.MeasurementSystem = item.ShippingPackageDetails.PackageLength.measurementSystem.ToString();
                    }
                    else if (item.ShippingPackageDetails.PackageWidth != null && item.ShippingPackageDetails.PackageWidth.measurementSystemSpecified)
                    {
                        product.MeasurementSystem = item.ShippingPackageDetails.PackageWidth.measurementSystem.ToString();
                    }
                    else if (item.ShippingPackageDetails.PackageDepth != null && item.ShippingPackageDetails.PackageDepth.measurementSystemSpecified)
                    {
                        product.MeasurementSystem = item.ShippingPackageDetails.PackageDepth.measurementSystem.ToString();
                    }
                    else if (item.ShippingPackageDetails.WeightMajor != null && item.ShippingPackageDetails.WeightMajor.measurementSystemSpecified)
                    {
                        product.MeasurementSystem = item.ShippingPackageDetails.WeightMajor.measurementSystem.ToString();
                    }
                    else if (item.ShippingPackageDetails.WeightMinor != null && item.ShippingPackageDetails.WeightMinor.measurementSystemSpecified)
                    {
                        product.MeasurementSystem = item.ShippingPackageDetails.WeightMinor.measurementSystem.ToString();
                    }
                    else
                    {
                        // Reached only when no unit is specified anywhere in the package details.
                        product.MeasurementSystem = sysDefault;
                    }
                }

                // Each dimension and weight is copied only when its measure object exists, so
                // absent ones keep the value loaded from the database.
                if (item.ShippingPackageDetails.PackageLength != null)
                {
                    product.MappedPackageLength = item.ShippingPackageDetails.PackageLength.Value;
                }

                if (item.ShippingPackageDetails.PackageWidth != null)
                {
                    product.MappedPackageWidth = item.ShippingPackageDetails.PackageWidth.Value;
                }

                if (item.ShippingPackageDetails.PackageDepth != null)
                {
                    // PackageDepth is stored as the product's height.
                    product.MappedPackageHeight = item.ShippingPackageDetails.PackageDepth.Value;
                }


                if (item.ShippingPackageDetails.WeightMajor != null)
                {
                    product.MappedWeightMajor = item.ShippingPackageDetails.WeightMajor.Value;
                }
                if (item.ShippingPackageDetails.WeightMinor != null)
                {
                    product.MappedWeightMinor = item.ShippingPackageDetails.WeightMinor.Value;
                }
            }

            // If this product is not associated with a template
            if (product.AdTemplateID == null)
            {
                // Then Extract the template from the Item Description
                // AdTemplateID is used a lot by the EBayListingTemplateProcessor
                product.AdTemplateID = BLManagerXXX.ExtractADTemplateID(item.Description, DbManager);
            }

            return product;
        }

        /// <summary>
        /// Returns the ID of the ad template named in the description's marker comment, and creates
        /// that template when none has the title. Returns 0 when there is no description, no
        /// complete marker, no description block, or when the saved template cannot be read back.
        /// </summary>
        private static long CreateAdTemplateFromeBayDescription(string eBayDescription, IDatabaseManager DbManager, LogManagerType logManager)
        {
            // Additional 3.3.21.0: Scan item description for AdTemplate comment.  If found, attempt to associate AdTemplate
            long ADTemplateId = 0;
            // A null description cannot carry a marker.
            if (eBayDescription == null)
            {
                return ADTemplateId;
            }

            // look for ADTemplate designation <!-- AdTemplate: [ADTemplate] -->
            // DordaNix will produce these comments
            string CommentBegin = "<!-- AdTemplate: ";
            string CommentEnd = " -->";
            int BeginPos = eBayDescription.IndexOf(CommentBegin);
            if (BeginPos < 0)
            {
                return ADTemplateId;
            }

            // The closing marker is searched from the opening one. For "<!-- AdTemplate: Blue -->"
            // at position 0, the opening text is 17 characters long and the closing marker is
            // found at 21. The title is then the 4 characters starting at 17, giving "Blue" after
            // trimming.
            int EndPos = eBayDescription.IndexOf(CommentEnd, BeginPos);
            if (EndPos < 0)
            {
                return ADTemplateId;
            }

            // okay, we found a comment that MAY be the ADTemplate tag
            string adTemplateTitle = eBayDescription.Substring(BeginPos + CommentBegin.Length,
                                                       EndPos - BeginPos - CommentBegin.Length).Trim();

            // does this exist in the database
            DataTable dtAdTemplate = DbManager.GetAdTemplateByTitle(adTemplateTitle);
            if (dtAdTemplate != null && dtAdTemplate.Rows.Count > 0)
            {
                // yep there was an ADTemplate tag in here and it matched a known template by title
                return Convert.ToInt64(dtAdTemplate.Rows[0]["TemplateID"]);
            }

            // OK. The template doesn't exist yet. We need to create it
            // Look for Description Block
            {
                string DescriptionBlockBegin = "<!-- Begin Description -->";
                string DescriptionBlockEnd = "<!-- End Description -->";
                BeginPos = eBayDescription.IndexOf(DescriptionBlockBegin);
                // Without both description block markers no template is created, even though a
                // title was found, and 0 is returned.
                if (BeginPos < 0)
                {
                    // There was no description block. Cannot do this.
                    return ADTemplateId;
                }
                // This end marker is searched from the start of the description, not from the
                // begin marker.
                EndPos = eBayDescription.IndexOf(DescriptionBlockEnd);
                if (EndPos < 0)
                {
                    // There was no description block. Cannot do this.
                    return ADTemplateId;
                }
                // We got it
                string templateStart = eBayDescription.Substring(0, BeginPos);
                // The template keeps everything before the begin marker and after the end marker.
                // Both markers and the text between them are replaced by " [[Description]] ".
                string templateEnd = eBayDescription.Substring(EndPos + DescriptionBlockEnd.Length);
                string templateBody = templateStart + " [[Description]] " + templateEnd;
                // Banner removal runs on the assembled template, so the stored template body does
                // not contain those banners. The removal flag is not used here.
                templateBody = RemovePoweredByBanners(templateBody, out bool WLLogoFoundAndRemoved, logManager);

                // The saved template is read back by the same title to learn its new ID, so the
                // title links the save to the lookup.
                DbManager.SaveAdTemplate(0, adTemplateTitle, templateBody);

                dtAdTemplate = DbManager.GetAdTemplateByTitle(adTemplateTitle);
                if (dtAdTemplate != null && dtAdTemplate.Rows.Count > 0)
                {
                    // Should exist now
                    return Convert.ToInt64(dtAdTemplate.Rows[0]["TemplateID"]);
                }
            }
            return ADTemplateId;
        }

        /// <summary>
        /// Runs each banner-removal helper in turn on the running result, and no exception escapes.
        /// If either of the first two helpers fails, the result reverts to the input this method
        /// received, dropping any earlier removal. For the later helpers, a failure keeps the
        /// previous result.
        /// </summary>
        private static string RemovePoweredByBanners(string description, out bool WLLogoFoundAndRemoved, LogManagerType logManager)
        {
            WLLogoFoundAndRemoved = false;
            string finalDescription = description;

            // 3.3.20.0: We are going to move away from manually modifing images here.  We have a better solution
            try
            {
                finalDescription = RemovePoweredByDordaNix(finalDescription, out WLLogoFoundAndRemoved, logManager);
            }
            catch (Exception)
            {
                finalDescription = description;
            }

            try
            {
                finalDescription = RemoveDordaNixVersionComment(finalDescription);
            }
            catch (Exception)
            {
                finalDescription = description;
            }

            try
            {
                // From here on, a failing helper leaves the text produced so far unchanged.
                finalDescription = RemovePoweredByBlackthorne(finalDescription);
            }
            catch (Exception)
            {
                // Not an issue
            }

            try
            {
                finalDescription = RemovePoweredByTurboLister(finalDescription);
            }
            catch (Exception)
            {
                // Not an issue
            }
            // 3.3.27.0 Added support for an alternate version of TL banner
            try
            {
                finalDescription = RemovePoweredByTurboLister1(finalDescription);
            }
            catch (Exception)
            {
                // Not an issue
            }
            try
            {
                finalDescription = RemovePoweredBySixBit(finalDescription);
            }
            catch (Exception)
            {
                // Not an issue
            }
            try
            {
                finalDescription = RemovePoweredBySixBit1(finalDescription);
            }
            catch (Exception)
            {
                // Not an issue
            }

            return finalDescription;
        }

        /// <summary>
        /// Deletes three fixed banner blocks by exact match, then one recommendation link, then any
        /// anchor that wraps the logo image name or the site host name. Only the two scanning
        /// passes set WLLogoFoundAndRemoved.
        /// </summary>
        private static string RemovePoweredByDordaNix(string description, out bool WLLogoFoundAndRemoved, LogManagerType LogManager)
        {
            string ADTemplateSignature = "";

            WLLogoFoundAndRemoved = false;

            if (String.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            int PositionFound;

            PositionFound = description.IndexOf("<CENTER><a href='http://www.dordanix.com' title='DordaNix - Home Page' target='_blank'><img src='http://dordanix.com/images/PoweredByDordaNix.png' border='0' align='absbottom' alt='Powered by DordaNix' longdesc='DordaNix - The Ultimate eBay Listing Tool'/><br/>DordaNix - The Ultimate eBay Listing Tool</a></CENTER>");
            // Replace removes every occurrence of the exact block. The IndexOf check only skips
            // the call when there is none.
            if (PositionFound != -1)
            {
                description = description.Replace("<CENTER><a href='http://www.dordanix.com' title='DordaNix - Home Page' target='_blank'><img src='http://dordanix.com/images/PoweredByDordaNix.png' border='0' align='absbottom' alt='Powered by DordaNix' longdesc='DordaNix - The Ultimate eBay Listing Tool'/><br/>DordaNix - The Ultimate eBay Listing Tool</a></CENTER>", ADTemplateSignature);
            }

            PositionFound = description.IndexOf("<CENTER><a href='http://www.dordanix.com' title='DordaNix - Best alternative to Turbo Lister' target='_blank'><img style='max-width:100%;' src='http://dordanix.com/images/PoweredByDordaNix.png' border='0' align='absbottom' alt='Powered by DordaNix' longdesc='DordaNix - The Ultimate eBay Listing Tool'/><br/>DordaNix - The Ultimate eBay Listing Tool</a></CENTER>");
            if (PositionFound != -1)
            {
                description = description.Replace("<CENTER><a href='http://www.dordanix.com' title='DordaNix - Best alternative to Turbo Lister' target='_blank'><img style='max-width:100%;' src='http://dordanix.com/images/PoweredByDordaNix.png' border='0' align='absbottom' alt='Powered by DordaNix' longdesc='DordaNix - The Ultimate eBay Listing Tool'/><br/>DordaNix - The Ultimate eBay Listing Tool</a></CENTER>", ADTemplateSignature);
            }

            PositionFound = description.IndexOf("<CENTER><a href='https://www.dordanix.com' title='DordaNix - Best alternative to Turbo Lister' target='_blank'><img style='max-width:100%;' src='https://dordanix.com/images/PoweredByDordaNix.png' border='0' align='absbottom' alt='Powered by DordaNix' longdesc='DordaNix - The Ultimate eBay Listing Tool'/><br/>DordaNix - The Ultimate eBay Listing Tool</a></CENTER>");
            if (PositionFound != -1)
            {
                description = description.Replace("<CENTER><a href='https://www.dordanix.com' title='DordaNix - Best alternative to Turbo Lister' target='_blank'><img style='max-width:100%;' src='https://dordanix.com/images/PoweredByDordaNix.png' border='0' align='absbottom' alt='Powered by DordaNix' longdesc='DordaNix - The Ultimate eBay Listing Tool'/><br/>DordaNix - The Ultimate eBay Listing Tool</a></CENTER>", ADTemplateSignature);
            }

            string recommendationLinkBegin = "<a href=\"http://www.dordanix.com\"";
            string recommendationLinkEnd = @"</a>";
            // Only the first such link is removed, from its opening tag through the first closing
            // anchor after it.
            PositionFound = description.IndexOf(recommendationLinkBegin);
            if (PositionFound != -1)
            {
                int x2 = description.IndexOf(recommendationLinkEnd, PositionFound);
                if (x2 != -1)
                {
                    description = description.Substring(0, PositionFound)
                        + description.Substring(x2 + recommendationLinkEnd.Length);
                }
            }
            // Advanced Removal

            string advancedRemovalSanityStringBegin = "<a ";
            string advancedRemovalSanityStringEnd = @"</a>";
            int searchPos = -1;
            while (true)
            {
                try
                {
                    // Stops when the next start would be at or past the last character. This also
                    // ends the loop on a short or emptied description.
                    if (searchPos + 1 >= description.Length - 1) // -1 for starting position
                    {
                        // Don't search the last character
                        break;
                    }
                    searchPos = description.IndexOf("PoweredByDordaNix.png", searchPos + 1);
                    if (searchPos < 0)
                    {
                        break;
                    }
                    // Finds the first closing anchor at or after the match, ignoring case.
                    int searchTerminationPos = description.IndexOf(advancedRemovalSanityStringEnd, searchPos, description.Length - searchPos, StringComparison.CurrentCultureIgnoreCase);
                    if (searchTerminationPos != -1)
                    {
                        // Searches backward from the match for the nearest "<a ". The removed span
                        // therefore runs from that opening tag through the closing anchor.
                        int locatedEndPos = description.LastIndexOf(advancedRemovalSanityStringBegin, searchPos, searchPos + 1, StringComparison.CurrentCultureIgnoreCase);
                        if (locatedEndPos != -1)
                        {
                            // remove section
                            description = description.Remove(locatedEndPos, searchTerminationPos - locatedEndPos + advancedRemovalSanityStringEnd.Length);
                            WLLogoFoundAndRemoved = true;
                            // Resuming at the start of the removed span rescans the text that
                            // shifted into that position. If no closing or opening tag is found,
                            // searchPos stays at the match and the next search starts one
                            // character later.
                            searchPos = locatedEndPos;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged, and the loop keeps scanning from the current
                    // position.
                    LogManagerType.LogException(LogManager, ex);
                }
            }
            // Advanced Removal 2
            searchPos = -1;
            // The second pass repeats the same anchor removal, keyed on the host name, so links
            // without the logo image are also removed.
            while (true)
            {
                try
                {
                    if (searchPos + 1 >= description.Length - 1) // -1 for starting position
                    {
                        // Don't search the last character
                        break;
                    }
                    searchPos = description.IndexOf("www.dordanix.com", searchPos + 1);
                    if (searchPos < 0)
                    {
                        break;
                    }
                    int searchTerminationPos = description.IndexOf(advancedRemovalSanityStringEnd, searchPos, description.Length - searchPos, StringComparison.CurrentCultureIgnoreCase);
                    if (searchTerminationPos != -1)
                    {
                        int locatedEndPos = description.LastIndexOf(advancedRemovalSanityStringBegin, searchPos, searchPos + 1, StringComparison.CurrentCultureIgnoreCase);
                        if (locatedEndPos != -1)
                        {
                            // remove section
                            description = description.Remove(locatedEndPos, searchTerminationPos - locatedEndPos + advancedRemovalSanityStringEnd.Length);
                            WLLogoFoundAndRemoved = true;
                            searchPos = locatedEndPos;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManagerType.LogException(LogManager, ex);
                }
            }

            return description;
        }

        /// <summary>
        /// Cuts the first version comment, from its opening text through the first closing marker
        /// after it. Any other occurrences remain.
        /// </summary>
        private static string RemoveDordaNixVersionComment(string description)
        {
            string startSearchText = "<!-- DordaNix Version: ";
            string endSearchText = " -->";
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            int x = description.IndexOf(startSearchText);
            if (x < 0)
            {
                // not found
                return description;
            }
            int y = description.IndexOf(endSearchText, x);
            if (y < 0)
            {
                // not found
                return description;
            }

            // For example, with the comment between "ab" and "cd", the result is "abcd".
            return description.Substring(0, x) + description.Substring(y + endSearchText.Length);
        }

        /// <summary>
        /// The remaining helpers share one pattern. Each finds an exact start string, then the end
        /// string after it, and drops the span including the end string. The description is
        /// returned unchanged when either string is missing.
        /// </summary>
        private static string RemovePoweredByBlackthorne(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            int x = description.IndexOf("<br/><br/><center><small> <a href=\"http://pages.ebay.com/blackthorne/\" target=\"_blank\"><img align=absbottom border=0 src=\"http://www.blackthornesw.com/bthome/BlackthorneB2Shade_GB.bmp\"</img></a></small></center><br/><center><font face=Arial,Helvetica size=2>Powered by <a href=\"http://pages.ebay.com/blackthorne/\" target=\"_blank\">");
            if (x < 0)
            {
                // not found
                return description;
            }
            int y = description.IndexOf("</a></font></center>", x);
            if (y < 0)
            {
                // not found
                return description;
            }


            string description2 = description.Substring(0, x);
            try
            {
                // If the tail cannot be appended, the text before the start string is returned on
                // its own.
                description2 = description2 + description.Substring(y + "</a></font></center>".Length);
            }
            catch (Exception)
            {
                // Strings are too long
            }

            return description2;
        }

        private static string RemovePoweredByTurboLister(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            // The start string matches only up to the image path, so any attributes after it fall
            // inside the removed span.
            int x = description.IndexOf("<CENTER><IMG SRC=\"http://pics.ebay.com/aw/pics/sell/templates/images/k2/tagline.gif");
            if (x < 0)
            {
                // not found
                return description;
            }
            // The end tag is searched from the start position, so a closing tag earlier in the
            // text is ignored.
            int y = description.IndexOf("</FONT></CENTER>", x);
            if (y < 0)
            {
                // not found
                return description;
            }


            string description2 = description.Substring(0, x);
            try
            {
                description2 = description2 + description.Substring(y + "</FONT></CENTER>".Length);
            }
            catch (Exception)
            {
                // Strings are too long
            }

            return description2;
        }

        private static string RemovePoweredByTurboLister1(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            // This variant uses single quotes and ends at the first closing font tag, not at a
            // closing center tag.
            int x = description.IndexOf("<IMG SRC='http://pics.ebay.com/aw/pics/sell/templates/images/k2/tagline.gif'");
            if (x < 0)
            {
                // not found
                return description;
            }
            int y = description.IndexOf("</FONT>", x);
            if (y < 0)
            {
                // not found
                return description;
            }


            string description2 = description.Substring(0, x);
            try
            {
                description2 = description2 + description.Substring(y + "</FONT>".Length);
            }
            catch (Exception)
            {
                // Strings are too long
            }

            return description2;
        }

        private static string RemovePoweredBySixBit(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            // Removes everything from the opening link through the closing text and anchor that
            // end it.
            int x = description.IndexOf("<a href=\"http://www.sixbitsoftware.com\"");
            if (x < 0)
            {
                // not found
                return description;
            }
            int y = description.IndexOf("eCommerce Solution</a>", x);
            if (y < 0)
            {
                // not found
                return description;
            }


            string description2 = description.Substring(0, x);
            try
            {
                description2 = description2 + description.Substring(y + "eCommerce Solution</a>".Length);
            }
            catch (Exception)
            {
                // Strings are too long
            }

            return description2;
        }

        private static string RemovePoweredBySixBit1(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            // Removes the first version comment, from its opening text through the next "-->".
            int x = description.IndexOf("<!-- Version: SixBit");
            if (x < 0)
            {
                // not found
                return description;
            }
            int y = description.IndexOf("-->", x);
            if (y < 0)
            {
                // not found
                return description;
            }


            string description2 = description.Substring(0, x);
            try
            {
                description2 = description2 + description.Substring(y + "-->".Length);
            }
            catch (Exception)
            {
                // Strings are too long
            }

            return description2;
        }

        #endregion
    }
}
