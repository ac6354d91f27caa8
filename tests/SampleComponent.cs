namespace Org.Mule.Api.Tests
{
  using System;
  using System.Linq;

  /// <summary>
  /// A component as a user of the bridge writes it; the tests run it in the loader domain.
  /// </summary>
  public class SampleComponent : IDisposable
  {
    public string Greet(string name, int times)
    {
      return string.Join(" ", Enumerable.Repeat("hello " + name, times));
    }

    public string Order(string item, [MuleMessage(From = MessagePart.Qstr)] string page)
    {
      var message = MuleContext.Current.Message;
      MuleContext.Current.Logger.Log("ordering " + item);
      return string.Format("{0} on page {1} for {2} from {3}", item, page, message.Payload, message.InboundProperties["source"]);
    }

    public void Dispose()
    {
      MuleContext.Current.Logger.Log("disposed");
    }
  }
}
