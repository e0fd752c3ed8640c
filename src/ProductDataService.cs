/*
 * Describes the wire format of a SOAP product data service with four operations, each mapping a
 * request message to a response message that carries either result data or an ErrorMessage.
 * Message contracts put each wrapper element in the Service namespace, and every member beneath
 * it, nested types included, in the Shared namespace. All types go through XmlSerializer. Public
 * fields are written in declaration order, value-type fields are always written, and null
 * reference fields and arrays are left out.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace PromoStandards.ProductDataService.Contract.v1
{
    /// <summary>
    /// The two namespace URIs must match the ones clients send exactly, as ServiceFixture does. If
    /// they differ, incoming elements no longer bind to these members.
    /// </summary>
    static class Ns
    {
        public const string Service = "http://www.promostandards.org/WSDL/ProductDataService/1.0.0/";
        public const string Shared = "http://www.promostandards.org/WSDL/ProductDataService/1.0.0/SharedObjects/";
    }

    /// <summary>
    /// WCF dispatches each request by its SOAPAction header. Each Action here is the bare operation
    /// name, so clients must send, for example, "getProduct" as the action.
    /// </summary>
    [ServiceContract(Namespace = Ns.Service)]
    [XmlSerializerFormat]
    public interface ProductDataService
    {
        // Mono reads XmlSerializerFormat from the operation only, and a part's namespace from XmlElement or XmlArray.
        [OperationContract(Action = "getProduct")]
        [XmlSerializerFormat]
        GetProductResponse getProduct(GetProductRequest request);

        [OperationContract(Action = "getProductSellable")]
        [XmlSerializerFormat]
        GetProductSellableResponse getProductSellable(GetProductSellableRequest request);

        [OperationContract(Action = "getProductDateModified")]
        [XmlSerializerFormat]
        GetProductDateModifiedResponse getProductDateModified(GetProductDateModifiedRequest request);

        [OperationContract(Action = "getProductCloseOut")]
        [XmlSerializerFormat]
        GetProductCloseOutResponse getProductCloseOut(GetProductCloseOutRequest request);
    }

    /// <summary>
    /// Order fixes the element sequence, and every request starts with wsVersion, id and password.
    /// A member missing from the request keeps its default, which is null for these strings.
    /// </summary>
    [MessageContract(WrapperName = "GetProductRequest", WrapperNamespace = Ns.Service)]
    public class GetProductRequest
    {
        [MessageBodyMember(Namespace = Ns.Shared, Order = 0), XmlElement(Namespace = Ns.Shared)] public string wsVersion;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 1), XmlElement(Namespace = Ns.Shared)] public string id;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 2), XmlElement(Namespace = Ns.Shared)] public string password;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 3), XmlElement(Namespace = Ns.Shared)] public string partId;
    }

    [MessageContract(WrapperName = "GetProductResponse", WrapperNamespace = Ns.Service)]
    public class GetProductResponse
    {
        [MessageBodyMember(Namespace = Ns.Shared, Order = 0), XmlElement(Namespace = Ns.Shared)] public Product Product;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 1), XmlElement(Namespace = Ns.Shared)] public ErrorMessage ErrorMessage;
    }

    [MessageContract(WrapperName = "GetProductSellableRequest", WrapperNamespace = Ns.Service)]
    public class GetProductSellableRequest
    {
        [MessageBodyMember(Namespace = Ns.Shared, Order = 0), XmlElement(Namespace = Ns.Shared)] public string wsVersion;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 1), XmlElement(Namespace = Ns.Shared)] public string id;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 2), XmlElement(Namespace = Ns.Shared)] public string password;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 3), XmlElement(Namespace = Ns.Shared)] public string productId;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 4), XmlElement(Namespace = Ns.Shared)] public string partId;
        /// <summary>
        /// isSellable is a plain bool, so a request that leaves it out reads as false, the same as
        /// an explicit false.
        /// </summary>
        [MessageBodyMember(Namespace = Ns.Shared, Order = 5), XmlElement(Namespace = Ns.Shared)] public bool isSellable;
    }

    [MessageContract(WrapperName = "GetProductSellableResponse", WrapperNamespace = Ns.Service)]
    public class GetProductSellableResponse
    {
        /// <summary>
        /// XmlArray writes a ProductSellableArray wrapper with one ProductSellable element per
        /// item. A null array leaves the wrapper out entirely, and the tests check that absence.
        /// </summary>
        [MessageBodyMember(Namespace = Ns.Shared, Order = 0), XmlArray(Namespace = Ns.Shared), XmlArrayItem(Namespace = Ns.Shared)] public ProductSellable[] ProductSellableArray;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 1), XmlElement(Namespace = Ns.Shared)] public ErrorMessage ErrorMessage;
    }

    [MessageContract(WrapperName = "GetProductDateModifiedRequest", WrapperNamespace = Ns.Service)]
    public class GetProductDateModifiedRequest
    {
        [MessageBodyMember(Namespace = Ns.Shared, Order = 0), XmlElement(Namespace = Ns.Shared)] public string wsVersion;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 1), XmlElement(Namespace = Ns.Shared)] public string id;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 2), XmlElement(Namespace = Ns.Shared)] public string password;
        /// <summary>
        /// Nullable, so a request without changeTimeStamp gives null rather than DateTime.MinValue
        /// and can be told apart from a real timestamp.
        /// </summary>
        [MessageBodyMember(Namespace = Ns.Shared, Order = 3), XmlElement(Namespace = Ns.Shared)] public DateTime? changeTimeStamp;
    }

    [MessageContract(WrapperName = "GetProductDateModifiedResponse", WrapperNamespace = Ns.Service)]
    public class GetProductDateModifiedResponse
    {
        [MessageBodyMember(Namespace = Ns.Shared, Order = 0), XmlArray(Namespace = Ns.Shared), XmlArrayItem(Namespace = Ns.Shared)] public ProductDateModified[] ProductDateModifiedArray;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 1), XmlElement(Namespace = Ns.Shared)] public ErrorMessage ErrorMessage;
    }

    [MessageContract(WrapperName = "GetProductCloseOutRequest", WrapperNamespace = Ns.Service)]
    public class GetProductCloseOutRequest
    {
        [MessageBodyMember(Namespace = Ns.Shared, Order = 0), XmlElement(Namespace = Ns.Shared)] public string wsVersion;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 1), XmlElement(Namespace = Ns.Shared)] public string id;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 2), XmlElement(Namespace = Ns.Shared)] public string password;
    }

    [MessageContract(WrapperName = "GetProductCloseOutResponse", WrapperNamespace = Ns.Service)]
    public class GetProductCloseOutResponse
    {
        [MessageBodyMember(Namespace = Ns.Shared, Order = 0), XmlArray(Namespace = Ns.Shared), XmlArrayItem(Namespace = Ns.Shared)] public ProductCloseOut[] ProductCloseOutArray;
        [MessageBodyMember(Namespace = Ns.Shared, Order = 1), XmlElement(Namespace = Ns.Shared)] public ErrorMessage ErrorMessage;
    }

    /// <summary>
    /// code is an int on the wire, and the tests read it back as text such as "105".
    /// </summary>
    [XmlType(Namespace = Ns.Shared)]
    public class ErrorMessage
    {
        public int code;
        public string description;
    }

    /// <summary>
    /// Arrays without XmlArrayItem hold items named after their type, for example
    /// ProductKeywordArray/ProductKeyword.
    /// </summary>
    [XmlType(Namespace = Ns.Shared)]
    public class Product
    {
        public string productId;
        public string productName;
        public string description;
        public ProductMarketingPoint[] ProductMarketingPointArray;
        public ProductKeyword[] ProductKeywordArray;
        public string productBrand;
        /// <summary>
        /// The bool, int and DateTime fields are always written, even when never set, because they
        /// are value types.
        /// </summary>
        public bool export;
        public ProductCategory[] ProductCategoryArray;
        public bool isCloseout;
        public string lineName;
        public bool isCaution;
        /// <summary>
        /// XmlSerializer writes a Utc DateTime with a trailing Z, an Unspecified one without a zone
        /// and a Local one with an offset. The tests expect the Z form.
        /// </summary>
        public DateTime lastChangeDate;
        /// <summary>
        /// Items are named ProductPart rather than the type name ProductProductPart, and the tests
        /// look up ProductPart elements.
        /// </summary>
        [XmlArrayItem("ProductPart")] public ProductProductPart[] ProductPartArray;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class ProductProductPart
    {
        public string partId;
        public string description;
        public countryOfOrigin countryOfOrigin;
        public bool isCloseout;
        public bool isCaution;
        public bool isOnDemand;
        public bool isHazmat;
        public bool isRushService;
        public string primaryMaterial;
        public string shape;
        /// <summary>
        /// An unset lead time is written as 0.
        /// </summary>
        public int leadTime;
        public Color[] ColorArray;
        public ShippingPackage[] ShippingPackageArray;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class ProductMarketingPoint
    {
        public string pointType;
        public string pointCopy;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class ProductKeyword
    {
        public string keyword;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class ProductCategory
    {
        public string category;
        public string subCategory;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class Color
    {
        public string colorName;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class ShippingPackage
    {
        public string packageType;
        public string description;
        /// <summary>
        /// A decimal keeps its scale when serialized, so the same weight can appear as 27 or 27.00,
        /// depending on how the value was built.
        /// </summary>
        public decimal quantity;
        public dimensionUom dimensionUom;
        public decimal depth;
        public decimal height;
        public decimal width;
        public weightUom weightUom;
        public decimal weight;
    }

    /// <summary>
    /// ProductSellable, ProductDateModified and ProductCloseOut have the same fields but stay
    /// separate types because each array item's element name comes from its type name.
    /// </summary>
    [XmlType(Namespace = Ns.Shared)]
    public class ProductSellable
    {
        public string productId;
        public string partId;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class ProductDateModified
    {
        public string productId;
        public string partId;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class ProductCloseOut
    {
        public string productId;
        public string partId;
    }

    /// <summary>
    /// Each of these enums has a single member, and XmlSerializer writes the member name. Every
    /// package and part therefore states IN, LB and US.
    /// </summary>
    [XmlType(Namespace = Ns.Shared)]
    public enum dimensionUom { IN }

    [XmlType(Namespace = Ns.Shared)]
    public enum weightUom { LB }

    [XmlType(Namespace = Ns.Shared)]
    public enum countryOfOrigin { US }
}
