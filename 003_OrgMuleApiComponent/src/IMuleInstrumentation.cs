namespace Org.Mule.Api
{
  /// <summary>
  /// The points in a component call at which an instrumentation event is fired.
  /// </summary>
  public enum MuleNotificationEvent
  {
    ComponentGetMethodBeginTime,
    ComponentGetMethodEndTime,
    ComponentExecuteMethodBeginTime,
    ComponentExecuteMethodEndTime
  }

  /// <summary>
  /// Receives the instrumentation events of a component call; the text is a format with its
  /// arguments.
  /// </summary>
  public interface IMuleInstrumentation
  {
    void FireEvent(MuleNotificationEvent notificationEvent, string format, params object[] args);
  }
}
