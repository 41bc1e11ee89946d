/*
 * Holds one eBay detail entry by site, type and ID, with its description, extra info, version and
 * update time; SiteID is a plain string.
 */
using System;

namespace DataObject
{
    public class eBayDetailsDOType
    {
        public string SiteID { get; set; }
        public string DetailType { get; set; }
        public string DetailID { get; set; }
        public string Description { get; set; }
        public string ExtraInfo { get; set; }
        public string Version { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}
