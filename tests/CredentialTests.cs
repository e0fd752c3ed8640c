/*
 * Checks, for each of the four operations, which error code the service returns for a missing id,
 * a missing password, an unsupported wsVersion, an unknown customer and a wrong password.
 */
using Xunit;

[Collection("service")]
public class CredentialTests
{
    readonly ServiceFixture service;

    public CredentialTests(ServiceFixture service)
    {
        this.service = service;
    }

    [Theory]
    [InlineData("getProduct")]
    [InlineData("getProductSellable")]
    [InlineData("getProductDateModified")]
    [InlineData("getProductCloseOut")]
    public void CredentialsAndVersionAreCheckedBeforeAnyQuery(string operation)
    {
        Assert.Equal("110", service.Code(operation, ("wsVersion", "1.0.0")));
        Assert.Equal("105", service.Code(operation, ("wsVersion", "1.0.0"), ("id", "ACME01")));
        Assert.Equal("115", service.Code(operation, ("wsVersion", "2.0.0"), ("id", "ACME01"), ("password", "acme-pass")));
        // 100 and 105 are the statuses the iDB2 stub sets for an unknown customer and a wrong
        // password.
        Assert.Equal("100", service.Code(operation, ("wsVersion", "1.0.0"), ("id", "NOBODY"), ("password", "acme-pass")));
        Assert.Equal("105", service.Code(operation, ("wsVersion", "1.0.0"), ("id", "ACME01"), ("password", "beta-pass")));
    }
}
