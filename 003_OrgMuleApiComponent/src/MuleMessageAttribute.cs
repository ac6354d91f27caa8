namespace Org.Mule.Api
{
  using System;

  /// <summary>
  /// The part of the message that a parameter is read from.
  /// </summary>
  public enum MessagePart
  {
    Payload,
    Props,
    Invo,
    Outb,
    Qstr
  }

  /// <summary>
  /// Binds a parameter to a value of the message, by the parameter's name, instead of to the
  /// method arguments.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public class MuleMessageAttribute : Attribute
  {
    public MessagePart From { get; set; }
  }
}
