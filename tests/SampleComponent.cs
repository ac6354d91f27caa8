/*
 * A test component with a method for each binding and result case. Init and Next keep per-instance
 * counters, so a caller can tell whether an instance was reused and how often it was initialised.
 * Order and Dispose reach the call's message and logger through MuleContext.Current, so they need
 * it to be set.
 */
namespace Org.Mule.Api.Tests
{
  using System;
  using System.Linq;
  using System.Threading.Tasks;
  using System.Xml;

  /// <summary>
  /// A component as a user of the bridge writes it; the tests run it in the loader domain.
  /// </summary>
  public class SampleComponent : IPreInit, IDisposable
  {
    private int inits;
    private int calls;

    public void Init()
    {
      this.inits++;
    }

    /// <summary>
    /// Counts the calls on this instance and the times it was initialised.
    /// </summary>
    public string Next()
    {
      // Because of the pre-increment, the first call on a fresh, once-initialised instance gives
      // "1/1".
      return ++this.calls + "/" + this.inits;
    }

    public string Greet(string name)
    {
      return "hi " + name;
    }

    public string Greet(string name, int times)
    {
      return string.Join(" ", Enumerable.Repeat("hello " + name, times));
    }

    public int Twice(int n)
    {
      return 2 * n;
    }

    public string Describe(Purchase purchase)
    {
      return string.Format("{0} x{1} [{2}]", purchase.Item, purchase.Quantity, string.Join(",", purchase.Data));
    }

    public string Root(XmlDocument document)
    {
      return document.DocumentElement.Name;
    }

    /// <summary>
    /// The default null lets a call leave out tag.
    /// </summary>
    public string Tag(string text, object tag = null)
    {
      return text + ":" + (tag ?? "none");
    }

    /// <summary>
    /// A null day gives "on ".
    /// </summary>
    public string When(DayOfWeek? day)
    {
      return "on " + day;
    }

    public string Wrap(object value)
    {
      return "[" + value + "]";
    }

    /// <summary>
    /// The attribute takes page from the query strings by its parameter name.
    /// </summary>
    public string Order(string item, [MuleMessage(From = MessagePart.Qstr)] string page)
    {
      var message = MuleContext.Current.Message;
      MuleContext.Current.Logger.Log("ordering " + item);
      return string.Format("{0} on page {1} for {2} from {3}", item, page, message.Payload, message.InboundProperties["source"]);
    }

    public MuleMessage Echo(MuleMessage message)
    {
      return message;
    }

    public MuleMessage Replace()
    {
      return new MuleMessage { Payload = "replaced" };
    }

    public byte[] Bytes()
    {
      return new byte[] { 1, 2 };
    }

    public XmlDocument Xml()
    {
      var document = new XmlDocument();
      document.LoadXml("<a><b/></a>");
      return document;
    }

    public Task<int> Later()
    {
      return Task.FromResult(7);
    }

    /// <summary>
    /// Data stays null, which the JSON result shows as "data":null.
    /// </summary>
    public Purchase Buy()
    {
      return new Purchase { Item = "pen", Quantity = 2 };
    }

    public void Nothing()
    {
    }

    /// <summary>
    /// Only Body becomes the payload; the other properties become msmq.* outbound properties.
    /// </summary>
    public MsmqMessage Queue()
    {
      return new MsmqMessage { CorrelationId = "c-1", Label = "orders", Priority = 3, UseTracing = true, Body = "queued" };
    }

    /// <summary>
    /// Tests read this log to see when a singleton is disposed.
    /// </summary>
    public void Dispose()
    {
      MuleContext.Current.Logger.Log("disposed");
    }
  }

  public class Purchase
  {
    public string Item { get; set; }

    public int Quantity { get; set; }

    public byte[] Data { get; set; }
  }
}
