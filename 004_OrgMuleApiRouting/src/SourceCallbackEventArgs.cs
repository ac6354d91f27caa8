/*
 * Event data pairing a callback object with a payload for it.
 */
using System;
using Org.Mule.Api.Dto;

namespace Org.Mule.Api.Routing
{
  public class SourceCallbackEventArgs : EventArgs
  {
    public JavaCallback JavaCallbackObject { get; set; }

    public object Payload { get; set; }
  }
}
