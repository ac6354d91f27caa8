/*
 * Event data carrying only a text message.
 */
namespace Org.Mule.Api.Routing
{
  using System;

  public class MessageEventArgs : EventArgs
  {
    public string Message { get; set; }
  }
}
