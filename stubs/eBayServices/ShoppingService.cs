// Stand-in for the proxy generated from eBay's Shopping API WSDL (ShoppingInterface.wsdl, SOAP 1.1
// document/literal), which is not in the repository. 003 names only the client class and the
// base request and response types; it calls no operation.
namespace eBayAPIManager.ShoppingService
{
    [System.Web.Services.WebServiceBindingAttribute(Name = "ShoppingBinding", Namespace = "urn:ebay:apis:eBLBaseComponents")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AbstractRequestType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AbstractResponseType))]
    public partial class Shopping : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public Shopping()
        {
            this.Url = "https://open.api.ebay.com/shopping";
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AbstractRequestType
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AbstractResponseType
    {
        public AckCodeType Ack { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AckSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Errors")]
        public ErrorType[] Errors { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ErrorType
    {
        public string LongMessage { get; set; }

        public SeverityCodeType SeverityCode { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SeverityCodeSpecified { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AckCodeType
    {
        Success,
        Failure,
        Warning,
        PartialFailure,
        CustomCode
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum SeverityCodeType
    {
        Error,
        Warning,
        CustomCode
    }
}
