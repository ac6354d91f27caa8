/*
 * Runs a named method of a user component inside a separate application domain and turns the
 * method's return value into the message payload. ComponentManager.Init builds that domain,
 * optionally sandboxed, with shadow copying and the assembly's config file, and adds assembly
 * resolvers. Each Execute creates a fresh ComponentLoader proxy inside the domain. The loader
 * creates the component, or takes it from a static per-domain singleton cache, and finds the
 * method from a signature string. MethodArgumentsHelper fills the arguments from the message.
 * Restart and Dispose dispose cached IDisposable singletons through a loader before unloading the
 * domain.
 */
namespace Org.Mule.Api.Component
{
  using System;
  using System.Collections;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using System.Security;
  using System.Security.Permissions;
  using System.Text;
  using System.Xml;
  using Newtonsoft.Json;
  using Org.Mule.Api;
  using System.Text.RegularExpressions;

  /// <summary>
  /// Cached component instance
  /// </summary>
  public class CachedComponent
  {
    /// <summary>
    /// Gets or sets the component instance.
    /// </summary>
    /// <value>
    /// The component instance.
    /// </value>
    public object ComponentInstance { get; set; }

    /// <summary>
    /// Gets or sets the methods.
    /// </summary>
    /// <value>
    /// The methods.
    /// </value>
    public Dictionary<string, CachedMethod> Methods { get; set; }
  }

  /// <summary>
  /// Cached Method
  /// </summary>
  public class CachedMethod
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CachedMethod"/> class.
    /// </summary>
    /// <param name="methodInstance">The method instance.</param>
    public CachedMethod(MethodInfo methodInstance)
    {
      this.MethodInstance = methodInstance;
    }

