namespace Org.Mule.Api.Routing
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using Org.Mule.Api;
  using Org.Mule.Api.Component;
  using Org.Mule.Api.Dto;

  /// <summary>
  /// The class that the Java host calls: turns its message into a MuleMessage and runs the
  /// requested component method through a ComponentManager. It is the logger and instrumentation
  /// of those calls, so the loader domain calls back into it; its events carry what they report.
  /// </summary>
  public class Router : MarshalByRefObject, IMuleLogger, IMuleInstrumentation, IDisposable
  {
    /// <summary>
    /// One manager, and so one loader domain, for each component assembly path and trust setting.
    /// </summary>
    private readonly Dictionary<string, ComponentManager> managers = new Dictionary<string, ComponentManager>();

    public event EventHandler<MessageEventArgs> MessageLogged;

    public event EventHandler<InstrumentationEventArgs> InstrumentationFired;

    public ProcessResponse Process(org.mule.api.MuleMessage message, ProcessRequest request, bool isSingleton)
    {
      ComponentManager manager;
      lock (this.managers)
      {
        var key = request.ConnectorAssemblyFilePath + "|" + request.FullTrust;
        if (!this.managers.TryGetValue(key, out manager))
        {
          manager = new ComponentManager();
          // CodeBase names the bridge's own folder even when its assemblies run from a shadow copy.
          manager.Init(Path.GetDirectoryName(new Uri(typeof(Router).Assembly.CodeBase).LocalPath), request.ConnectorAssemblyFilePath, request.FullTrust, this);
          this.managers.Add(key, manager);
        }
      }

      var muleMessage = MessageUtil.GetMuleMessage(message);
      muleMessage.Arguments = request.MethodArguments;
      return new ProcessResponse { Result = manager.Execute(request.AssemblyFullyQualifiedName, request.TypeName, request.MethodName, muleMessage, isSingleton, this) };
    }

    public void Log(string message)
    {
      this.MessageLogged?.Invoke(this, new MessageEventArgs { Message = message });
    }

    public void FireEvent(MuleNotificationEvent notificationEvent, string format, params object[] args)
    {
      this.InstrumentationFired?.Invoke(this, new InstrumentationEventArgs { Id = (int)notificationEvent, Message = string.Format(format, args) });
    }

    /// <summary>
    /// Returning null gives the remote object an infinite lease, so the loader domains can call
    /// back into it for as long as they live.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }

    public void Dispose()
    {
      lock (this.managers)
      {
        foreach (var manager in this.managers.Values)
        {
          manager.Dispose();
        }

        this.managers.Clear();
      }
    }
  }
}
