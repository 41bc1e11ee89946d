// Stand-in for what eBay itself holds (the application's keys, the users and their tokens, each
// site's details, categories, category features and description templates, each seller's shipping
// discount profiles): the data file that a test or the example hands eBayServerStandIn at start. It
// is XML in eBay's namespace (urn:ebay:apis:eBLBaseComponents), and each section that eBay answers
// is written the way eBay's response writes it, so it is read with the proxy classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using eBayAPIManager.ebaySvc;

namespace eBayServer
{
    /// <summary>
    /// The data file: &lt;eBayServerData xmlns="urn:ebay:apis:eBLBaseComponents"&gt; with one
    /// Application, the User elements and the Site elements. The users' orders, feedback, messages,
    /// offers, account entries and store, and the catalog's products, go into new elements of
    /// UserDataType and of this type.
    /// </summary>
    [XmlRoot("eBayServerData", Namespace = eBayServerStandIn.eBayNamespace)]
    public class eBayServerDataType
    {
        public ApplicationDataType Application { get; set; }

        [XmlElement("User")]
        public List<UserDataType> Users { get; set; } = new List<UserDataType>();

        [XmlElement("Site")]
        public List<SiteDataType> Sites { get; set; } = new List<SiteDataType>();

        public static eBayServerDataType Load(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (eBayServerDataType)new XmlSerializer(typeof(eBayServerDataType)).Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// The application's keys, which the sign-in calls and the token endpoint check.
    /// </summary>
    [XmlType(Namespace = eBayServerStandIn.eBayNamespace)]
    public class ApplicationDataType
    {
        [XmlAttribute]
        public string AppId { get; set; }

        [XmlAttribute]
        public string DevId { get; set; }

        [XmlAttribute]
        public string CertId { get; set; }

        [XmlAttribute]
        public string RuName { get; set; }
    }

    /// <summary>
    /// An eBay user: the password the sign-in page takes, the Auth'n'Auth token and the OAuth tokens
    /// the user starts with (an access token without AccessTokenExpiresAt never expires).
    /// </summary>
    [XmlType(Namespace = eBayServerStandIn.eBayNamespace)]
    public class UserDataType
    {
        [XmlAttribute]
        public string UserID { get; set; }

        [XmlAttribute]
        public string Password { get; set; }

        [XmlAttribute]
        public string eBayAuthToken { get; set; }

        [XmlAttribute]
        public string AccessToken { get; set; }

        [XmlAttribute]
        public DateTime AccessTokenExpiresAt { get; set; } = DateTime.MaxValue;

        [XmlAttribute]
        public string RefreshToken { get; set; }

        /// <summary>
        /// As GetShippingDiscountProfiles answers them.
        /// </summary>
        public GetShippingDiscountProfilesResponseType ShippingDiscountProfiles { get; set; }
    }

    /// <summary>
    /// A site, found by its numeric ID (the calls' siteid).
    /// </summary>
    [XmlType(Namespace = eBayServerStandIn.eBayNamespace)]
    public class SiteDataType
    {
        [XmlAttribute]
        public SiteCodeType SiteID { get; set; }

        [XmlAttribute]
        public int ID { get; set; }

        /// <summary>
        /// All the sections GeteBayDetails can answer.
        /// </summary>
        public GeteBayDetailsResponseType eBayDetails { get; set; }

        public GetDescriptionTemplatesResponseType DescriptionTemplates { get; set; }

        [XmlElement("Category")]
        public List<CategoryDataType> Categories { get; set; } = new List<CategoryDataType>();

        /// <summary>
        /// The site's defaults and feature definitions, and the features that categories set.
        /// </summary>
        public GetCategoryFeaturesResponseType CategoryFeatures { get; set; }
    }

    /// <summary>
    /// A category of the site's tree, with the names of eBay's CategoryType; a top category has no
    /// CategoryParentID.
    /// </summary>
    [XmlType(Namespace = eBayServerStandIn.eBayNamespace)]
    public class CategoryDataType
    {
        [XmlAttribute]
        public string CategoryID { get; set; }

        [XmlAttribute]
        public string CategoryParentID { get; set; }

        [XmlAttribute]
        public string CategoryName { get; set; }

        [XmlAttribute]
        public bool LeafCategory { get; set; }
    }
}
