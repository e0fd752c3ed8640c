/*
 * Calls getProduct and getProductSellable for parts in the test data. Checks how a Product and its
 * single ProductPart are filled from stored part rows, including parts with sparse details, and
 * which error codes come back for missing or unknown ids and unsupported requests.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;
using static ServiceFixture;

[Collection("service")]
public class ProductTests
{
    readonly ServiceFixture service;

    public ProductTests(ServiceFixture service)
    {
        this.service = service;
    }

    /// <summary>
    /// Values throws when the array element is missing, unlike Pairs in ProductListTests. An item
    /// that lacks the member gives a null entry.
    /// </summary>
    static string[] Values(XElement parent, string array, string member)
    {
        return parent.Element(Shared + array).Elements().Select(e => (string)e.Element(Shared + member)).ToArray();
    }

    [Fact]
    public void ProductIsBuiltFromItsPartRows()
    {
        var product = service.Call("getProduct", ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "acme-pass"),
            ("partId", "MUG-100")).Element(Shared + "Product");
        Assert.Equal("Mugs", (string)product.Element(Shared + "productId"));
        Assert.Equal("Ceramic Mug,Glossy,11 oz", (string)product.Element(Shared + "description"));
        Assert.Equal(new[] { "Mugs" }, Values(product, "ProductKeywordArray", "keyword"));
        Assert.Equal(new[] { "Coffee Mugs", "Travel Mugs" }, Values(product, "ProductCategoryArray", "subCategory"));
        Assert.Equal(new[] { "Mugs", "Mugs" }, Values(product, "ProductCategoryArray", "category"));
        // Marketing points without a pointType give null entries and are filtered out, so only
        // typed points are compared.
        Assert.Equal(new[] { "Specifications", "Misc1", "ProductionTime", "Packaging", "SafetySpecifications" },
            Values(product, "ProductMarketingPointArray", "pointType").Where(t => t != null));
        // The Z means lastChangeDate must reach the serializer as a UTC DateTime.
        Assert.Equal("2026-03-01T09:00:00Z", (string)product.Element(Shared + "lastChangeDate"));

        // Single asserts that asking by partId returns exactly one part, even though the Mugs
        // product also has MUG-200.
        var part = product.Element(Shared + "ProductPartArray").Elements(Shared + "ProductPart").Single();
        Assert.Equal("MUG-100", (string)part.Element(Shared + "partId"));
        Assert.Equal("Stoneware ceramic with a lead-free glaze, fired twice for a chip", (string)part.Element(Shared + "primaryMaterial"));
        Assert.Equal("10", (string)part.Element(Shared + "leadTime"));
        Assert.Equal("Cylinder", (string)part.Element(Shared + "shape"));
        Assert.Equal(new[] { "Red", "Blue" }, Values(part, "ColorArray", "colorName"));
        Assert.Equal(new[] { "36", "72" }, Values(part, "ShippingPackageArray", "quantity"));
        Assert.Equal(new[] { "12", "16" }, Values(part, "ShippingPackageArray", "height"));
        Assert.Equal(new[] { "8", "10" }, Values(part, "ShippingPackageArray", "depth"));
        // Weights are compared as decimals, so 27 and 27.00 both pass. The other numbers must
        // match as text.
        Assert.Equal(new[] { 27m, 54m }, Values(part, "ShippingPackageArray", "weight").Select(decimal.Parse));

        // getProduct without a partId gives 125, and an unknown partId gives 140.
        Assert.Equal("125", service.Code("getProduct", ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "acme-pass")));
        Assert.Equal("140", service.Code("getProduct", ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "acme-pass"),
            ("partId", "PEN-999")));
    }

    /// <summary>
    /// Returns the first ProductPart for the part, using ACME01's credentials. A response without a
    /// Product makes the chained Element calls throw.
    /// </summary>
    XElement Part(string partId)
    {
        return service.Call("getProduct", ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "acme-pass"), ("partId", partId))
            .Element(Shared + "Product").Element(Shared + "ProductPartArray").Element(Shared + "ProductPart");
    }

    [Fact]
    public void PartsWithFewDetailsAreStillBuilt()
    {
        // PEN-200 has a lead time range, colors with no "Color:" label and a blank second pack.
        var part = Part("PEN-200");
        Assert.Equal("3", (string)part.Element(Shared + "leadTime"));
        Assert.Equal(new[] { "Black", "Silver" }, Values(part, "ColorArray", "colorName"));
        Assert.Equal(new[] { "500" }, Values(part, "ShippingPackageArray", "quantity"));

        // PEN-100 has no production time, no colors and no packaging row.
        part = Part("PEN-100");
        // A part with no production time still has leadTime written, as 0.
        Assert.Equal("0", (string)part.Element(Shared + "leadTime"));
        // A part without colors still gets one ColorArray entry, named Request Options.
        Assert.Equal(new[] { "Request Options" }, Values(part, "ColorArray", "colorName"));
        Assert.Empty(Values(part, "ShippingPackageArray", "quantity"));
    }

    [Fact]
    public void SellablePartsAreFoundByProductOrPart()
    {
        var response = service.Call("getProductSellable", ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "acme-pass"),
            ("productId", "Mugs"), ("isSellable", "true"));
        Assert.Equal(new[] { "Mugs", "Mugs" }, Values(response, "ProductSellableArray", "productId"));
        // Part ids are sorted before comparing, so the test does not depend on the order the
        // service lists them in.
        Assert.Equal(new[] { "MUG-100", "MUG-200" }, Values(response, "ProductSellableArray", "partId").OrderBy(p => p));

        response = service.Call("getProductSellable", ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "acme-pass"),
            ("partId", "PEN-200"), ("isSellable", "true"));
        Assert.Equal(new[] { "Pens" }, Values(response, "ProductSellableArray", "productId"));
        Assert.Equal(new[] { "PEN-200" }, Values(response, "ProductSellableArray", "partId"));

        // isSellable false is refused with 125 and a fixed description, even with a valid partId.
        var error = service.Call("getProductSellable", ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "acme-pass"),
            ("partId", "PEN-200"), ("isSellable", "false")).Element(Shared + "ErrorMessage");
        Assert.Equal("125", (string)error.Element(Shared + "code"));
        Assert.Equal("Not Supported: Inactive Status is not Available", (string)error.Element(Shared + "description"));

        // Sending neither productId nor partId also gives 125, but with a different description.
        error = service.Call("getProductSellable", ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "acme-pass"),
            ("isSellable", "true")).Element(Shared + "ErrorMessage");
        Assert.Equal("125", (string)error.Element(Shared + "code"));
        Assert.Equal("Not Supported: productId or partId is Required", (string)error.Element(Shared + "description"));
    }
}
