namespace Org.Mule.Api
{
  /// <summary>
  /// Takes log text from the bridge and from component code, which reaches it through
  /// MuleContext.Current.
  /// </summary>
  public interface IMuleLogger
  {
    void Log(string message);
  }
}
