namespace Org.Mule.Api
{
  /// <summary>
  /// A queue message that a component returns: its properties become the msmq.* outbound
  /// properties and its body the payload.
  /// </summary>
  public class MsmqMessage
  {
    public int AcknowledgementType { get; set; }

    public int AppSpecific { get; set; }

    public bool AttachSenderId { get; set; }

    public int BodyType { get; set; }

    public System.Guid ConnectorType { get; set; }

    public string CorrelationId { get; set; }

    public string Label { get; set; }

    public int MessageType { get; set; }

    public int Priority { get; set; }

    public bool UseTracing { get; set; }

    public object Body { get; set; }
  }
}
