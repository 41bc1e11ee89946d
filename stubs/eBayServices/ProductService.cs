// Stand-in for the proxy generated from eBay's Product API WSDL (ProductService, SOA, SOAP 1.1
// document/literal), which is not in the repository. Only the operations, types and members that
// 003 uses, under the schema's own element names.
namespace eBayAPIManager.ProductService
{
    [System.Web.Services.WebServiceBindingAttribute(Name = "ProductServiceSOAPBinding", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseServiceRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseServiceResponse))]
    public partial class ProductService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public ProductService()
        {
            this.Url = "https://svcs.ebay.com/services/marketplacecatalog/ProductService/v1";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/findProducts", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("findProductsResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public FindProductsResponse findProducts([System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] FindProductsRequest findProductsRequest)
        {
            object[] results = this.Invoke("findProducts", new object[] { findProductsRequest });
            return (FindProductsResponse)results[0];
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/findCompatibilitiesBySpecification", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("findCompatibilitiesBySpecificationResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public FindCompatibilitiesBySpecificationResponse findCompatibilitiesBySpecification([System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] FindCompatibilitiesBySpecificationRequest findCompatibilitiesBySpecificationRequest)
        {
            object[] results = this.Invoke("findCompatibilitiesBySpecification", new object[] { findCompatibilitiesBySpecificationRequest });
            return (FindCompatibilitiesBySpecificationResponse)results[0];
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.ebay.com/marketplace/marketplacecatalog/v1/services/getProductDetails", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("getProductDetailsResponse", Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
        public GetProductDetailsResponse getProductDetails([System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")] GetProductDetailsRequest getProductDetailsRequest)
        {
            object[] results = this.Invoke("getProductDetails", new object[] { getProductDetailsRequest });
            return (GetProductDetailsResponse)results[0];
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class BaseServiceRequest
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class BaseServiceResponse
    {
        public AckValue ack { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ackSpecified { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("error", IsNullable = false)]
        public ErrorData[] errorMessage { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class ErrorData
    {
        public ErrorSeverity severity { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool severitySpecified { get; set; }

        public string message { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public enum AckValue
    {
        Success,
        Warning,
        Failure,
        PartialFailure
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public enum ErrorSeverity
    {
        Error,
        Warning
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class FindProductsRequest : BaseServiceRequest
    {
        [System.Xml.Serialization.XmlElementAttribute("productSearch")]
        public ProductRequest[] productSearch { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class FindProductsResponse : BaseServiceResponse
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class ProductRequest
    {
        public string invocationId { get; set; }

        public string categoryId { get; set; }

        public string keywords { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("propertyFilter")]
        public PropertyValue[] propertyFilter { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("dataset")]
        public string[] dataset { get; set; }

        public PaginationInput paginationInput { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class PropertyValue
    {
        public string propertyName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("value")]
        public Value[] value { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class Value
    {
        [System.Xml.Serialization.XmlElementAttribute("text")]
        public string Item { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class PaginationInput
    {
        public int pageNumber { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pageNumberSpecified { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class FindCompatibilitiesBySpecificationRequest : BaseServiceRequest
    {
        public string categoryId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("specification")]
        public PropertyValue[] specification { get; set; }

        public PaginationInput paginationInput { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class FindCompatibilitiesBySpecificationResponse : BaseServiceResponse
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductDetailsRequest : BaseServiceRequest
    {
        [System.Xml.Serialization.XmlElementAttribute("productDetailsRequest")]
        public ProductDetailsRequestType[] productDetailsRequest { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class GetProductDetailsResponse : BaseServiceResponse
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class ProductDetailsRequestType
    {
        public ProductIdentifier productIdentifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("dataset")]
        public string[] dataset { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ebay.com/marketplace/marketplacecatalog/v1/services")]
    public partial class ProductIdentifier
    {
        public string ePID { get; set; }
    }
}
