/*
 * Checks that the devkit attributes normalise what they are given and that a MetadataObject
 * serialises to the expected JSON.
 */
namespace Org.Mule.Api.Tests
{
  using System.Reflection;
  using Newtonsoft.Json;
  using Org.Mule.Api.Devkit.Attributes;
  using Org.Mule.Api.Devkit.Metadata;
  using Xunit;

  public class DevkitTests
  {
    /// <summary>
    /// The class exists only to carry attributes; the " " and the nulls exercise their fallbacks.
    /// </summary>
    [Connector("MyConn", "My connector")]
    [ConnectorPackage(ConnectorCategory.Community, "1.0", MinMuleVersion = " ")]
    private class DecoratedConnector
    {
      [Summary(null)]
      [Default(null)]
      public string Host { get; set; }
    }

    [Fact]
    public void AttributesKeepTheirRulesWhenReadBack()
    {
      var type = typeof(DecoratedConnector);
      var host = type.GetProperty("Host");

      // The connector name comes back lower-cased, a blank MinMuleVersion comes back as "3.5.0",
      // and a null summary or default comes back as an empty string.
      Assert.Equal("myconn", type.GetCustomAttribute<ConnectorAttribute>().Name);
      Assert.Equal("3.5.0", type.GetCustomAttribute<ConnectorPackageAttribute>().MinMuleVersion);
      Assert.Equal(string.Empty, host.GetCustomAttribute<SummaryAttribute>().Summary);
      Assert.Equal(string.Empty, host.GetCustomAttribute<DefaultAttribute>().DefaultValue);
    }

    [Fact]
    public void AMetadataObjectIsSerializedWithItsTypeByNameAndNestedFields()
    {
      var metadata = new MetadataObject
      {
        Name = "order",
        MetadataType = MetadataType.Map,
        Fields = new[] { new MetadataObject { Name = "id", MetadataType = MetadataType.Integer } }
      };

      // The enum is written by name, and a nested object with no Fields writes null.
      Assert.Equal("{\"Name\":\"order\",\"MetadataType\":\"Map\",\"Fields\":[{\"Name\":\"id\",\"MetadataType\":\"Integer\",\"Fields\":null}]}", JsonConvert.SerializeObject(metadata));
    }
  }
}
