/*
 * Static helpers turn imported eBay item data into local form: they parse stored name=value text,
 * read an ad-template title and description markers out of listing HTML, strip known "powered by"
 * banners and comments, save item pictures to disk, and map condition-descriptor codes to
 * item-specific name/value pairs. A description passes from
 * ExtractWLDescriptionFromeBayDescription through the two marker extractors and then into
 * RemovePoweredByBanners, which runs each remover on the output of the one before it. Picture
 * saving first asks GetPictureURLToDownloadFrom for a download address and file extension, then
 * picks a file name that is not yet taken. Helpers that touch the database take an
 * IDatabaseManager on each call, and the class keeps no state between calls.
 */
using Common;
using DataObject;
using eBayAPIManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Net;
using EtsyAPIManager.Model;

namespace DatabaseManager
{
    /// <summary>
    /// Stateless static class. Every member works only on its arguments and the passed database
    /// manager, so calls can run in any order.
    /// </summary>
    public static class BLManagerXXX
    {
        /// <summary>
        /// Builds a name-to-value map from text with one "name=value" pair per line. Lines are
        /// split on Environment.NewLine, so input that uses a different line ending stays as one
        /// long line. Null, empty or whitespace input gives an empty map, never null.
        /// </summary>
        public static Dictionary<string, string> CreateMapOfCustomFieldValuesByName(string CFNamesAndValues)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(CFNamesAndValues))
            {
                // RemoveEmptyEntries drops blank lines. A line that holds only spaces is kept and
                // is then skipped below because it has no '='.
                string[] nameValuePairs = CFNamesAndValues.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                if (nameValuePairs != null && nameValuePairs.Length > 0)
                {
                    foreach (string nameValue in nameValuePairs)
                    {
                        // Only the first '=' splits the line, so "a=b=c" maps name "a" to value
                        // "b=c". A line with no '=' is ignored. Names and values are not trimmed.
                        int index = nameValue.IndexOf("=");
                        if (index >= 0)
                        {
                            string name = nameValue.Substring(0, index);
                            string value = nameValue.Substring(index + 1);
                            // Dictionary.Add throws ArgumentException when a name appears twice,
                            // so input with duplicate names makes the whole call fail.
                            map.Add(name, value);
                        }
                    }
                }
            }
            return map;
        }
        /// <summary>
        /// Finds the text between "&lt;!-- AdTemplate:" and the next "--&gt;", trims it, and looks
        /// it up as an ad-template title. Returns the TemplateID of the first matching row. Returns
        /// null when the description is blank, when either marker is missing, or when no row
        /// matches.
        /// </summary>
        public static long? ExtractADTemplateID(string eBayDescription, IDatabaseManager DbManager)
        {
            if (string.IsNullOrWhiteSpace(eBayDescription))
            {
                return null;
            }

            string beginPatternADTemplate = @"<!-- AdTemplate:";
            int adTemplateIdxBegin = eBayDescription.IndexOf(beginPatternADTemplate);
            if (adTemplateIdxBegin < 0)
            {
                return null;
            }
            string endPatternADTemplate = @"-->";
            // The search for "-->" starts at the opening marker. That marker begins with "<!--"
            // but does not contain "-->", so the first hit is the close of this comment. Example:
            // for "<!-- AdTemplate: Summer -->" the begin index is 0, the 16-character prefix puts
            // the title start at 16, "-->" is found at 24, Substring(16, 8) gives " Summer ", and
            // trimming leaves "Summer".
            int adTemplateIdxEnd = eBayDescription.IndexOf(endPatternADTemplate, adTemplateIdxBegin);
            if (adTemplateIdxEnd < 0)
            {
                return null;
            }

            //Get value between
            string titleADTemplate = eBayDescription.Substring(adTemplateIdxBegin + beginPatternADTemplate.Length,
                adTemplateIdxEnd - (adTemplateIdxBegin + beginPatternADTemplate.Length)).Trim();

            // Title matching is left to GetAdTemplateByTitle. A null table or a table with no rows
            // both mean that no template was found.
            DataTable dt = DbManager.GetAdTemplateByTitle(titleADTemplate);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            // When several rows share the title, only the first row's TemplateID is used.
            return Convert.ToInt64(dt.Rows[0][AdTemplateField.TemplateID.ToString()]);
        }
        /// <summary>
        /// Builds the database column name for a custom field by putting the shared
        /// CF_DB_COL_NM_PREFIX in front of the given name. The name is not changed in any other
        /// way.
        /// </summary>
        public static string GetDBColumnNameForCustomFieldName(string columnName)
        {
            return Common.SharedNonUIConstantsType.CF_DB_COL_NM_PREFIX + columnName;
        }
        /// <summary>
        /// Adds up the Quantity column over every variation row of the listing. A listing with no
        /// variation rows gives 0.
        /// </summary>
        public static int GetQuantityListedForallVariations(long listingID, IDatabaseManager DbManager)
        {
            DataTable dt = DbManager.GetListingVariations(listingID);
            int quantity = 0;
            // The table is used without a null check, so this relies on GetListingVariations
            // returning a table rather than null.
            foreach (DataRow dr in dt.Rows)
            {
                quantity += Convert.ToInt32(dr[VariationField.Quantity.ToString()]);
            }
            return quantity;
        }

        /// <summary>
        /// Keeps generating candidate ids until the database reports no listing with that UUID,
        /// then returns that candidate. When the lookup returns null, the loop stops and the method
        /// returns null, so callers must handle a null result.
        /// </summary>
        public static string GetUnusedUUID(IDatabaseManager DbManager)
        {
            bool continueLooping = true;
            string UUID = null;
            while (continueLooping)
            {
                // Removing the dashes leaves the 32 hexadecimal digits of the GUID.
                UUID = Guid.NewGuid().ToString().Replace("-", "");
                DataTable dt = DbManager.GetListingByUUID(UUID);
                if (dt == null)
                {
                    UUID = null;
                    break;
                }
                // A table with one or more rows means the id is already in use, and the loop tries
                // a fresh GUID.
                if (dt != null && dt.Rows.Count == 0)
                {
                    continueLooping = false;
                }
            }
            return UUID;
        }
        /// <summary>
        /// Produces the description to keep from an eBay description. It first takes the "Begin/End
        /// Description" block, then the "BeginTag/EndTag:Description" block inside that. When the
        /// second step changes nothing, it falls back to the full original text. Known banners are
        /// removed from the result in every case.
        /// </summary>
        public static string ExtractWLDescriptionFromeBayDescription(string eBayDescription, out bool adTemplateWasUsed, LogManagerType logManager)
        {
            string description = eBayDescription;
            // Returns an empty string for blank input and the input itself when its markers are
            // missing, so the next call never receives null.
            string extrctedDescription = ExtractDescriptionFromeBayDescription(description);
            description = ExtractDescriptionFromeBayDescriptionIfAdTemplateWasUsed(extrctedDescription);
            // String inequality compares contents. The flag is true only when the BeginTag/EndTag
            // pair was found, because only then does the inner extractor return a shorter string.
            adTemplateWasUsed = (description != extrctedDescription);

            // When the flag is false, the outer "Begin Description" extraction is discarded as
            // well, and the whole eBay description is used.
            if (!adTemplateWasUsed)
            {
                //If AD Template tags were not found use whole description from eBay.
                description = eBayDescription;
            }
            bool logoFound;
            // The logo-found flag is needed by the callee's signature but is not reported to the
            // caller.
            description = RemovePoweredByBanners(description, out logoFound, logManager);
            return description;
        }
        /// <summary>
        /// Returns the selected seller together with every account linked to it through the UserID
        /// to NewUserID renames, followed in both directions and across chains. The selected seller
        /// is always first, and each account appears only once.
        /// </summary>
        public static List<string> GetAllSellerAccountsOldOrNew(string selectedSeller, IDatabaseManager DbManager)
        {
            List<string> userIDs = new List<string> { selectedSeller };
            DataTable sellers = DbManager.GetAllSellerAccounts(true, false);
            Dictionary<string, string> oldNewMapping = new Dictionary<string, string>();
            Dictionary<string, string> newOldMapping = new Dictionary<string, string>();
            foreach (DataRow dr in sellers.Rows)
            {
                // Only rows that have a NewUserID form a link. Rows without one add nothing to
                // either map.
                if (dr["NewUserID"] != DBNull.Value)
                {
                    string oldAccount = dr["UserID"] as string;
                    string newAccount= dr["NewUserID"] as string;
                    // Each map uses Dictionary.Add, so two rows with the same UserID, or two rows
                    // with the same NewUserID, make this call throw.
                    oldNewMapping.Add(oldAccount, newAccount);
                    newOldMapping.Add(newAccount, oldAccount);
                }
            }
            // userIDs grows while it is being walked, and Count is read again on each pass, so
            // accounts added later are expanded too. Example: with links A→B and B→C and a start
            // of A, the list becomes A, B, C. Starting from C gives C, B, A.
            for (int i = 0; i < userIDs.Count; i++)
            {
                string account = userIDs[i];
                if (oldNewMapping.ContainsKey(account))
                {
                    if (!userIDs.Contains(oldNewMapping[account]))
                    {
                        userIDs.Add(oldNewMapping[account]);
                    }
                }
                if (newOldMapping.ContainsKey(account))
                {
                    if (!userIDs.Contains(newOldMapping[account]))
                    {
                        userIDs.Add(newOldMapping[account]);
                    }
                }
            }
            return userIDs;
        }
        /// <summary>
        /// Returns the text between "&lt;!-- BeginTag:Description --&gt;" and the next "&lt;!--
        /// EndTag:Description --&gt;". When either marker is missing, it returns the input
        /// unchanged, and callers use this to tell whether the markers were present. The input must
        /// not be null.
        /// </summary>
        public static string ExtractDescriptionFromeBayDescriptionIfAdTemplateWasUsed(string eBayDescription)
        {
            string beginPattern = @"<!-- BeginTag:Description -->";
            string endPattern = @"<!-- EndTag:Description -->";
            int beginIndex = eBayDescription.IndexOf(beginPattern);
            if (beginIndex == -1)
            {
                return eBayDescription;
            }
            // The end marker is searched for only after the begin marker, so an end tag that
            // appears earlier is ignored.
            int endIndex = eBayDescription.IndexOf(endPattern, beginIndex);
            if (endIndex == -1)
            {
                return eBayDescription;
            }
            // The begin marker is 29 characters long. For "<!-- BeginTag:Description -->ABC<!--
            // EndTag:Description -->" the begin index is 0 and the end index is 32, so the length
            // is 32 - 0 - 29 = 3 and the result is "ABC".
            return eBayDescription.Substring(beginIndex + beginPattern.Length, endIndex - beginIndex - beginPattern.Length);
        }

        /// <summary>
        /// Returns the text between "&lt;!-- Begin Description --&gt;" and "&lt;!-- End Description
        /// --&gt;". Blank input gives an empty string. When a marker is missing, the input is
        /// returned unchanged.
        /// </summary>
        public static string ExtractDescriptionFromeBayDescription(string eBayDescription)
        {
            if (string.IsNullOrWhiteSpace(eBayDescription))
            {
                return string.Empty;
            }

            string beginPattern = "<!-- Begin Description -->";
            string endPattern = "<!-- End Description -->";
            int beginIndex = eBayDescription.IndexOf(beginPattern);
            if (beginIndex < 0)
            {
                return eBayDescription;
            }
            // Unlike the BeginTag variant, this search for the end marker starts at the beginning
            // of the whole string, not after the begin marker.
            int endIndex = eBayDescription.IndexOf(endPattern);
            if (endIndex < 0)
            {
                return eBayDescription;
            }
            // The begin marker is 26 characters long. For "<!-- Begin Description -->Hi<!-- End
            // Description -->" the content starts at 26 and the end index is 28, so Substring(26,
            // 2) returns "Hi".
            long descriptionBeginIndex = beginIndex + beginPattern.Length;
            long descriptionEndIndex = endIndex;
            return eBayDescription.Substring((int)descriptionBeginIndex, (int)(descriptionEndIndex - descriptionBeginIndex));
        }
        /// <summary>
        /// Runs seven banner or comment removers in a fixed order, each on the output of the
        /// previous one. Every step is wrapped so that one failure does not stop the others. The
        /// out flag comes only from the first remover.
        /// </summary>
        public static string RemovePoweredByBanners(string description, out bool WLLogoFoundAndRemoved, LogManagerType logManager)
        {
            WLLogoFoundAndRemoved = false;
            string currentDescription = description;
            try
            {
                // The first remover is the only one that reports a found logo and the only one
                // that receives the logger.
                currentDescription = RemovePoweredByWonderLister(currentDescription, out WLLogoFoundAndRemoved, logManager);
            }
            catch (Exception)
            {
                // On failure the text goes back to the original input, not to what the step
                // received.
                currentDescription = description;
            }
            try
            {
                currentDescription = RemoveWonderListerVersionComment(currentDescription);
            }
            catch (Exception)
            {
                // On failure this step also resets to the original input, which discards anything
                // the first remover had already stripped. The out flag may still be true from the
                // first step.
                currentDescription = description;
            }
            // From here on, a failing step is ignored and currentDescription keeps the last
            // successful result.
            try
            {
                currentDescription = RemovePoweredByBlackthorne(currentDescription);
            }
            catch (Exception)
            {
            }
            try
            {
                currentDescription = RemovePoweredByTurboLister(currentDescription);
            }
            catch (Exception)
            {
            }
            try
            {
                currentDescription = RemovePoweredByTurboLister1(currentDescription);
            }
            catch (Exception)
            {
            }
            try
            {
                currentDescription = RemovePoweredBySixBit(currentDescription);
            }
            catch (Exception)
            {
            }
            try
            {
                currentDescription = RemovePoweredBySixBit1(currentDescription);
            }
            catch (Exception)
            {
            }
            return currentDescription;
        }
        /// <summary>
        /// Removes the vendor's "powered by" markup in four ways. It first replaces three exact
        /// known banner strings, then cuts one anchor that starts with a fixed href, and then runs
        /// two scans that remove any "&lt;a " ... "&lt;/a&gt;" span around the logo file name or
        /// the vendor host name. Blank input is returned as is, with the flag false.
        /// </summary>
        public static string RemovePoweredByWonderLister(string description, out bool WLLogoFoundAndRemoved, LogManagerType LogManager)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                WLLogoFoundAndRemoved = false;
                return description;
            }

            WLLogoFoundAndRemoved = false;
            // The IndexOf check only decides whether to run Replace. Replace itself removes every
            // occurrence of the exact banner, and matching is case-sensitive.
            int indexOfBanner = description.IndexOf("<CENTER><a href='http://www.banner-vendor.example' title='Wonder Lister - Home Page' target='_blank'><img src='http://banner-vendor.example/images/PoweredByWonderLister.png' border='0' align='absbottom' alt='Powered by Wonder Lister' longdesc='Wonder Lister - The Ultimate eBay Listing Tool'/><br/>Wonder Lister - The Ultimate eBay Listing Tool</a></CENTER>");
            if (indexOfBanner != -1)
            {
                description = description.Replace("<CENTER><a href='http://www.banner-vendor.example' title='Wonder Lister - Home Page' target='_blank'><img src='http://banner-vendor.example/images/PoweredByWonderLister.png' border='0' align='absbottom' alt='Powered by Wonder Lister' longdesc='Wonder Lister - The Ultimate eBay Listing Tool'/><br/>Wonder Lister - The Ultimate eBay Listing Tool</a></CENTER>", string.Empty);
            }

            indexOfBanner = description.IndexOf("<CENTER><a href='http://www.banner-vendor.example' title='Wonder Lister - Best alternative to Turbo Lister' target='_blank'><img style='max-width:100%;' src='http://banner-vendor.example/images/PoweredByWonderLister.png' border='0' align='absbottom' alt='Powered by Wonder Lister' longdesc='Wonder Lister - The Ultimate eBay Listing Tool'/><br/>Wonder Lister - The Ultimate eBay Listing Tool</a></CENTER>");
            if (indexOfBanner != -1)
            {
                description = description.Replace("<CENTER><a href='http://www.banner-vendor.example' title='Wonder Lister - Best alternative to Turbo Lister' target='_blank'><img style='max-width:100%;' src='http://banner-vendor.example/images/PoweredByWonderLister.png' border='0' align='absbottom' alt='Powered by Wonder Lister' longdesc='Wonder Lister - The Ultimate eBay Listing Tool'/><br/>Wonder Lister - The Ultimate eBay Listing Tool</a></CENTER>", string.Empty);
            }

            indexOfBanner = description.IndexOf("<CENTER><a href='https://www.banner-vendor.example' title='Wonder Lister - Best alternative to Turbo Lister' target='_blank'><img style='max-width:100%;' src='https://banner-vendor.example/images/PoweredByWonderLister.png' border='0' align='absbottom' alt='Powered by Wonder Lister' longdesc='Wonder Lister - The Ultimate eBay Listing Tool'/><br/>Wonder Lister - The Ultimate eBay Listing Tool</a></CENTER>");
            if (indexOfBanner != -1)
            {
                description = description.Replace("<CENTER><a href='https://www.banner-vendor.example' title='Wonder Lister - Best alternative to Turbo Lister' target='_blank'><img style='max-width:100%;' src='https://banner-vendor.example/images/PoweredByWonderLister.png' border='0' align='absbottom' alt='Powered by Wonder Lister' longdesc='Wonder Lister - The Ultimate eBay Listing Tool'/><br/>Wonder Lister - The Ultimate eBay Listing Tool</a></CENTER>", string.Empty);
            }

            // Only the first anchor that starts with this double-quoted href is cut, from its
            // start through the first "</a>" after it.
            string linkPatternStart = "<a href=\"http://www.banner-vendor.example\"";
            string linkPatternEnd = "</a>";
            indexOfBanner = description.IndexOf(linkPatternStart);
            if (indexOfBanner != -1)
            {
                int indexEnd = description.IndexOf(linkPatternEnd, indexOfBanner);
                if (indexEnd != -1)
                {
                    description = description.Substring(0, indexOfBanner) + description.Substring((indexEnd + linkPatternEnd.Length));
                }
            }

            // WLLogoFoundAndRemoved is set only in the two scans below. The exact replacements
            // above and the single anchor cut leave it false.
            string linkPatternStart2 = "<a ";
            linkPatternEnd = "</a>";
            indexOfBanner = -1;
            while (true)
            {
                try
                {
                    // The loop ends when the next search would start at or after the last
                    // character. This guard also keeps indexOfBanner + 1 inside the string for
                    // IndexOf.
                    if (indexOfBanner + 1 >= description.Length - 1)
                    {
                        break;
                    }
                    // Each pass looks for the next occurrence of the logo file name, starting one
                    // character past the previous hit or past the removal point.
                    indexOfBanner = description.IndexOf("PoweredByWonderLister.png", indexOfBanner + 1);
                    if (indexOfBanner < 0)
                    {
                        break;
                    }
                    // The closing "</a>" is matched case-insensitively under the current culture,
                    // starting from the marker and running to the end of the string.
                    int indexEnd = description.IndexOf(linkPatternEnd, indexOfBanner, description.Length - indexOfBanner, StringComparison.CurrentCultureIgnoreCase);
                    if (indexEnd != -1)
                    {
                        // look backward until '<' is found, and remove the garbage
                        int indexBack = description.LastIndexOf(linkPatternStart2, indexOfBanner, indexOfBanner + 1, StringComparison.CurrentCultureIgnoreCase);
                        if (indexBack != -1)
                        {
                            // The removed span runs from the nearest "<a " that ends at or before
                            // the marker through the end of "</a>". Example: "X<a
                            // ...logo...>T</a>Y" becomes "XY".
                            description = description.Remove(indexBack, indexEnd - indexBack + linkPatternEnd.Length);
                            WLLogoFoundAndRemoved = true;
                            // After a removal the scan resumes at the old "<a " position, because
                            // later text has moved left into that spot. When no span is removed,
                            // indexOfBanner stays at the marker, so the next pass moves past it.
                            indexOfBanner = indexBack;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and the loop keeps going, so one bad spot does not end
                    // the cleanup. The flag keeps any true value it already has.
                    LogManagerType.LogException(LogManager, ex);
                }

            }

            indexOfBanner = -1;
            while (true)
            {
                try
                {
                    if (indexOfBanner + 1 >= description.Length - 1)
                    {
                        break;
                    }
                    // The second scan repeats the same span removal, keyed on the vendor host
                    // name, and reuses the same "<a " and "</a>" bounds.
                    indexOfBanner = description.IndexOf("www.banner-vendor.example", indexOfBanner + 1);
                    if (indexOfBanner < 0)
                    {
                        break;
                    }
                    int indexEnd = description.IndexOf(linkPatternEnd, indexOfBanner, description.Length - indexOfBanner, StringComparison.CurrentCultureIgnoreCase);
                    if (indexEnd != -1)
                    {
                        // look backward until '<' is found, and remove the garbage
                        int indexBack = description.LastIndexOf(linkPatternStart2, indexOfBanner, indexOfBanner + 1, StringComparison.CurrentCultureIgnoreCase);
                        if (indexBack != -1)
                        {
                            description = description.Remove(indexBack, indexEnd - indexBack + linkPatternEnd.Length);
                            WLLogoFoundAndRemoved = true;
                            indexOfBanner = indexBack;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManagerType.LogException(LogManager, ex);
                }

            }

            // The returned text may differ from the input even when the flag is false.
            return description;
        }
        /// <summary>
        /// Cuts the first version comment, from its "&lt;!-- ... Version: " prefix through the next
        /// " --&gt;". Blank input, or input that lacks either marker, is returned unchanged.
        /// </summary>
        public static string RemoveWonderListerVersionComment(string description)
        {
            string beginPattern = "<!-- Wonder Lister Version: ";
            // The end marker includes its leading space, so a comment closed with "-->" and no
            // space before it is not matched.
            string endPattern = " -->";

            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            int beginIndex = description.IndexOf(beginPattern);
            if (beginIndex < 0)
            {
                return description;
            }
            int endIndex = description.IndexOf(endPattern, beginIndex);
            if (endIndex < 0)
            {
                return description;
            }
            // Example: for "a" + comment + "b" the text before and after the comment is joined,
            // giving "ab". Only the first such comment is removed.
            return description.Substring(0, beginIndex) + description.Substring(endIndex + endPattern.Length);
        }
        /// <summary>
        /// Removes the first occurrence of a fixed two-part banner block, from its exact opening
        /// markup through the next "&lt;/a&gt;&lt;/font&gt;&lt;/center&gt;". Matching is
        /// case-sensitive, and the input is returned unchanged when either end is missing.
        /// </summary>
        public static string RemovePoweredByBlackthorne(string description)
        {

            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            string beginPattern = "<br/><br/><center><small> <a href=\"http://pages.ebay.com/blackthorne/\" target=\"_blank\"><img align=absbottom border=0 src=\"http://www.blackthornesw.com/bthome/BlackthorneB2Shade_GB.bmp\"</img></a></small></center><br/><center><font face=Arial,Helvetica size=2>Powered by <a href=\"http://pages.ebay.com/blackthorne/\" target=\"_blank\">";
            string endPattern = "</a></font></center>";


            int beginIndex = description.IndexOf(beginPattern);
            if (beginIndex < 0)
            {
                return description;
            }
            // The closing text is searched for from the start of the banner, so the name link that
            // sits between the two parts is removed along with them.
            int endIndex = description.IndexOf(endPattern, beginIndex);
            if (endIndex < 0)
            {
                return description;
            }
            // The result keeps everything before the banner and everything after its closing text.
            string newDescription = description.Substring(0, beginIndex);
            try
            {

                newDescription = newDescription + description.Substring(endIndex + endPattern.Length);
            }
            catch (Exception)
            {
            }
            return newDescription;

        }
        /// <summary>
        /// Same cut-between-markers approach as the remover above. It starts at a centered tagline
        /// image tag written with double quotes and ends after the first
        /// "&lt;/FONT&gt;&lt;/CENTER&gt;" that follows it.
        /// </summary>
        public static string RemovePoweredByTurboLister(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            string beginPattern = "<CENTER><IMG SRC=\"http://pics.ebay.com/aw/pics/sell/templates/images/k2/tagline.gif";
            string endPattern = "</FONT></CENTER>";

            int beginIndex = description.IndexOf(beginPattern);
            if (beginIndex < 0)
            {
                return description;
            }
            int endIndex = description.IndexOf(endPattern, beginIndex);
            if (endIndex < 0)
            {
                return description;
            }
            string newDescription = description.Substring(0, beginIndex);
            try
            {

                newDescription = newDescription + description.Substring(endIndex + endPattern.Length);
            }
            catch (Exception)
            {
            }
            return newDescription;

        }
        /// <summary>
        /// Variant for the same tagline image written with single quotes and without the CENTER
        /// wrapper. It ends after the first "&lt;/FONT&gt;" that follows.
        /// </summary>
        public static string RemovePoweredByTurboLister1(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            string beginPattern = "<IMG SRC='http://pics.ebay.com/aw/pics/sell/templates/images/k2/tagline.gif'";
            // A bare "</FONT>" is a loose end marker. Everything up to the first one after the
            // image is removed, including any text in between.
            string endPattern = "</FONT>";

            int beginIndex = description.IndexOf(beginPattern);
            if (beginIndex < 0)
            {
                return description;
            }
            int endIndex = description.IndexOf(endPattern, beginIndex);
            if (endIndex < 0)
            {
                return description;
            }
            string newDescription = description.Substring(0, beginIndex);
            try
            {

                newDescription = newDescription + description.Substring(endIndex + endPattern.Length);
            }
            catch (Exception)
            {
            }
            return newDescription;

        }
        /// <summary>
        /// Removes a vendor anchor, from its double-quoted href through the first "eCommerce
        /// Solution&lt;/a&gt;" after it. Only the first occurrence is removed.
        /// </summary>
        public static string RemovePoweredBySixBit(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            string beginPattern = "<a href=\"http://www.sixbitsoftware.com\"";
            string endPattern = "eCommerce Solution</a>";

            int beginIndex = description.IndexOf(beginPattern);
            if (beginIndex < 0)
            {
                return description;
            }
            int endIndex = description.IndexOf(endPattern, beginIndex);
            if (endIndex < 0)
            {
                return description;
            }
            string newDescription = description.Substring(0, beginIndex);
            try
            {

                newDescription = newDescription + description.Substring(endIndex + endPattern.Length);
            }
            catch (Exception)
            {
            }
            return newDescription;

        }
        /// <summary>
        /// Removes the first HTML comment that starts with "&lt;!-- Version: SixBit", through the
        /// next "--&gt;".
        /// </summary>
        public static string RemovePoweredBySixBit1(string description)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            string beginPattern = "<!-- Version: SixBit";
            string endPattern = "-->";

            int beginIndex = description.IndexOf(beginPattern);
            if (beginIndex < 0)
            {
                return description;
            }
            int endIndex = description.IndexOf(endPattern, beginIndex);
            if (endIndex < 0)
            {
                return description;
            }
            string newDescription = description.Substring(0, beginIndex);
            try
            {

                newDescription = newDescription + description.Substring(endIndex + endPattern.Length);
            }
            catch (Exception)
            {
            }
            return newDescription;

        }

        /// <summary>
        /// Reads the ImportedPicturesDirectory setting. When the setting is missing or blank, it
        /// uses a fixed folder under the current user's profile. The folder is not created here.
        /// </summary>
        public static string GetPicturesDirectory(IDatabaseManager DbManager)
        {
            string importedPicturesDirectory = DbManager.GetSettingValue(SettingNameEnum.ImportedPicturesDirectory.ToString(), null);
            if (string.IsNullOrWhiteSpace(importedPicturesDirectory))
            {
                // The fallback path ends with a separator, and Path.Combine in the save method
                // handles this either way.
                importedPicturesDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"WonderLister\ImportedPicturesDirectory\");
            }
            return importedPicturesDirectory;
        }
        /// <summary>
        /// Downloads one picture and writes it under a name built from the title, the unique id and
        /// a two-digit counter. It returns a two-element array: [0] holds the saved path and [1]
        /// holds an error message. On success [1] is empty, and on any failure [0] is empty. It
        /// runs synchronously, because DownloadData blocks until the bytes arrive.
        /// </summary>
        public static string[] SaveeBayPictureLocallyAsync(string eBayPictureURL, string saveToDirectory, string title, string someUniqueId)
        {
            // Indez 0 contains file path that data was saved at or empty string if error occured
            // Index 1 contains error Description if error occured or empty string if no error occured
            string[] savedPictureDetails = new string[2];
            // Both slots start empty, so an early return reports neither a path nor an error.
            savedPictureDetails[0] = string.Empty;
            savedPictureDetails[1] = string.Empty;
            string savetoDirectory = saveToDirectory;

            try
            {
                // A blank URL makes this call throw ArgumentNullException, which the outer catch
                // turns into an error message in slot [1].
                string pictureURL = GetPictureURLToDownloadFrom(eBayPictureURL, out string fileExtension);
                if (string.IsNullOrWhiteSpace(pictureURL))
                {
                    return savedPictureDetails;
                }

                //clean title from invalide path chars and invalid file name chars.
                foreach (char invalidChar in Path.GetInvalidPathChars())
                {
                    // Replace already swaps every occurrence, so the while loop body runs at most
                    // once for each invalid character. A null title throws here and is reported
                    // through slot [1].
                    while (title.IndexOf(invalidChar) != -1)
                    {
                        title = title.Replace(invalidChar, '_');
                    }
                }
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    while (title.IndexOf(invalidChar) != -1)
                    {
                        title = title.Replace(invalidChar, '_');
                    }
                }
                // The unique id is added after cleaning, so characters in it that are invalid for
                // a file name are not replaced.
                title = title + "-" + someUniqueId;

                // CreateDirectory also builds any missing parent folders. When this fails, the
                // exception goes to the outer catch.
                if (!Directory.Exists(savetoDirectory))
                {
                    Directory.CreateDirectory(savetoDirectory);
                }
                //Create file name and make shure it does not exists
                string fileNamePattern = Path.Combine(savetoDirectory, title.Trim());
                int oncount = 1;
                while (true)
                {
                    // The counter is padded to at least two digits. Example: directory Pics, title
                    // "Red Mug" and id "123" with extension "jpg" give Pics\Red Mug-123-01.jpg
                    // first, then -02 and so on while those files exist.
                    savedPictureDetails[0] = string.Format(fileNamePattern + "-{0:D2}." + fileExtension, oncount);
                    if (File.Exists(savedPictureDetails[0]))
                    {
                        oncount++;
                        continue;//check for another oncount
                    }
                    else
                    {
                        break;
                    }
                }
                //Download Image
                byte[] pictureData = null;
                // The chosen file name is only checked, not reserved, so the file is written only
                // after the download has succeeded.
                using (WebClient webClient = new WebClient())
                {
                    try
                    {
                        // The rewritten URL is tried first. The original URL is retried only after
                        // a WebException and only when the two differ. A second failure, or a
                        // first one with nothing to retry, goes to the outer catch.
                        pictureData = webClient.DownloadData(pictureURL);
                    }
                    catch (WebException)
                    {
                        if (eBayPictureURL != pictureURL)
                        {
                            //try eBayPictureURL
                            pictureData = webClient.DownloadData(eBayPictureURL);
                        }
                        else
                        {
                            // A bare throw keeps the original WebException for the outer catch,
                            // which records only its message.
                            throw;
                        }
                    }
                }
                if (pictureData != null)
                {
                    // WriteAllBytes overwrites the file if one was created at this path after the
                    // existence check above.
                    File.WriteAllBytes(savedPictureDetails[0], pictureData);
                }
            }
            catch (Exception ex)
            {
                // Any failure clears the path, so callers can test slot [0] alone to see whether a
                // file was written.
                savedPictureDetails[1] = ex.Message;
                savedPictureDetails[0] = string.Empty;
            }
            return savedPictureDetails;
        }
        /// <summary>
        /// Works out the file extension and the address to download from. The extension is the text
        /// after the last '.', cut at the last '?' when that comes after the dot. When the URL
        /// contains "$_", everything after "$_" is replaced with "57." plus the extension, which
        /// also drops any query string. Throws ArgumentNullException for blank input.
        /// </summary>
        public static string GetPictureURLToDownloadFrom(string eBayPictureURL, out string fileExtension)
        {
            if (string.IsNullOrWhiteSpace(eBayPictureURL))
            {
                throw new ArgumentNullException(nameof(eBayPictureURL));
            }
            string pictureURL = eBayPictureURL;
            // These are last-occurrence searches, so dots in the host or path before the final
            // segment do not affect the result.
            int dotIndex = pictureURL.LastIndexOf('.');
            int qIndex = pictureURL.LastIndexOf('?');
            int byPassIndex = pictureURL.LastIndexOf("$_");
            // With no '?', or a '?' that comes before or right after the dot, the extension runs
            // to the end of the string. With no dot at all, dotIndex is -1 and the extension
            // starts at the beginning of the URL.
            if (qIndex == -1 || qIndex - dotIndex <= 1)
            {
                fileExtension = pictureURL.Substring(dotIndex + 1);
            }
            else
            {
                fileExtension = pictureURL.Substring(dotIndex + 1, qIndex - dotIndex - 1);
            }

            if (byPassIndex != -1)
            {
                // Example: ".../$_12.JPG?set_id=8" gives the extension "JPG" and the address
                // ".../$_57.JPG". A URL without "$_" is returned exactly as given.
                pictureURL = pictureURL.Substring(0, byPassIndex + 2) + "57." + fileExtension;
            }
            return pictureURL;
        }

        /// <summary>
        /// Lower-cases one string column in place. A null table or a missing column is silently
        /// ignored.
        /// </summary>
        public static void ConvertToLowerCase(DataTable dataTable, string columnName)
        {
            if (dataTable == null)
            {
                return;
            }
            if (!dataTable.Columns.Contains(columnName))
            {
                return;
            }
            foreach (DataRow dr in dataTable.Rows)
            {
                if (dr[columnName] != DBNull.Value)
                {
                    // ToLower uses the current culture. DBNull cells are left as they are, and
                    // non-string values are turned into strings first.
                    dr[columnName] = Convert.ToString(dr[columnName]).ToLower();
                }
            }
            // AcceptChanges marks every row Unchanged. A later data-adapter update therefore sees
            // neither these edits nor any edits that were pending before this call.
            dataTable.AcceptChanges();
        }

        /// <summary>
        /// Returns a measurement-system name for the item. The default comes from the site, English
        /// for the US site and Metric for every other site. Any value that the package details
        /// specify overrides that default.
        /// </summary>
        public static string InferMeasurementSystem(eBayAPIManager.ebaySvc.ItemType item)
        {
            string measurementSystem;
            // Reading item.Site here means a null item throws.
            if (item.Site == eBayAPIManager.ebaySvc.SiteCodeType.US)
            {
                measurementSystem = eBayAPIManager.ebaySvc.MeasurementSystemCodeType.English.ToString();
            }
            else
            {
                measurementSystem = eBayAPIManager.ebaySvc.MeasurementSystemCodeType.Metric.ToString();
            }
            // The first specified source wins, in this order: the unit, then length, width, depth,
            // major weight and minor weight. Example: a UK item whose only specified entry is
            // PackageWidth set to English returns English.
            if (item.ShippingPackageDetails != null)
            {
                if (item.ShippingPackageDetails.MeasurementUnitSpecified)
                {
                    measurementSystem = item.ShippingPackageDetails.MeasurementUnit.ToString();
                }
                else if (item.ShippingPackageDetails.PackageLength != null && item.ShippingPackageDetails.PackageLength.measurementSystemSpecified)
                {
                    measurementSystem = item.ShippingPackageDetails.PackageLength.measurementSystem.ToString();
                }
                else if (item.ShippingPackageDetails.PackageWidth != null && item.ShippingPackageDetails.PackageWidth.measurementSystemSpecified)
                {
                    measurementSystem = item.ShippingPackageDetails.PackageWidth.measurementSystem.ToString();
                }
                else if (item.ShippingPackageDetails.PackageDepth != null && item.ShippingPackageDetails.PackageDepth.measurementSystemSpecified)
                {
                    measurementSystem = item.ShippingPackageDetails.PackageDepth.measurementSystem.ToString();
                }
                else if (item.ShippingPackageDetails.WeightMajor != null && item.ShippingPackageDetails.WeightMajor.measurementSystemSpecified)
                {
                    measurementSystem = item.ShippingPackageDetails.WeightMajor.measurementSystem.ToString();
                }
                else if (item.ShippingPackageDetails.WeightMinor != null && item.ShippingPackageDetails.WeightMinor.measurementSystemSpecified)
                {
                    measurementSystem = item.ShippingPackageDetails.WeightMinor.measurementSystem.ToString();
                }
            }
            return measurementSystem;

        }
        /// <summary>
        /// Parses stored condition descriptors into item-specific pairs. Entries are separated by
        /// "?|?", fields within an entry by "||", and each field has the form key=value. Blank
        /// input returns null rather than an empty list. Entries whose name id is not recognised
        /// are dropped.
        /// </summary>
        internal static List<eBayAPIManager.ebaySvc.NameValueListType> DecodeConditionDescriptors(string conditionDescriptors)
        {
            if (string.IsNullOrWhiteSpace(conditionDescriptors))
            {
                return null;
            }
            // Example: "Name=27502||Value=275020" is one entry with two fields. It becomes the
            // pair Grade = "10".
            string[] allConDescriptors = conditionDescriptors.Split(new string[] { "?|?" }, StringSplitOptions.RemoveEmptyEntries);
            List<eBayAPIManager.ebaySvc.NameValueListType> list = new List<eBayAPIManager.ebaySvc.NameValueListType>();
            foreach (string description in allConDescriptors)
            {
                string[] couple = description.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                string theName = string.Empty;
                string theVal = string.Empty;
                string theaddinfo = string.Empty;
                foreach (string item in couple)
                {
                    // Empty pieces are dropped and only the second piece is read, so "Value=a=b"
                    // keeps just "a". A field with nothing after '=' yields only one piece.
                    string[] couple2 = item.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (couple2[0] == ConditionDescriptorDefinitionQualifierType.Name.ToString())
                    {
                        // Unlike the Value branch, this one has no length check, so a field
                        // written as "Name=" with nothing after it throws
                        // IndexOutOfRangeException.
                        theName = couple2[1];
                    }
                    else if (couple2[0] == ConditionDescriptorDefinitionQualifierType.Value.ToString())
                    {
                        theVal = couple2.Length > 1 ? couple2[1] : string.Empty;
                    }
                    else
                    {
                        // Any key other than Name or Value is taken as additional info. When there
                        // are several, the last one wins.
                        theaddinfo = couple2.Length > 1 ? couple2[1] : string.Empty;
                    }
                }

                // The pair is kept only when the name id maps to a known item-specific name.
                eBayAPIManager.ebaySvc.NameValueListType itemSpecifics = ConverToItemSpecific(theName, theVal, theaddinfo);
                if (itemSpecifics != null && !string.IsNullOrWhiteSpace(itemSpecifics.Name))
                {
                    list.Add(itemSpecifics);
                }
            }
            return list;
        }
        /// <summary>
        /// Maps one descriptor to an item-specific pair. The name id chooses both the label and how
        /// the value is read: ids 27501, 27502 and 40001 decode the value id through a lookup
        /// table, and 27503 uses the additional info text as it stands. Any other name id returns
        /// null.
        /// </summary>
        private static eBayAPIManager.ebaySvc.NameValueListType ConverToItemSpecific(string conditionDescriptorId, string conditionDescriptorValueId, string additionalInfo)
        {
            eBayAPIManager.ebaySvc.NameValueListType itemSpecific = null;
            string itemSpecificName = string.Empty;
            string itemSpecificValue = string.Empty;
            if (conditionDescriptorId == "27501")
            {
                itemSpecificName = "Professional Grader";
                itemSpecificValue = DecodeGrader(conditionDescriptorValueId);
            }
            if (conditionDescriptorId == "27502")
            {
                itemSpecificName = "Grade";
                itemSpecificValue = DecodeGrade(conditionDescriptorValueId);
            }
            if (conditionDescriptorId == "27503")
            {
                itemSpecificName = "Certification Number";
                itemSpecificValue = additionalInfo;
            }
            if (conditionDescriptorId == "40001")
            {
                itemSpecificName = "Card Condition";
                itemSpecificValue = DecodeCardCondition(conditionDescriptorValueId);
            }

            // A known name id whose value id is not in its table still produces a pair, with an
            // empty string as its value.
            if (!string.IsNullOrWhiteSpace(itemSpecificName))
            {
                itemSpecific = new eBayAPIManager.ebaySvc.NameValueListType { Name = itemSpecificName, Value = new string[] { itemSpecificValue } };
            }

            return itemSpecific;
        }
        /// <summary>
        /// Lookup table from a grader value id to its display label. Any id that is not listed,
        /// including null, gives an empty string.
        /// </summary>
        private static string DecodeGrader(string conditionDescriptorId)
        {
            string professionalGrader = string.Empty;
            switch (conditionDescriptorId)
            {
                case "275010":
                    professionalGrader = "Professional Sports Authenticator (PSA)";
                    break;
                case "275011":
                    professionalGrader = "Beckett Collectors Club Grading (BCCG)";
                    break;
                case "275012":
                    professionalGrader = "Beckett Vintage Grading (BVG)";
                    break;
                case "275013":
                    professionalGrader = "Beckett Grading Services (BGS)";
                    break;
                case "275014":
                    professionalGrader = "Certified Sports Guaranty (CSG)";
                    break;
                case "275016":
                    professionalGrader = "Sportscard Guaranty Corporation (SGC)";
                    break;
                case "275017":
                    professionalGrader = "K Sportscard Authentication (KSA)";
                    break;
                case "275018":
                    professionalGrader = "Gem Mint Authentication (GMA)";
                    break;
                case "275019":
                    professionalGrader = "Hybrid Grading Approach (HGA)";
                    break;
                case "2750110":
                    professionalGrader = "International Sports Authentication (ISA)";
                    break;
                case "2750112":
                    professionalGrader = "Gold Standard Grading (GSG)";
                    break;
                case "2750113":
                    professionalGrader = "Platin Grading Service (PGS)";
                    break;
                case "2750114":
                    professionalGrader = "MNT Grading (MNT)";
                    break;
                case "2750115":
                    professionalGrader = "Technical Authentication & Grading (TAG)";
                    break;
                case "2750116":
                    professionalGrader = "Rare Edition (Rare)";
                    break;
                case "2750117":
                    professionalGrader = "Revolution Card Grading (RCG)";
                    break;
                case "2750120":
                    professionalGrader = "Card Grading Australia (CGA)";
                    break;
                case "2750121":
                    professionalGrader = "Trading Card Grading (TCG)";
                    break;
                case "2750123":
                    professionalGrader = "Other";
                    break;
            }
            return professionalGrader;

        }
        /// <summary>
        /// Lookup table from a grade value id to its grade text, which runs from "10" down to "1"
        /// in half steps and then the "Authentic" variants. Any id that is not listed gives an
        /// empty string.
        /// </summary>
        private static string DecodeGrade(string conditionDescriptorId)
        {
            string grade = string.Empty;
            switch (conditionDescriptorId)
            {
                case "275020":
                    grade = "10";
                    break;
                case "275021":
                    grade = "9.5";
                    break;
                case "275022":
                    grade = "9";
                    break;
                case "275023":
                    grade = "8.5";
                    break;
                case "275024":
                    grade = "8";
                    break;
                case "275025":
                    grade = "7.5";
                    break;
                case "275026":
                    grade = "7";
                    break;
                case "275027":
                    grade = "6.5";
                    break;
                case "275028":
                    grade = "6";
                    break;
                case "275029":
                    grade = "5.5";
                    break;
                case "2750210":
                    grade = "5";
                    break;
                case "2750211":
                    grade = "4.5";
                    break;
                case "2750212":
                    grade = "4";
                    break;
                case "2750213":
                    grade = "3.5";
                    break;
                case "2750214":
                    grade = "3";
                    break;
                case "2750215":
                    grade = "2.5";
                    break;
                case "2750216":
                    grade = "2";
                    break;
                case "2750217":
                    grade = "1.5";
                    break;
                case "2750218":
                    grade = "1";
                    break;
                case "2750219":
                    grade = "Authentic";
                    break;
                case "2750220":
                    grade = "Authentic Altered";
                    break;
                case "2750221":
                    grade = "Authentic - Trimmed";
                    break;
                case "2750222":
                    grade = "Authentic - Colored";
                    break;
            }
            return grade;

        }
        /// <summary>
        /// Lookup table from a card-condition value id to its label. Ids that are not listed, such
        /// as 400014, give an empty string.
        /// </summary>
        private static string DecodeCardCondition(string conditionDescriptorValueId)
        {
            string cardCondition = string.Empty;
            switch (conditionDescriptorValueId)
            {
                case "400010":
                    cardCondition = "Near Mint or Better";
                    break;
                case "400011":
                    cardCondition = "Excellent";
                    break;
                case "400012":
                    cardCondition = "Very Good";
                    break;
                case "400013":
                    cardCondition = "Poor";
                    break;
                case "400015":
                    cardCondition = "Lightly Played (Excellent)";
                    break;
                case "400016":
                    cardCondition = "Moderately Played (Very Good)";
                    break;
                case "400017":
                    cardCondition = "Heavily Played (Poor)";
                    break;
            }
            return cardCondition;

        }

    }
}