    /// <summary>
    /// Gets or sets the method instance.
    /// </summary>
    /// <value>
    /// The method instance.
    /// </value>
    public MethodInfo MethodInstance { get; set; }
  }

  /// <summary>
  /// Derives from MarshalByRefObject, so CreateInstanceAndUnwrap returns a proxy and each call runs
  /// inside the loader domain, where component types are loaded.
  /// </summary>
  internal class ComponentLoader : MarshalByRefObject, IDisposable
  {
    /// <summary>
    /// Static, so it is shared by every loader created in the same domain and outlives each one.
    /// Keyed by the type name as passed, with one entry per singleton component. It is emptied only
    /// when the domain is unloaded.
    /// </summary>
    private static ConcurrentDictionary<string, CachedComponent> cachedComponents = new ConcurrentDictionary<string, CachedComponent>();
    /// <summary>
    /// Greedy, so it spans from the first "(" to the last ")": "Add(System.Int32, System.Int32)"
    /// yields "(System.Int32, System.Int32)".
    /// </summary>
    private static Regex matchArgs = new Regex(@"\(.*\)", RegexOptions.Compiled);
    /// <summary>
    /// Holds the full assembly file path handed over by the manager, not its directory.
    /// </summary>
    private string path;
    private IMuleLogger logger;
    private IMuleInstrumentation instrumentation;
    private bool disposed = false;

    public ComponentLoader(string path, IMuleLogger logger, IMuleInstrumentation instrumentation)
    {
      this.path = path;
      this.logger = logger;
      this.instrumentation = instrumentation;
    }

    /// <summary>
    /// methodName is a signature such as "Run()" or "Run(System.String)" and must contain "(".
    /// Without one, Substring in MethodLookUp throws before that method's try block.
    /// </summary>
    public object ExecuteComponent(string assembly, string type, string methodName, MuleMessage message, bool isSingleton)
    {
      object componentInstance;
      MethodInfo method = null;
      object[] arguments = null;

      // A cache hit reuses the existing instance without running IPreInit.Init again, and resolves
      // the method through the per-component method cache.
      if (isSingleton && cachedComponents.ContainsKey(type))
      {
        componentInstance = cachedComponents[type].ComponentInstance;
        // The method cache is a plain dictionary shared by concurrent calls, so it is locked.
        lock (cachedComponents[type].Methods)
        {
          // Keys are full signature strings, so overloads called with different signatures get
          // separate entries.
          if (!cachedComponents[type].Methods.ContainsKey(methodName))
          {
            method = MethodLookUp(componentInstance, methodName, message);
            cachedComponents[type].Methods.Add(methodName, new CachedMethod(method));
          }
          else
          {
            method = cachedComponents[type].Methods[methodName].MethodInstance;
          }
        }
      }
      else
      {
        // A path ending in ".dll" loads the type from that file; otherwise the assembly argument
        // is resolved as an assembly name.
        if (this.path.EndsWith(".dll"))
        {
          componentInstance = Activator.CreateInstanceFrom(this.path, type).Unwrap();
        }
        else
        {
          componentInstance = Activator.CreateInstance(assembly, type).Unwrap();
        }

        // Runs once per new instance, so a singleton is initialized only when it is first created.
        if (typeof(IPreInit).IsAssignableFrom(componentInstance.GetType()))
        {
          ((IPreInit)componentInstance).Init();
        }

        method = MethodLookUp(componentInstance, methodName, message);

        // Store in cache
        if (isSingleton)
        {
          CachedComponent cachedComponent = new CachedComponent
          {
            ComponentInstance = componentInstance,
            Methods = new Dictionary<string, CachedMethod>
            {
              { methodName, new CachedMethod(method) }
            }
          };

          // If another call cached this type in the meantime, the update delegate keeps the
          // existing entry, and the instance created here serves only this call.
          cachedComponents.AddOrUpdate(type, cachedComponent, (key, value) => value);
        }
      }

      instrumentation.FireEvent(MuleNotificationEvent.ComponentGetMethodBeginTime, "Arguments for method: {0}", method.Name);
      // Argument building happens outside the try block, so its exceptions reach the caller
      // without the "Error executing" wrapping.
      arguments = GetMethodArguments(method, message);
      instrumentation.FireEvent(MuleNotificationEvent.ComponentGetMethodEndTime, "Arguments for method: {0}", method.Name);

      try
      {
        // Set before the invocation so component code can reach the current message and logger
        // through MuleContext.Current.
        MuleContext.Current = new MuleContext(message, logger);
        instrumentation.FireEvent(MuleNotificationEvent.ComponentExecuteMethodBeginTime, "Execute Method: {0}", method.Name);
        // A static method ignores the instance. An exception thrown by the component arrives
        // wrapped in TargetInvocationException, and the catch block collects the inner messages.
        var response = method.Invoke(componentInstance, arguments);
        instrumentation.FireEvent(MuleNotificationEvent.ComponentExecuteMethodEndTime, "Execute Method: {0}", method.Name);

        var result = response;
        if (result != null)
        {
          // The type checks are exact, so subclasses of these types fall through to JSON
          // serialization. A returned MuleMessage replaces the incoming one as it is.
          if (response.GetType() == typeof(MuleMessage))
          {
            return response;
          }

          // Copies each MSMQ setting into the outbound properties as a string and makes the MSMQ
          // body the payload.
          if (response.GetType() == typeof(MsmqMessage))
          {
            MsmqMessage msmqMessage = response as MsmqMessage;
            message.OutboundProperties.Add("msmq.acknowledgement-type", msmqMessage.AcknowledgementType.ToString());
            message.OutboundProperties.Add("msmq.app.specific", msmqMessage.AppSpecific.ToString());
            message.OutboundProperties.Add("msmq.attach.sender.id", msmqMessage.AttachSenderId.ToString());
            message.OutboundProperties.Add("msmq.body.type", msmqMessage.BodyType.ToString());
            message.OutboundProperties.Add("msmq.connector.type", msmqMessage.ConnectorType.ToString());
            message.OutboundProperties.Add("msmq.correlation.id", msmqMessage.CorrelationId);
            message.OutboundProperties.Add("msmq.label", msmqMessage.Label);
            message.OutboundProperties.Add("msmq.message.type", msmqMessage.MessageType.ToString());
            message.OutboundProperties.Add("msmq.priority", msmqMessage.Priority.ToString());
            message.OutboundProperties.Add("msmq.use.tracing", msmqMessage.UseTracing.ToString());

            message.Payload = msmqMessage.Body;
            return message;
          }

          // Byte arrays and strings become the payload unchanged.
          if (response.GetType() == typeof(byte[]) || response.GetType() == typeof(string))
          {
            message.Payload = response;
            return message;
          }

          if (response.GetType() == typeof(XmlDocument))
          {
            // The payload becomes the document's markup text, not the XmlDocument object.
            message.Payload = ((XmlDocument)response).OuterXml;
            return message;
          }

          // Waits up to 60 seconds; a task still running then, or a faulted task, throws and is
          // reported by the catch below. A result found through the Result property falls through
          // to JSON serialization, so a string result becomes a quoted JSON string.
          var taskResult = response as System.Threading.Tasks.Task;
          if (taskResult != null)
          {
            if (!taskResult.IsCompleted && !taskResult.Wait(TimeSpan.FromSeconds(60)))
            {
              throw new TimeoutException("The task did not complete within 60 seconds.");
            }

            var property = taskResult.GetType().GetProperty("Result");
            if (property != null)
            {
              result = property.GetValue(taskResult, null);
            }
            else
            {
              // A non-generic Task has no Result property, so a completed one yields an empty
              // string payload.
              message.Payload = string.Empty;
              return message;
            }
          }

          // result type is complex object so serialize to JSON
          var jsonSerializerSettings = new JsonSerializerSettings
          {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
          };
          // Property names are camel-cased: a property OrderId is written as "orderId".
          message.Payload = JsonConvert.SerializeObject(result, jsonSerializerSettings);
        }
        else
        {
          // A null return, including a void method, leaves a null payload.
          message.Payload = result;
        }

        return message;
      }
      catch (Exception ex)
      {
        StringBuilder sbBuilder = new StringBuilder();
        sbBuilder.Append(ex.Message);

        // Each inner message is appended followed by a line break, and the first one directly
        // follows the outer message.
        while (ex.InnerException != null)
        {
          sbBuilder.AppendLine(ex.InnerException.Message);
          ex = ex.InnerException;
        }

        // Callers receive a plain Exception carrying the signature string and the collected
        // messages; the original exception type is not kept.
        throw new Exception(string.Format("Error executing {0} : {1}", methodName, sbBuilder.ToString()));
      }
    }

    /// <summary>
    /// Returns the arguments for a method
    /// </summary>
    /// <param name="method">The method</param>
    /// <returns>The arguments</returns>
    private static object[] GetMethodArguments(MethodInfo method, MuleMessage message)
    {
      // Invoke accepts null arguments for a parameterless method.
      var parameters = method.GetParameters();
      if (parameters.Length == 0)
      {
        return null;
      }

      return MethodArgumentsHelper.GetMethodArguments(method, message);
    }

    /// <summary>
    /// Compares the first space-separated token of each argument with the parameter type's full
    /// name, ignoring case. By-ref and Nullable wrappers are stripped first, so "System.Int32"
    /// matches int, ref int and int?. Text after the type, such as a parameter name in
    /// "System.Int32 count", is ignored. A count mismatch fails at once.
    /// </summary>
    private static bool MatchesArguments(ParameterInfo[] methodParams, string[] arguments)
    {
      if (methodParams.Length == arguments.Length)
      {
        for (int i = 0; i < arguments.Length; i++)
        {
          var tokens = arguments[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          var typeInfo = methodParams[i].ParameterType;

          var paramType = typeInfo.IsByRef ? typeInfo.GetElementType() : typeInfo;
          var nullableType = Nullable.GetUnderlyingType(paramType);
          if (nullableType != null)
          {
            paramType = nullableType;
          }

          if (!tokens[0].Equals(paramType.ToString(), StringComparison.InvariantCultureIgnoreCase))
          {
            return false;
          }
        }
      }
      else
      {
        return false;
      }

      return true;
    }

    private static MethodInfo MethodLookUp(object component, string methodData, MuleMessage message)
    {
      // The method name is the text before the first "(".
      var methodName = methodData.Substring(0, methodData.IndexOf("("));
      try
      {
        // Arguments must be separated by a comma and a space, because ", " is the only separator.
        var arguments = matchArgs.Match(methodData).Value.Replace("(", "").Replace(")", "").Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);

        MethodInfo method;
        if (arguments.Length == 0)
        {
          // Empty parentheses select the first public instance or static method with that name,
          // ignoring case, whatever its parameters.
          method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(x => x.Name.Equals(methodName, StringComparison.InvariantCultureIgnoreCase));
        }
        else
        {
          // Only overloads whose parameter count and type names all match the signature are
          // considered. Inherited public methods are included.
          method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(x => x.Name.Equals(methodName, StringComparison.InvariantCultureIgnoreCase) && ComponentLoader.MatchesArguments(x.GetParameters(), arguments)).FirstOrDefault();
        }

        if (method == null)
        {
          throw new ArgumentException(string.Format("The method name {0} doesn't exist", methodName));
        }

        return method;
      }
      catch (Exception ex)
      {
        // Both the "doesn't exist" case and any reflection error reach the caller inside this
        // message.
        throw new Exception(String.Format("Error looking for method named {0} : {1}", methodName, ex.Message));
      }
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    /// <filterpriority>2</filterpriority>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      if (this.disposed)
      {
        return;
      }

      if (disposing)
      {
        // Because the cache is static, this disposes every IDisposable singleton in the domain,
        // not only those this loader created. The entries stay in the cache.
        foreach (var kvp in cachedComponents)
        {
          if (typeof(IDisposable).IsAssignableFrom(kvp.Value.ComponentInstance.GetType()))
          {
            ((IDisposable)kvp.Value.ComponentInstance).Dispose();
          }
        }
      }

      this.disposed = true;
    }
  }

  /// <summary>
  /// I am component manager
  /// </summary>
  [Serializable]
  public class ComponentManager : IDisposable
  {
    /// <summary>
    /// Domain in which every ComponentLoader and component runs; Init replaces it each time it
    /// runs.
    /// </summary>
    private AppDomain loaderDomain;
    /// <summary>
    /// Directory of the component assembly, used by the loader domain's resolver and as a second
    /// readable folder in the sandbox.
    /// </summary>
    private string path;
    private string assemblyPath;
    private string workingDirectory;
    private bool fullTrust;
    private IMuleLogger logger;
    private bool disposed = false;

    /// <summary>
    /// Also called by Restart. A non-null loaderDomain marks that call, since Restart unloads the
    /// domain but keeps the field set.
    /// </summary>
    public void Init(string workingDirectory, string assemblyPath, bool fullTrust, IMuleLogger logger)
    {
      bool restarting = this.loaderDomain != null;
      this.workingDirectory = workingDirectory;
      this.path = Path.GetDirectoryName(assemblyPath);
      this.assemblyPath = assemblyPath;
      this.fullTrust = fullTrust;
      this.logger = logger;
      AppDomainSetup ads = new AppDomainSetup();
      // With shadow copying, assemblies are loaded from copies, so the files in the working
      // directory are not locked by the domain.
      ads.ShadowCopyFiles = "true";
      ads.ApplicationBase = workingDirectory;
      string configurationFile;
      // For "Foo.dll" the config file is "Foo.dll.config". Any other path is used itself as the
      // configuration file, and only if it exists.
      if (assemblyPath.EndsWith(".dll"))
      {
        configurationFile = this.assemblyPath + ".config";
      }
      else
      {
        configurationFile = this.assemblyPath;
      }

      if (File.Exists(configurationFile))
      {
        ads.ConfigurationFile = configurationFile;
      }

      // The sandbox grants only read and path-discovery access to the working directory and the
      // assembly directory, plus permission to execute and to use reflection member access.
      if (!fullTrust)
      {
        PermissionSet ps = new PermissionSet(PermissionState.None);
        ps.AddPermission(new FileIOPermission(FileIOPermissionAccess.Read | FileIOPermissionAccess.PathDiscovery, workingDirectory));
        // The directories are compared ignoring case, so the same folder is not added twice.
        if (!String.IsNullOrWhiteSpace(path) && String.Compare(workingDirectory, path, true) != 0)
        {
          ps.AddPermission(new FileIOPermission(FileIOPermissionAccess.Read | FileIOPermissionAccess.PathDiscovery, path));
        }

        ps.AddPermission(new SecurityPermission(SecurityPermissionFlag.Execution));
        ps.AddPermission(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess));
        this.loaderDomain = AppDomain.CreateDomain("LoaderDomain", null, ads, ps);
      }
      else
      {
        this.loaderDomain = AppDomain.CreateDomain("LoaderDomain", null, ads);
      }

      // Added on every Init because each Init creates a new domain. It looks for "<simple
      // name>.dll" in the assembly directory and returns null when the file is absent.
      this.loaderDomain.AssemblyResolve += (o, e) => { return ResolveAssemblyFrom(e.Name, path); };
      // The handlers below read the working directory when they run, so the ones added by the
      // first Init serve a restart too.
      if (restarting)
      {
        // On a restart the host-domain handlers already exist, so returning here avoids
        // registering them twice.
        return;
      }

      // The host domain resolves from the working directory: a request for "Foo, Version=...,
      // Culture=neutral" checks for "Foo.dll" there.
      AppDomain.CurrentDomain.AssemblyResolve += (o, e) => { return ResolveAssemblyFrom(e.Name, this.workingDirectory); };
      // Performs the same working-directory lookup as the handler above, inline.
      AppDomain.CurrentDomain.AssemblyResolve += (o, e) =>
      {
        AssemblyName assemblyName = new AssemblyName(e.Name);
        var assemblyFile = Path.Combine(this.workingDirectory, assemblyName.Name + ".dll");
        if (File.Exists(assemblyFile))
        {
          return Assembly.LoadFrom(assemblyFile);
        }
        else
        { 
            return null; 
        }
      };
    }

    /// <summary>
    /// Disposes the cached singletons and unloads the loader domain, then builds a new one with the
    /// same settings, and therefore with an empty singleton cache.
    /// </summary>
    public void Restart()
    {
      // The loader is created in the old domain, so it sees that domain's singleton cache. It
      // needs no instrumentation because Dispose doesn't use it.
      this.CreateLoader(null).Dispose();
      AppDomain.Unload(this.loaderDomain);
      // Reuses the stored settings, so the new domain has the same sandbox and configuration file.
      this.Init(this.workingDirectory, this.assemblyPath, this.fullTrust, this.logger);
    }

    public AppDomain LoaderDomain
    {
      get { return this.loaderDomain; }
    }

    public object Execute(string assembly, string typeName, string methodName, MuleMessage message, bool isSingleton, IMuleInstrumentation instrumentation)
    {
      // A new loader proxy is created for each call, so per-call state lives in the loader while
      // singleton state lives in the domain's static cache.
      var loader = this.CreateLoader(instrumentation);
      return loader.ExecuteComponent(assembly, typeName, methodName, message, isSingleton);
    }

    private ComponentLoader CreateLoader(IMuleInstrumentation instrumentation)
    {
      var type = typeof(ComponentLoader);
      // The constructor arguments map to ComponentLoader(string path, IMuleLogger,
      // IMuleInstrumentation). The assembly file path becomes the loader's path, and the logger
      // and instrumentation are passed across the domain boundary.
      return (ComponentLoader)loaderDomain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName, false, BindingFlags.Default, null, new object[] { this.assemblyPath, this.logger, instrumentation }, null, null);
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Returns an assembly from the specific directory by its name.
    /// </summary>
    /// <param name="assembly">The assembly name.</param>
    /// <param name="directory">The directory to search the assembly.</param>
    /// <returns>The loaded assembly; otherwise null.</returns>
    private static Assembly ResolveAssemblyFrom(string assembly, string directory)
    {
      // Only the simple name is used, so the requested version and culture play no part in the
      // lookup.
      AssemblyName assemblyName = new AssemblyName(assembly);

      var assemblyFile = Path.Combine(directory, assemblyName.Name + ".dll");
      if (File.Exists(assemblyFile))
      {
        return Assembly.LoadFrom(assemblyFile);
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// No finalizer is declared, so the domain is unloaded only through an explicit Dispose call.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (this.disposed)
      {
        return;
      }

      if (disposing)
      {
        // The IDisposable singletons cached in the loader domain are disposed first; unloading the
        // domain then discards the cache.
        this.CreateLoader(null).Dispose();
        AppDomain.Unload(this.loaderDomain);
      }

      this.disposed = true;
    }
  }

  /// <summary>
  /// Helper class for method arguments
  /// </summary>
  public static class MethodArgumentsHelper
  {
    /// <summary>
    /// Return the method arguments with values populated
    /// </summary>
    /// <param name="method">The method to execute</param>
    /// <param name="message">The message holding the values</param>
    /// <returns>The method parameters</returns>
    public static object[] GetMethodArguments(MethodInfo method, MuleMessage message)
    {
      // Builds exactly one value per parameter, in declaration order, as Invoke requires.
      List<object> arguments = new List<object>();
      var parameters = method.GetParameters();
      foreach (var param in parameters)
      {
        var paramType = param.ParameterType.IsByRef ? param.ParameterType.GetElementType() : param.ParameterType;
        // A MuleMessage parameter, by value or by reference, receives the message itself,
        // regardless of any attribute.
        if (paramType == typeof(MuleMessage))
        {
          arguments.Add(message);
          continue;
        }

        // The raw value is looked up in the message first, then converted to the parameter's type.
        arguments.Add(GetParamValue(param, GetParamFromMuleMessageProps(param, message)));
      }

      return arguments.ToArray();
    }

    /// <summary>
    /// Generic collections are rebuilt as the same generic definition over the first type argument.
    /// Only items whose runtime type equals that argument exactly are kept, so for
    /// List&lt;string&gt; the items "a", 5, "b" give ["a", "b"]. Arrays are copied element by
    /// element. Any other collection is returned as it is.
    /// </summary>
    private static object GetCollection(System.Type paramType, object argument)
    {
      var genericArgument = paramType;
      object convertedValue;
      if (paramType.IsGenericType)
      {
        genericArgument = paramType.GetGenericArguments()[0];
        // Only the first type argument is used, so the definition must take a single type
        // parameter and have a parameterless constructor.
        var listType = paramType.GetGenericTypeDefinition().MakeGenericType(new Type[] { genericArgument });

        var list = Activator.CreateInstance(listType) as System.Collections.IList;
        if (genericArgument == typeof(XmlDocument))
        {
          // Non-string items are dropped, and each string is parsed as XML. The result is a
          // List<XmlDocument> whatever the declared collection type.
          return ((System.Collections.ICollection)argument).OfType<string>().Select((x) => GetXmlDocument(x)).ToList();
        }

        foreach (var item in (System.Collections.ICollection)argument)
        {
          if (item.GetType() == genericArgument)
          {
            list.Add(item);
          }
        }

        convertedValue = list;
      }
      else if (paramType.IsArray)
      {
        genericArgument = paramType.GetElementType();
        if (genericArgument == typeof(XmlDocument))
        {
          return ((System.Collections.ICollection)argument).OfType<string>().Select((x) => GetXmlDocument(x)).ToArray();
        }

        Array sourceArray = (Array)argument;
        int sourceLength = sourceArray.Length;

        // The argument must be an Array at runtime. The copy has its length, and each element must
        // fit the parameter's element type.
        var destinationArray = Array.CreateInstance(paramType.GetElementType(), sourceLength);
        for (int n = 0; n < sourceLength; n++)
        {
          destinationArray.SetValue(sourceArray.GetValue(n), n);
        }

        convertedValue = destinationArray;
      }
      else
      {
        convertedValue = argument;
      }

      return convertedValue;
    }

    private static object GetParamFromMuleMessageProps(ParameterInfo param, MuleMessage message)
    {
      // SingleOrDefault throws if a parameter carries more than one MuleMessage attribute.
      MuleMessageAttribute muleMessageAttribute = param.GetCustomAttributes(typeof(MuleMessageAttribute), true).Cast<MuleMessageAttribute>().SingleOrDefault();

      if (muleMessageAttribute != null)
      {
        // Each MessagePart reads the property whose key equals the parameter name, and a missing
        // key gives null. Session properties are turned into strings. An unmatched part falls
        // through to the message arguments.
        switch (muleMessageAttribute.From)
        {
          case MessagePart.Payload:
            return message.InboundProperties.Keys.Contains(param.Name) ? message.InboundProperties[param.Name] : null;
          case MessagePart.Props:
            return message.SessionProperties.Keys.Contains(param.Name) ? message.SessionProperties[param.Name].ToString() : null;
          case MessagePart.Invo:
            return message.InvocationProperties.Keys.Contains(param.Name) ? message.InvocationProperties[param.Name] : null;
          case MessagePart.Outb:
            return message.OutboundProperties.Keys.Contains(param.Name) ? message.OutboundProperties[param.Name] : null;
          case MessagePart.Qstr:
            return message.QueryStrings[param.Name];
          default:
            break;
        }
      }

      // check for the special magic param.
      if (message.Arguments.ContainsKey("_data_"))
      {
        return message.Arguments["_data_"];
      }

      // Looks up the message arguments by parameter name; a missing entry gives null.
      return message.Arguments.Keys.Contains(param.Name) ? message.Arguments[param.Name] : null;
    }

    private static object GetParamValue(ParameterInfo param, object argument)
    {
      var paramType = param.ParameterType.IsByRef ? param.ParameterType.GetElementType() : param.ParameterType;

      // Covers value types, including Nullable<T>, and strings, XmlDocument and IDictionary types.
      // The argument must not be null here, because ToString is called on it.
      if (CanGetValueFromString(paramType))
      {
        if (paramType == typeof(XmlDocument))
        {
          var xmlDocument = new XmlDocument();
          using (MemoryStream ms = new MemoryStream())
          {
            // The text is encoded as UTF-8 and parsed with comments, processing instructions and
            // insignificant whitespace dropped.
            byte[] contentData = Encoding.UTF8.GetBytes(argument.ToString());
            ms.Write(contentData, 0, contentData.Length);
            ms.Seek(0, SeekOrigin.Begin);
            var settings = new XmlReaderSettings()
            {
              IgnoreComments = true,
              IgnoreProcessingInstructions = true,
              IgnoreWhitespace = true
            };

            var reader = XmlReader.Create(ms, settings);
            xmlDocument.Load(reader);
            return xmlDocument;
          }
        }
        else
        {
          try
          {
            // Tried as JSON first. An object supplies its property named exactly like the
            // parameter, and the argument is left as it is if there is none. Any other JSON value
            // converts the whole text: "42" for an int parameter goes through
            // GetParamValueFromString to 42.
            var obj = JsonConvert.DeserializeObject(argument.ToString());
            if (obj is Newtonsoft.Json.Linq.JObject)
            {
              Newtonsoft.Json.Linq.JObject jsonObject = (Newtonsoft.Json.Linq.JObject)obj;
              var parameter = jsonObject.Properties().SingleOrDefault(x => x.Name == param.Name);
              if (parameter != null)
              {
                argument = GetParamValueFromString(paramType, parameter.Value.ToString());
              }
            }
            else
            {
              argument = GetParamValueFromString(paramType, argument.ToString());
            }

            return argument;
          }
          catch
          {
            // Any parse or conversion failure returns the raw argument unconverted.
            return argument;
          }
        }
      }
      else if (IsComplexType(paramType))
      {
        // Every class other than string, object and XmlDocument counts as complex, including
        // collection classes such as List<T>, which are deserialized here from JSON text.
        return  ConvertComplexType(paramType, argument.ToString());
      }
      else if (typeof(System.Collections.ICollection).IsAssignableFrom(paramType))
      {
        // Reached only by arrays and by collection interface types such as IList, since collection
        // classes are handled as complex types above.
        return GetCollection(paramType, argument);
      }
      else
      {
        if (Nullable.GetUnderlyingType(paramType) != null)
        {
          return null;
        }

        // Reached for object and interface parameters. A null value is rejected unless the
        // parameter is optional.
        if (Nullable.GetUnderlyingType(paramType) == null && argument == null && !param.IsOptional)
        {
          throw new InvalidOperationException(string.Format("The expected parameter '{0}' is missing.", param.Name));
        }

        if (param.IsOptional && !paramType.IsInstanceOfType(argument))
        {
          // Type.Missing makes Invoke use the parameter's default value when no fitting value is
          // supplied.
          return System.Type.Missing;
        }
        else if (paramType.IsInstanceOfType(argument))
        {
          // Reached for object and interface parameters whose value already has a fitting type.
          return argument;
        }
        else
        {
          // Also thrown when a value is present but doesn't fit, such as a string for an
          // IDisposable parameter that isn't optional.
          throw new InvalidOperationException(string.Format("The expected parameter '{0}' is missing.", param.Name));
        }
      }
    }

    /// <summary>
    /// Parses the text the same way as the XmlDocument branch of GetParamValue and is used for the
    /// elements of XML collections.
    /// </summary>
    private static XmlDocument GetXmlDocument(string payload)
    {
      var xmlDocument = new XmlDocument();
      using (MemoryStream ms = new MemoryStream())
      {
        byte[] contentData = Encoding.UTF8.GetBytes(payload);
        ms.Write(contentData, 0, contentData.Length);
        ms.Seek(0, SeekOrigin.Begin);
        var settings = new XmlReaderSettings()
        {
          IgnoreComments = true,
          IgnoreProcessingInstructions = true,
          IgnoreWhitespace = true
        };

        var reader = XmlReader.Create(ms, settings);
        xmlDocument.Load(reader);
        return xmlDocument;
      }
    }

    /// <summary>
    /// Tries typed JSON deserialization first. On failure it creates an instance with the
    /// parameterless constructor and sets each property whose name matches a JSON property,
    /// ignoring case, converting each value from its JSON text. Unmatched JSON properties are
    /// ignored, and non-object JSON leaves a default instance.
    /// </summary>
    private static object ConvertComplexType(System.Type paramType, string value)
    {
      object convertedValue = null;
      try
      {
        convertedValue = JsonConvert.DeserializeObject(value, paramType);
      }
      catch
      {
        convertedValue = Activator.CreateInstance(paramType);
        var datum = JsonConvert.DeserializeObject(value);
        if (datum is Newtonsoft.Json.Linq.JObject)
        {
          Newtonsoft.Json.Linq.JObject jsonObject = (Newtonsoft.Json.Linq.JObject)datum;
          foreach (var jsonProperty in jsonObject.Properties())
          {
            // SingleOrDefault throws if two properties differ only by letter case.
            var property = paramType.GetProperties().SingleOrDefault(x => x.Name.ToUpperInvariant() == jsonProperty.Name.ToUpperInvariant());
            if (property != null)
            {
              property.SetValue(convertedValue, GetParamValueFromString(property.PropertyType, jsonProperty.Value.ToString()), null);
            }
          }
        }
      }

      return convertedValue;
    }

    private static bool CanGetValueFromString(Type type)
    {
      // IDictionary types are included, so dictionary parameters take the JSON branch of
      // GetParamValue rather than the collection branch.
      return type.IsValueType || type == typeof(string) || type == typeof(XmlDocument) || typeof(IDictionary).IsAssignableFrom(type);
    }

    private static object GetArrayValue(Type paramType, string value)
    {
      if (paramType == typeof(byte[]))
      {
        // Byte arrays are read as Base64: "AQID" gives the bytes 1, 2 and 3.
        return Convert.FromBase64String(value);
      }
      else
      {
        // Other arrays are read as JSON: "[1,2]" becomes an int[] of two elements.
        return JsonConvert.DeserializeObject(value, paramType);
      }
    }

    /// <summary>
    /// Checks in a fixed order: strings are returned as they are, then complex types, then arrays,
    /// then Nullable&lt;T&gt;, and everything else goes to the type's converter.
    /// </summary>
    private static object GetParamValueFromString(Type paramType, string value)
    {
      if (paramType == typeof(string))
      {
        return value;
      }
      else if (IsComplexType(paramType))
      {
        return ConvertComplexType(paramType, value);
      }
      else if (paramType.IsArray)
      {
        return GetArrayValue(paramType, value);
      }
      else
      {
        var type = Nullable.GetUnderlyingType(paramType);
        if (type != null)
        {
          // A blank value for a nullable type gives null. Otherwise conversion uses the current
          // culture, as does the converter below, which also serves enums and the types that
          // ChangeType can't convert to, such as Guid.
          if (string.IsNullOrWhiteSpace(value))
          {
            return null;
          }

          if (type.IsEnum || !typeof(IConvertible).IsAssignableFrom(type))
          {
            return TypeDescriptor.GetConverter(type).ConvertFrom(value);
          }

          // IConvertible targets use ChangeType: "5" for an int? parameter gives 5.
          return Convert.ChangeType(value, type);
        }
        else
        {
          // Handles non-nullable value types and other types, such as "true" for bool or an enum
          // member name. An unconvertible value throws.
          var converter = TypeDescriptor.GetConverter(paramType);
          return converter.ConvertFrom(value);
        }
      }
    }

    /// <summary>
    /// Public and shared by GetParamValue and GetParamValueFromString. Arrays are excluded so they
    /// reach the collection or array paths instead.
    /// </summary>
    public static bool IsComplexType(Type typeToCheck)
    {
      return (typeToCheck.IsClass && !typeToCheck.IsArray && typeToCheck != typeof(string) && typeToCheck != typeof(object) && typeToCheck != typeof(XmlDocument));
    }
  }
}
