// Stand-in for the proxy generated from eBay's Shopping API WSDL (ShoppingInterface.wsdl, SOAP 1.1
// document/literal), which is not in the repository. 003 names only the client class and the
// base request and response types; it calls no operation.
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace eBayAPIManager.ShoppingService
{
    [WebServiceBinding(Name = "ShoppingBinding", Namespace = "urn:ebay:apis:eBLBaseComponents")]
    [XmlInclude(typeof(AbstractRequestType))]
    [XmlInclude(typeof(AbstractResponseType))]
    public partial class Shopping : SoapHttpClientProtocol
    {
        public Shopping()
        {
            this.Url = "https://open.api.ebay.com/shopping";
        }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AbstractRequestType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AbstractResponseType
    {
        public AckCodeType Ack { get; set; }
        [XmlIgnore] public bool AckSpecified { get; set; }

        [XmlElement("Errors")]
        public ErrorType[] Errors { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ErrorType
    {
        public string LongMessage { get; set; }

        public SeverityCodeType SeverityCode { get; set; }
        [XmlIgnore] public bool SeverityCodeSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AckCodeType
    {
        Success,
        Failure,
        Warning,
        PartialFailure,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum SeverityCodeType
    {
        Error,
        Warning,
        CustomCode
    }
}
