namespace Org.Mule.Api
{
  /// <summary>
  /// The message and logger of the call in progress, set before a component method is invoked.
  /// Current is static, so it is per application domain.
  /// </summary>
  public class MuleContext
  {
    public MuleContext(MuleMessage message, IMuleLogger logger)
    {
      this.Message = message;
      this.Logger = logger;
    }

    public static MuleContext Current { get; set; }

    public MuleMessage Message { get; private set; }

    public IMuleLogger Logger { get; private set; }
  }
}
