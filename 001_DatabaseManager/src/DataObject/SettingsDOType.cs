using eBayAPIManager.ebaySvc;

namespace DataObject
{
    /// <summary>
    /// One row of the Settings table: a named value, for one site or (SiteID null) for all.
    /// </summary>
    public class SettingsDOType
    {
        public SettingNameEnum SettingName { get; set; }

        public string SettingValue { get; set; }

        public SiteCodeType? SiteID { get; set; }
    }
}
