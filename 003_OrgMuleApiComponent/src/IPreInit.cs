namespace Org.Mule.Api
{
  /// <summary>
  /// A component that implements this is initialised once each time an instance is created.
  /// </summary>
  public interface IPreInit
  {
    void Init();
  }
}
