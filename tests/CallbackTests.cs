/*
 * Checks that a JavaCallbackExecutor, turned into an Action<object> both implicitly and through
 * its TypeConverter, yields SourceCallbacks that pass the callback's JObjectPtr and the payload to
 * the executor's delegate. The callbacks are run both in this domain and from a second one.
 */
namespace Org.Mule.Api.Tests
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using Org.Mule.Api.Devkit.Callback;
  using Org.Mule.Api.Dto;
  using Org.Mule.Api.Routing;
  using Xunit;

  public class CallbackTests
  {
    [Fact]
    public void BothConversionsGiveASourceCallbackThatRunsTheJavaCallbackAlsoFromAnotherDomain()
    {
      var calls = new List<string>();
      var executor = new JavaCallbackExecutor(new JavaCallback(new IntPtr(7), new IntPtr(8)), (callback, payload) => calls.Add(callback.JObjectPtr + " " + payload));
      Action<object> implicitAction = executor;
      var converted = (Action<object>)TypeDescriptor.GetConverter(executor).ConvertTo(executor, typeof(Action<object>));
      var callbacks = new[] { new SourceCallback(implicitAction), new SourceCallback(converted) };

      callbacks[0].Process("a");
      callbacks[1].Process("b");
      // The new domain copies this one's setup so it can load the same assemblies.
      var domain = AppDomain.CreateDomain("Callbacks", null, AppDomain.CurrentDomain.SetupInformation);
      try
      {
        domain.SetData("callbacks", callbacks);
        domain.DoCallBack(ProcessInCurrentDomain);
      }
      finally
      {
        AppDomain.Unload(domain);
      }

      // The last two entries carry the second domain's name, yet they land in this domain's list.
      Assert.Equal(new[] { "7 a", "7 b", "7 Callbacks", "7 Callbacks" }, calls);
    }

    private static void ProcessInCurrentDomain()
    {
      foreach (var callback in (SourceCallback[])AppDomain.CurrentDomain.GetData("callbacks"))
      {
        callback.Process(AppDomain.CurrentDomain.FriendlyName);
      }
    }
  }
}
