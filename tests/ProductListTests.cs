/*
 * Checks the two list operations against the test data: close-outs for one customer, and parts
 * changed since a timestamp for another. Results are compared as productId/partId pairs in
 * document order.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;
using static ServiceFixture;

[Collection("service")]
public class ProductListTests
{
    readonly ServiceFixture service;

    public ProductListTests(ServiceFixture service)
    {
        this.service = service;
    }

    static string[] Pairs(XElement response, string array)
    {
        // Because of the ?., Pairs returns null, not an empty array, when the response has no such
        // array element.
        return response.Element(Shared + array)?.Elements()
            .Select(e => (string)e.Element(Shared + "productId") + "/" + (string)e.Element(Shared + "partId")).ToArray();
    }

    [Fact]
    public void CloseOutListsClearancePartsByCategory()
    {
        var response = service.Call("getProductCloseOut", ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "acme-pass"));
        Assert.Null(response.Element(Shared + "ErrorMessage"));
        Assert.Equal(new[] { "Mugs/MUG-200", "Pens/PEN-100" }, Pairs(response, "ProductCloseOutArray"));
    }

    [Fact]
    public void DateModifiedListsPartsUpdatedSinceTheTimestamp()
    {
        var response = service.Call("getProductDateModified", ("wsVersion", "1.0.0"), ("id", "BETA02"), ("password", "beta-pass"),
            ("changeTimeStamp", "2026-05-01T00:00:00"));
        Assert.Equal(new[] { "Mugs/MUG-200", "Pens/PEN-200" }, Pairs(response, "ProductDateModifiedArray"));

        // Without changeTimeStamp, the service neither lists parts nor reports an error, and the
        // array element is left out.
        response = service.Call("getProductDateModified", ("wsVersion", "1.0.0"), ("id", "BETA02"), ("password", "beta-pass"));
        Assert.Null(response.Element(Shared + "ErrorMessage"));
        Assert.Null(Pairs(response, "ProductDateModifiedArray"));
    }
}
