/*
 * Event data carrying a text message and a numeric id.
 */
namespace Org.Mule.Api.Routing
{
  using System;

  public class InstrumentationEventArgs : EventArgs
  {
    public string Message { get; set; }

    public int Id { get; set; }
  }
}
