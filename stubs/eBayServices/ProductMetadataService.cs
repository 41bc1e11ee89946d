// Stand-in for the proxy generated from eBay's Product Metadata API WSDL (ProductMetadataService,
// SOA, SOAP 1.1 document/literal), which is not in the repository. Only the operations, types and
// members that 003 uses, under the schema's own element names.
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace eBayAPIManager.ProductMetadataService
{
    [WebServiceBinding(Name = "ProductMetadataServiceSOAPBinding", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    [XmlInclude(typeof(BaseServiceRequest))]
    [XmlInclude(typeof(BaseServiceResponse))]
    public partial class ProductMetadataService : SoapHttpClientProtocol
    {
        public ProductMetadataService()
        {
            this.Url = "https://svcs.ebay.com/services/marketplacecatalog/ProductMetadataService/v1";
        }

        [SoapDocumentMethod("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getCompatibilitySearchDataVersion", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("getCompatibilitySearchDataVersionResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetProductSearchDataVersionResponse getCompatibilitySearchDataVersion([XmlElement(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetProductSearchDataVersionRequest getCompatibilitySearchDataVersionRequest)
        {
            object[] results = this.Invoke("getCompatibilitySearchDataVersion", new object[] { getCompatibilitySearchDataVersionRequest });
            // The response type cast here declares no members of its own, so after deserialization
            // the object holds only ack, its Specified flag and errorMessage. XmlSerializer skips
            // every other element of the reply without error. eBay's generated proxy declares
            // members for the data that this and the other two compatibility responses carry.
            return (GetProductSearchDataVersionResponse)results[0];
        }

        [SoapDocumentMethod("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getCompatibilitySearchNames", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("getCompatibilitySearchNamesResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetProductSearchNamesResponse getCompatibilitySearchNames([XmlElement(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetCompatibilitySearchNamesRequest getCompatibilitySearchNamesRequest)
        {
            object[] results = this.Invoke("getCompatibilitySearchNames", new object[] { getCompatibilitySearchNamesRequest });
            return (GetProductSearchNamesResponse)results[0];
        }

        [SoapDocumentMethod("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getCompatibilitySearchValuesBulk", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("getCompatibilitySearchValuesBulkResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetCompatibilitySearchValuesBulkResponse getCompatibilitySearchValuesBulk([XmlElement(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetProductSearchValuesBulkRequest getCompatibilitySearchValuesBulkRequest)
        {
            object[] results = this.Invoke("getCompatibilitySearchValuesBulk", new object[] { getCompatibilitySearchValuesBulkRequest });
            return (GetCompatibilitySearchValuesBulkResponse)results[0];
        }

        [SoapDocumentMethod("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getProductSearchNames", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("getProductSearchNamesResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetProductSearchNamesResponse getProductSearchNames([XmlElement(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetProductSearchNamesRequest getProductSearchNamesRequest)
        {
            object[] results = this.Invoke("getProductSearchNames", new object[] { getProductSearchNamesRequest });
            return (GetProductSearchNamesResponse)results[0];
        }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class BaseServiceRequest
    {
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class BaseServiceResponse
    {
        /// <summary>
        /// Only ack and errorMessage are mapped on responses in this stub. Elements of eBay's base
        /// response that are not declared here are skipped by XmlSerializer instead of being read.
        /// </summary>
        public AckValue ack { get; set; }
        [XmlIgnore] public bool ackSpecified { get; set; }

        [XmlArrayItem("error", IsNullable = false)]
        public ErrorData[] errorMessage { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class ErrorData
    {
        public ErrorSeverity severity { get; set; }
        [XmlIgnore] public bool severitySpecified { get; set; }

        public string message { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public enum AckValue
    {
        Success,
        Warning,
        Failure,
        PartialFailure
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public enum ErrorSeverity
    {
        Error,
        Warning
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchDataVersionRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchDataVersionResponse : BaseServiceResponse
    {
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetCompatibilitySearchNamesRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }

        [XmlElement("dataset")]
        public string[] dataset { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchNamesRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }

        [XmlElement("dataset")]
        public string[] dataset { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchNamesResponse : BaseServiceResponse
    {
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductSearchValuesBulkRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }

        [XmlElement("propertyName")]
        public string[] propertyName { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetCompatibilitySearchValuesBulkResponse : BaseServiceResponse
    {
    }
}
