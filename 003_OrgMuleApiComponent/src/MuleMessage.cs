namespace Org.Mule.Api
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;

  /// <summary>
  /// The .NET form of the host's message. It is copied into the loader domain and back, so it
  /// and everything it holds must be serializable.
  /// </summary>
  [Serializable]
  public class MuleMessage
  {
    public object Payload { get; set; }

    public IDictionary<string, string> InboundProperties { get; set; } = new Dictionary<string, string>();

    public IDictionary<string, string> SessionProperties { get; set; } = new Dictionary<string, string>();

    public IDictionary<string, string> InvocationProperties { get; set; } = new Dictionary<string, string>();

    /// <summary>
    /// The only writable scope: results such as an MsmqMessage are written here.
    /// </summary>
    public Dictionary<string, string> OutboundProperties { get; set; } = new Dictionary<string, string>();

    public NameValueCollection QueryStrings { get; set; } = new NameValueCollection();

    /// <summary>
    /// The method arguments by parameter name; "_data_" serves every parameter.
    /// </summary>
    public Dictionary<string, object> Arguments { get; set; } = new Dictionary<string, object>();
  }
}
