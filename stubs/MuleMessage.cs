// Stand-in for the Java host's message, org.mule.api.MuleMessage, as the Java bridge hands it to
// .NET: the host and its bridge can't be had here. A caller builds it from a payload and the
// properties of the four scopes, and it hands back what it was given.
namespace org.mule.api
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  public class MuleMessage
  {
    private readonly java.lang.Object payload;
    private readonly Dictionary<string, java.lang.Object> inbound = new Dictionary<string, java.lang.Object>();
    private readonly Dictionary<string, java.lang.Object> outbound = new Dictionary<string, java.lang.Object>();
    private readonly Dictionary<string, java.lang.Object> session = new Dictionary<string, java.lang.Object>();
    private readonly Dictionary<string, java.lang.Object> invocation = new Dictionary<string, java.lang.Object>();

    public MuleMessage(object payload)
    {
      this.payload = new java.lang.Object(payload);
    }

    public java.lang.Object getPayload()
    {
      return this.payload;
    }

    /// <summary>
    /// A byte array as it is; any other payload as the UTF-8 bytes of its text.
    /// </summary>
    public byte[] getPayloadAsBytes()
    {
      return this.payload.Value as byte[] ?? Encoding.UTF8.GetBytes(this.payload.toString());
    }

    public void setInboundProperty(string name, object value)
    {
      this.inbound[name] = new java.lang.Object(value);
    }

    public void setOutboundProperty(string name, object value)
    {
      this.outbound[name] = new java.lang.Object(value);
    }

    public void setSessionProperty(string name, object value)
    {
      this.session[name] = new java.lang.Object(value);
    }

    public void setInvocationProperty(string name, object value)
    {
      this.invocation[name] = new java.lang.Object(value);
    }

    public java.util.Collection getInboundPropertyNames()
    {
      return Names(this.inbound);
    }

    public java.util.Collection getOutboundPropertyNames()
    {
      return Names(this.outbound);
    }

    public java.util.Collection getSessionPropertyNames()
    {
      return Names(this.session);
    }

    public java.util.Collection getInvocationPropertyNames()
    {
      return Names(this.invocation);
    }

    public java.lang.Object getInboundProperty(string name)
    {
      return Get(this.inbound, name);
    }

    public java.lang.Object getOutboundProperty(string name)
    {
      return Get(this.outbound, name);
    }

    public java.lang.Object getSessionProperty(string name)
    {
      return Get(this.session, name);
    }

    public java.lang.Object getInvocationProperty(string name)
    {
      return Get(this.invocation, name);
    }

    private static java.util.Collection Names(Dictionary<string, java.lang.Object> properties)
    {
      return new java.util.Collection(properties.Keys.Select(name => new java.lang.Object(name)));
    }

    /// <summary>
    /// Like a Java map, a missing name gives null.
    /// </summary>
    private static java.lang.Object Get(Dictionary<string, java.lang.Object> properties, string name)
    {
      java.lang.Object value;
      properties.TryGetValue(name, out value);
      return value;
    }
  }
}
