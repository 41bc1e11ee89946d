/*
 * Checks BLManagerXXX's static text and URL helpers, which need no database. They parse custom
 * field lines, cut the template description out of an eBay description, strip another tool's
 * powered-by banner, rewrite picture URLs and choose a measurement system. Each helper gets
 * literal input, with null passed as the last argument where one is taken, so the results depend
 * only on the text.
 */
using System;
using DatabaseManager;
using eBayAPIManager.ebaySvc;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// The 001 jobs that need no database: BLManagerXXX's text and URL helpers.
    /// </summary>
    public class BLManagerTests
    {
        [Fact]
        public void CustomFieldsAreMappedByNameOnTheFirstEqualsSign()
        {
            // Each line is split on its first '=' only. A line with no '=' is skipped, and "Size="
            // maps to an empty value.
            var map = BLManagerXXX.CreateMapOfCustomFieldValuesByName("Color=Red=Dark" + Environment.NewLine + "no pair" + Environment.NewLine + "Size=");

            Assert.Equal(2, map.Count);
            Assert.Equal("Red=Dark", map["Color"]);
            Assert.Equal("", map["Size"]);
            // Whitespace-only input gives an empty map.
            Assert.Empty(BLManagerXXX.CreateMapOfCustomFieldValuesByName("  "));
        }

        [Fact]
        public void CustomFieldsWithARepeatedNameThrow()
        {
            // A repeated name throws rather than keeping either value.
            Assert.Throws<ArgumentException>(() => BLManagerXXX.CreateMapOfCustomFieldValuesByName("A=1" + Environment.NewLine + "A=2"));
        }

        [Fact]
        public void TheTemplateDescriptionIsCutOutOfTheEBayDescription()
        {
            // The Description tag comments inside the Begin/End Description block mark that a
            // template was used. Only the text between those tag comments is returned.
            string ebay = "head<!-- Begin Description -->x<!-- BeginTag:Description -->Body<!-- EndTag:Description -->y<!-- End Description -->tail";

            string description = BLManagerXXX.ExtractWLDescriptionFromeBayDescription(ebay, out bool adTemplateWasUsed, null);

            Assert.True(adTemplateWasUsed);
            Assert.Equal("Body", description);
        }

        [Fact]
        public void WithoutTemplateTagsTheWholeEBayDescriptionIsKept()
        {
            string ebay = "head<!-- Begin Description -->Body<!-- End Description -->tail";

            string description = BLManagerXXX.ExtractWLDescriptionFromeBayDescription(ebay, out bool adTemplateWasUsed, null);

            Assert.False(adTemplateWasUsed);
            // Without the tag comments, the whole input is returned unchanged, with head and tail
            // included.
            Assert.Equal(ebay, description);
        }

        [Fact]
        public void PoweredByBannersOfOtherListingToolsAreRemoved()
        {
            string banner = "<a href=\"http://www.sixbitsoftware.com\" target=\"_blank\">SixBit eCommerce Solution</a>";

            // Both the banner link and its version comment are cut out, and logoFound stays false
            // for this banner.
            string description = BLManagerXXX.RemovePoweredByBanners("Nice item." + banner + "<!-- Version: SixBit 2.0 --> Ships fast.", out bool logoFound, null);

            Assert.Equal("Nice item. Ships fast.", description);
            Assert.False(logoFound);
        }

        [Fact]
        public void PictureUrlsAskForTheLargeSizeAndGiveTheExtension()
        {
            // The size code $_12 becomes $_57 and the query string is dropped. The extension is
            // read from the file name.
            string url = BLManagerXXX.GetPictureURLToDownloadFrom("http://i.example/00/s/ODAw/z/ab/$_12.JPG?set_id=8800005007", out string extension);

            Assert.Equal("http://i.example/00/s/ODAw/z/ab/$_57.JPG", url);
            Assert.Equal("JPG", extension);
            // A URL without the $_ size pattern is returned unchanged, and its extension is still
            // given.
            Assert.Equal("http://i.example/a.png", BLManagerXXX.GetPictureURLToDownloadFrom("http://i.example/a.png", out extension));
            Assert.Equal("png", extension);
        }

        [Fact]
        public void TheMeasurementSystemFollowsTheSiteUnlessThePackageSaysOtherwise()
        {
            // With no package details, the site decides: US gives English and UK gives Metric.
            Assert.Equal("English", BLManagerXXX.InferMeasurementSystem(new ItemType { Site = SiteCodeType.US }));
            Assert.Equal("Metric", BLManagerXXX.InferMeasurementSystem(new ItemType { Site = SiteCodeType.UK }));

            var item = new ItemType
            {
                Site = SiteCodeType.UK,
                ShippingPackageDetails = new ShipPackageDetailsType { MeasurementUnit = MeasurementSystemCodeType.English, MeasurementUnitSpecified = true }
            };
            // A package unit marked as specified overrides the site's default.
            Assert.Equal("English", BLManagerXXX.InferMeasurementSystem(item));
        }
    }
}
