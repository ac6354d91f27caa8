/*
 * Runs SampleComponent methods through a ComponentManager, addressed by signature text, and checks
 * argument binding, result conversion, signature lookup, singleton caching and restart. Each test
 * gets a new Router and manager, set up in the constructor with full trust on the test assembly
 * and torn down in Dispose. Run gives the message the payload "in" and at most one argument.
 */
namespace Org.Mule.Api.Tests
{
  using System;
  using System.Collections.Generic;
  using Org.Mule.Api.Component;
  using Org.Mule.Api.Routing;
  using Xunit;

  public class ComponentManagerTests : IDisposable
  {
    private static readonly string SampleType = typeof(SampleComponent).FullName;
    private readonly Router router = new Router();
    private readonly ComponentManager manager = new ComponentManager();

    public ComponentManagerTests()
    {
      // The router serves as the logger and instrumentation target of calls in the loader domain.
      this.manager.Init(AppDomain.CurrentDomain.BaseDirectory, typeof(SampleComponent).Assembly.Location, true, this.router);
    }

    public void Dispose()
    {
      this.manager.Dispose();
      this.router.Dispose();
    }

    private MuleMessage Run(string methodName, string argumentName = null, object argument = null, bool isSingleton = false)
    {
      var message = new MuleMessage { Payload = "in" };
      if (argumentName != null)
      {
        message.Arguments.Add(argumentName, argument);
      }

      return (MuleMessage)this.manager.Execute(null, SampleType, methodName, message, isSingleton, this.router);
    }

    [Fact]
    public void ExecutesAMethodBySignatureWithArgumentsFromTheMessage()
    {
      // Both arguments are text, and "times" must become an int for Greet to repeat twice.
      var message = new MuleMessage { Arguments = new Dictionary<string, object> { { "name", "ann" }, { "times", "2" } } };

      var result = (MuleMessage)this.manager.Execute(null, SampleType, "Greet(System.String name, System.Int32 times)", message, false, this.router);

      Assert.Equal("hello ann hello ann", result.Payload);
    }

    /// <summary>
    /// The "_data_" row supplies every parameter from one JSON object, and the Twice row ignores
    /// the extra "m" key. Each Tag row leaves one parameter unset, so tag falls back to its default
    /// null ("none") or text gets nothing (":blue"). When takes a nullable enum from its name.
    /// </summary>
    [Theory]
    [InlineData("Greet(System.String name, System.Int32 times)", "_data_", "{\"name\":\"bo\",\"times\":2}", "hello bo hello bo")]
    [InlineData("Twice(System.Int32 n)", "n", "{\"n\":5,\"m\":1}", "10")]
    [InlineData("Describe(Org.Mule.Api.Tests.Purchase purchase)", "purchase", "{\"item\":\"pen\",\"Quantity\":2,\"data\":\"AQID\"}", "pen x2 [1,2,3]")]
    [InlineData("Root(System.Xml.XmlDocument document)", "document", "<!-- note --><order id=\"1\"/>", "order")]
    [InlineData("Tag(System.String text, System.Object tag)", "text", "a", "a:none")]
    [InlineData("Tag(System.String text, System.Object tag)", "tag", "blue", ":blue")]
    [InlineData("When(System.DayOfWeek day)", "day", "{\"day\":\"Friday\"}", "on Friday")]
    public void BindsArguments(string methodName, string argumentName, string argument, string expected)
    {
      Assert.Equal(expected, this.Run(methodName, argumentName, argument).Payload);
    }

    /// <summary>
    /// Wrap's only parameter has no default and no argument is given, unlike Tag's optional one.
    /// </summary>
    [Fact]
    public void AMissingParameterIsAnError()
    {
      var error = Assert.Throws<InvalidOperationException>(() => this.Run("Wrap(System.Object value)"));
      Assert.Equal("The expected parameter 'value' is missing.", error.Message);
    }

    /// <summary>
    /// Expected payloads: a returned MuleMessage replaces the message, byte arrays pass unchanged,
    /// an XmlDocument becomes its XML text, a Task&lt;int&gt; becomes its result as text, an object
    /// becomes camel-case JSON, and void gives null.
    /// </summary>
    [Theory]
    [InlineData("Replace()", "replaced")]
    [InlineData("Greet(System.String name)", "hi ")]
    [InlineData("Bytes()", new byte[] { 1, 2 })]
    [InlineData("Xml()", "<a><b /></a>")]
    [InlineData("Later()", "7")]
    [InlineData("Buy()", "{\"item\":\"pen\",\"quantity\":2,\"data\":null}")]
    [InlineData("Nothing()", null)]
    public void TurnsTheResultIntoThePayload(string methodName, object expected)
    {
      Assert.Equal(expected, this.Run(methodName).Payload);
    }

    [Fact]
    public void AnMsmqMessageGivesTheOutboundPropertiesAndItsBody()
    {
      var result = this.Run("Queue()");

      Assert.Equal("queued", result.Payload);
      // There are ten properties, one for each MsmqMessage property other than Body, with their
      // values as text, so true gives "True".
      Assert.Equal(10, result.OutboundProperties.Count);
      Assert.Equal("c-1", result.OutboundProperties["msmq.correlation.id"]);
      Assert.Equal("orders", result.OutboundProperties["msmq.label"]);
      Assert.Equal("3", result.OutboundProperties["msmq.priority"]);
      Assert.Equal("True", result.OutboundProperties["msmq.use.tracing"]);
    }

    [Fact]
    public void LooksUpAMethodBySignatureIgnoringCase()
    {
      Assert.Equal("hi ann", this.Run("greet(System.String name)", "name", "ann").Payload);
      // No Greet overload takes a single Int32, so the lookup fails with a plain Exception.
      var error = Assert.Throws<Exception>(() => this.Run("Greet(System.Int32 name)"));
      Assert.Equal("Error looking for method named Greet : The method name Greet doesn't exist", error.Message);
    }

    /// <summary>
    /// A singleton gives "2/1" on its second call, because it is the same instance with one Init;
    /// otherwise each call gets a new instance, initialised once.
    /// </summary>
    [Theory]
    [InlineData(true, "2/1")]
    [InlineData(false, "1/1")]
    public void ASingletonIsKeptAndInitialisedOnce(bool isSingleton, string secondCall)
    {
      this.Run("Next()", isSingleton: isSingleton);
      Assert.Equal(secondCall, this.Run("Next()", isSingleton: isSingleton).Payload);
    }

    [Fact]
    public void ConcurrentCallsOfASingletonShareItsMethodCache()
    {
      this.Run("Next()", isSingleton: true);
      for (int round = 0; round < 50; round++)
      {
        // Each round uses a signature text not seen before, so eight parallel calls meet it at
        // once; the test passes only if none of them throws.
        var methodName = "Greet(System.String name" + round + ")";
        System.Threading.Tasks.Parallel.For(0, 8, i => this.Run(methodName, isSingleton: true));
      }
    }

    [Fact]
    public void RestartEmptiesTheSingletonCacheAndUnloadsTheOldDomain()
    {
      var logs = new List<string>();
      this.router.MessageLogged += (sender, e) => logs.Add(e.Message);
      this.Run("Next()", isSingleton: true);
      var oldDomain = this.manager.LoaderDomain;

      this.manager.Restart();

      Assert.Equal(new[] { "disposed" }, logs);
      // Reading a property of an unloaded domain throws.
      Assert.ThrowsAny<Exception>(() => oldDomain.FriendlyName);
      Assert.Equal("1/1", this.Run("Next()", isSingleton: true).Payload);
    }
  }
}
