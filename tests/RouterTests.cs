/*
 * Drives Router.Process end to end: a stub host message and a full-trust request for
 * SampleComponent go in. The tests check argument binding, the conversion of the host message's
 * scopes, the logger and instrumentation events, and that disposing the router disposes a cached
 * singleton.
 */
namespace Org.Mule.Api.Tests
{
  using System.Collections.Generic;
  using Org.Mule.Api.Dto;
  using Org.Mule.Api.Routing;
  using Xunit;

  public class RouterTests
  {
    private static ProcessRequest Request(string methodName, Dictionary<string, object> arguments)
    {
      return new ProcessRequest
      {
        ConnectorAssemblyFilePath = typeof(SampleComponent).Assembly.Location,
        TypeName = typeof(SampleComponent).FullName,
        MethodName = methodName,
        MethodArguments = arguments,
        FullTrust = true
      };
    }

    [Fact]
    public void RunsTheRequestedMethodOnTheHostMessageAndRaisesItsEvents()
    {
      var hostMessage = new org.mule.api.MuleMessage("two apples");
      hostMessage.setInboundProperty("source", "shop");
      // Order's page parameter is read from the query strings; the expected "next {3}, 4" shows
      // the value runs up to ", size=" and keeps its braces and comma.
      hostMessage.setInboundProperty("http.query.params", "{page=next {3}, 4, size=10}");
      var logs = new List<string>();
      var events = new List<InstrumentationEventArgs>();

      using (var router = new Router())
      {
        router.MessageLogged += (sender, e) => logs.Add(e.Message);
        router.InstrumentationFired += (sender, e) => events.Add(e);
        var request = Request("Order(System.String item, System.String page)", new Dictionary<string, object> { { "item", "apple" } });

        var result = (MuleMessage)router.Process(hostMessage, request, false).Result;

        Assert.Equal("apple on page next {3}, 4 for two apples from shop", result.Payload);
      }

      // The component's log reaches MessageLogged through MuleContext.Current and the router.
      Assert.Equal(new[] { "ordering apple" }, logs);
      // Router.FireEvent sends each event's enum value as its Id, so 0 to 3 means get-method begin
      // and end, then execute-method begin and end, in that order.
      Assert.Equal(new[] { 0, 1, 2, 3 }, events.ConvertAll(e => e.Id));
      Assert.Equal("Execute Method: Order", events[2].Message);
    }

    [Theory]
    [InlineData(new byte[] { 1, 2 }, new byte[] { 1, 2 })]
    [InlineData(12, "12")]
    public void TurnsTheHostMessageIntoAMuleMessage(object payload, object expected)
    {
      var hostMessage = new org.mule.api.MuleMessage(payload);
      // The int property comes back as "1", because every scope is carried as string values.
      hostMessage.setInboundProperty("in", 1);
      hostMessage.setOutboundProperty("out", "b");
      hostMessage.setSessionProperty("session", "c");
      hostMessage.setInvocationProperty("invocation", "d");

      MuleMessage result;
      using (var router = new Router())
      {
        result = (MuleMessage)router.Process(hostMessage, Request("Echo(Org.Mule.Api.MuleMessage message)", new Dictionary<string, object>()), false).Result;
      }

      Assert.Equal(expected, result.Payload);
      Assert.Equal("1", result.InboundProperties["in"]);
      Assert.Equal("b", result.OutboundProperties["out"]);
      Assert.Equal("c", result.SessionProperties["session"]);
      Assert.Equal("d", result.InvocationProperties["invocation"]);
      Assert.True(result.InboundProperties.IsReadOnly);
    }

    [Fact]
    public void DisposingTheRouterDisposesACachedSingleton()
    {
      var logs = new List<string>();
      using (var router = new Router())
      {
        router.MessageLogged += (sender, e) => logs.Add(e.Message);
        var request = Request("Greet(System.String name, System.Int32 times)", new Dictionary<string, object> { { "name", "ann" }, { "times", "1" } });
        // Passing true asks for a singleton, and the manager keeps the instance, so nothing is
        // logged until the router is disposed and its managers with it.
        router.Process(new org.mule.api.MuleMessage(string.Empty), request, true);
        Assert.Empty(logs);
      }

      Assert.Equal(new[] { "disposed" }, logs);
    }
  }
}
