/*
 * Links one picture, by remote URL and local path, to a variation value of an eBay listing, with
 * its upload time in seconds and the item title.
 */
namespace DataObject
{
    public class ListingVariationPicturesDOType : Common.DataObject.BaseDOType
    {
        public string EBayItemID { get; set; }
        public string VariationSpecificValue { get; set; }
        public string PictureURL { get; set; }
        public string LocalPicturePath { get; set; }
        public long PictureID { get; set; }
        public decimal? UploadTimeInSecs { get; set; }
        public string ItemTitle { get; set; }
    }
}
