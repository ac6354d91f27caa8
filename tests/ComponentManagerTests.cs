namespace Org.Mule.Api.Tests
{
  using System;
  using System.Collections.Generic;
  using Org.Mule.Api.Component;
  using Org.Mule.Api.Routing;
  using Xunit;

  public class ComponentManagerTests
  {
    private static readonly string SampleType = typeof(SampleComponent).FullName;

    [Fact]
    public void ExecutesAMethodBySignatureWithArgumentsFromTheMessage()
    {
      using (var router = new Router())
      using (var manager = new ComponentManager())
      {
        manager.Init(AppDomain.CurrentDomain.BaseDirectory, typeof(SampleComponent).Assembly.Location, true, router);
        var message = new MuleMessage { Arguments = new Dictionary<string, object> { { "name", "ann" }, { "times", "2" } } };

        var result = (MuleMessage)manager.Execute(null, SampleType, "Greet(System.String name, System.Int32 times)", message, false, router);

        Assert.Equal("hello ann hello ann", result.Payload);
      }
    }
  }
}
