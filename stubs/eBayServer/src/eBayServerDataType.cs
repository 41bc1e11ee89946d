// Stand-in for what eBay itself holds (the application's keys, the users and their tokens, each
// site's details, categories, category features and description templates, each seller's shipping
// discount profiles, orders, best offers, feedback, messages, account entries, store, preferences,
// business policies and feed task results, the catalog's products and compatibilities): the data file that a test or the example hands eBayServerStandIn at start. It
// is XML in eBay's namespace (urn:ebay:apis:eBLBaseComponents), and each section that eBay answers
// is written the way eBay's response writes it, so it is read with the proxy classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using eBayAPIManager.ebaySvc;
using eBayAPIManager.SellerProfilesManagementService;

namespace eBayServer
{
    /// <summary>
    /// The data file: &lt;eBayServerData xmlns="urn:ebay:apis:eBLBaseComponents"&gt; with one
    /// Application, the User elements, the Site elements and the catalog (Product and Compatibility
    /// elements).
    /// </summary>
    [XmlRoot("eBayServerData", Namespace = eBayServerStandIn.eBayNamespace)]
    public class eBayServerDataType
    {
        public ApplicationDataType Application { get; set; }

        [XmlElement("User")]
        public List<UserDataType> Users { get; set; } = new List<UserDataType>();

        [XmlElement("Site")]
        public List<SiteDataType> Sites { get; set; } = new List<SiteDataType>();

        [XmlElement("Product")]
        public List<CatalogProductDataType> Products { get; set; } = new List<CatalogProductDataType>();

        [XmlElement("Compatibility")]
        public List<CompatibilityDataType> Compatibilities { get; set; } = new List<CompatibilityDataType>();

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

        /// <summary>
        /// What GetUser tells of the user (UserID aside); Email and BuyerInfo only to the user and
        /// to a seller the user bought from.
        /// </summary>
        public UserType Details { get; set; }

        public GetUserPreferencesResponseType Preferences { get; set; }

        public StoreType Store { get; set; }

        /// <summary>
        /// The seller's orders, each with its transactions (line items); an order's modification
        /// time is its CheckoutStatus.LastModifiedTime.
        /// </summary>
        [XmlElement("Order")]
        public List<OrderType> Orders { get; set; } = new List<OrderType>();

        /// <summary>
        /// The best offers buyers made on the seller's items, by item.
        /// </summary>
        [XmlElement("ItemBestOffers")]
        public List<ItemBestOffersType> BestOffers { get; set; } = new List<ItemBestOffersType>();

        [XmlElement("FeedbackReceived")]
        public List<FeedbackDetailType> FeedbackReceived { get; set; } = new List<FeedbackDetailType>();

        [XmlElement("FeedbackLeft")]
        public List<FeedbackDetailType> FeedbackLeft { get; set; } = new List<FeedbackDetailType>();

        [XmlElement("Message")]
        public List<MyMessagesMessageType> Messages { get; set; } = new List<MyMessagesMessageType>();

        [XmlElement("AccountEntry")]
        public List<AccountEntryType> AccountEntries { get; set; } = new List<AccountEntryType>();

        /// <summary>
        /// The seller's business policies, as getSellerProfiles answers them (in that service's
        /// namespace).
        /// </summary>
        public GetSellerProfilesResponse SellerProfiles { get; set; }

        [XmlElement("FeedTask")]
        public List<FeedTaskDataType> FeedTasks { get; set; } = new List<FeedTaskDataType>();
    }

    /// <summary>
    /// A Sell Feed task of the user's, with the result file it produced.
    /// </summary>
    [XmlType(Namespace = eBayServerStandIn.eBayNamespace)]
    public class FeedTaskDataType
    {
        [XmlAttribute]
        public string TaskId { get; set; }

        [XmlAttribute]
        public string FileName { get; set; }

        [XmlText]
        public string Content { get; set; }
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
        /// The REST APIs' name of the site (X-EBAY-C-MARKETPLACE-ID), for example EBAY_US. Its
        /// category tree's id is the site's ID.
        /// </summary>
        [XmlAttribute]
        public string MarketplaceId { get; set; }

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

        /// <summary>
        /// The item aspects (item specifics) of a leaf category.
        /// </summary>
        [XmlElement("Aspect")]
        public List<AspectDataType> Aspects { get; set; } = new List<AspectDataType>();
    }

    /// <summary>
    /// An item aspect with the Taxonomy API's names: Mode FREE_TEXT or SELECTION_ONLY, Cardinality
    /// SINGLE or MULTI, and its values.
    /// </summary>
    [XmlType(Namespace = eBayServerStandIn.eBayNamespace)]
    public class AspectDataType
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public bool Required { get; set; }

        [XmlAttribute]
        public string Mode { get; set; } = "FREE_TEXT";

        [XmlAttribute]
        public string Cardinality { get; set; } = "SINGLE";

        [XmlElement("Value")]
        public List<string> Values { get; set; } = new List<string>();
    }

    /// <summary>
    /// A catalog product, with its properties (Brand, MPN, ...).
    /// </summary>
    [XmlType(Namespace = eBayServerStandIn.eBayNamespace)]
    public class CatalogProductDataType
    {
        [XmlAttribute]
        public string ePID { get; set; }

        [XmlAttribute]
        public string CategoryID { get; set; }

        [XmlAttribute]
        public string Title { get; set; }

        [XmlElement("Property")]
        public List<NameValuePairType> Properties { get; set; } = new List<NameValuePairType>();
    }

    /// <summary>
    /// One thing that parts of the category fit (a vehicle: Make, Model, Year, ...), as the
    /// compatibility search names and values of the category; DataVersion is the version of the
    /// category's compatibility data.
    /// </summary>
    [XmlType(Namespace = eBayServerStandIn.eBayNamespace)]
    public class CompatibilityDataType
    {
        [XmlAttribute]
        public string CategoryID { get; set; }

        [XmlAttribute]
        public string DataVersion { get; set; }

        [XmlElement("Property")]
        public List<NameValuePairType> Properties { get; set; } = new List<NameValuePairType>();
    }
}
