// Stand-in for the proxy generated from eBay's Product API WSDL (ProductService, SOA, SOAP 1.1
// document/literal), which is not in the repository. Only the operations, types and members that
// 003 uses, under the schema's own element names. Value.Item is the value's text choice, held as
// the string that 003 assigns to it.
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace eBayAPIManager.ProductService
{
    [WebServiceBinding(Name = "ProductServiceSOAPBinding", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    [XmlInclude(typeof(BaseServiceRequest))]
    [XmlInclude(typeof(BaseServiceResponse))]
    public partial class ProductService : SoapHttpClientProtocol
    {
        public ProductService()
        {
            this.Url = "https://svcs.ebay.com/services/marketplacecatalog/ProductService/v1";
        }

        [SoapDocumentMethod("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/findProducts", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("findProductsResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public FindProductsResponse findProducts([XmlElement(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] FindProductsRequest findProductsRequest)
        {
            object[] results = this.Invoke("findProducts", new object[] { findProductsRequest });
            // FindProductsResponse, FindCompatibilitiesBySpecificationResponse and
            // GetProductDetailsResponse declare no members in this stub, so each returned object
            // holds only ack and errorMessage. XmlSerializer drops the product and compatibility
            // data elements of the reply without error. eBay's generated proxy maps that data onto
            // members of these response types.
            return (FindProductsResponse)results[0];
        }

        [SoapDocumentMethod("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/findCompatibilitiesBySpecification", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("findCompatibilitiesBySpecificationResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public FindCompatibilitiesBySpecificationResponse findCompatibilitiesBySpecification([XmlElement(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] FindCompatibilitiesBySpecificationRequest findCompatibilitiesBySpecificationRequest)
        {
            object[] results = this.Invoke("findCompatibilitiesBySpecification", new object[] { findCompatibilitiesBySpecificationRequest });
            return (FindCompatibilitiesBySpecificationResponse)results[0];
        }

        [SoapDocumentMethod("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getProductDetails", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("getProductDetailsResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetProductDetailsResponse getProductDetails([XmlElement(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetProductDetailsRequest getProductDetailsRequest)
        {
            object[] results = this.Invoke("getProductDetails", new object[] { getProductDetailsRequest });
            return (GetProductDetailsResponse)results[0];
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
        /// Only ack and errorMessage are mapped here. Other elements of eBay's base response are
        /// skipped by XmlSerializer rather than read.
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
    public partial class FindProductsRequest : BaseServiceRequest
    {
        [XmlElement("productSearch")]
        public ProductRequest[] productSearch { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class FindProductsResponse : BaseServiceResponse
    {
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class ProductRequest
    {
        public string invocationId { get; set; }

        public string categoryId { get; set; }

        public string keywords { get; set; }

        [XmlElement("propertyFilter")]
        public PropertyValue[] propertyFilter { get; set; }

        [XmlElement("dataset")]
        public string[] dataset { get; set; }

        public PaginationInput paginationInput { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class PropertyValue
    {
        public string propertyName { get; set; }

        [XmlElement("value")]
        public Value[] value { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class Value
    {
        [XmlElement("text")]
        public string Item { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class PaginationInput
    {
        public int pageNumber { get; set; }
        [XmlIgnore] public bool pageNumberSpecified { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class FindCompatibilitiesBySpecificationRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }

        [XmlElement("specification")]
        public PropertyValue[] specification { get; set; }

        public PaginationInput paginationInput { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class FindCompatibilitiesBySpecificationResponse : BaseServiceResponse
    {
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductDetailsRequest : BaseServiceRequest
    {
        [XmlElement("productDetailsRequest")]
        public ProductDetailsRequestType[] productDetailsRequest { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductDetailsResponse : BaseServiceResponse
    {
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class ProductDetailsRequestType
    {
        public ProductIdentifier productIdentifier { get; set; }

        [XmlElement("dataset")]
        public string[] dataset { get; set; }
    }

    [XmlType(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class ProductIdentifier
    {
        public string ePID { get; set; }
    }
}
