/*
 * Plays the Java host for one call: it turns the command line into a stub host message and a
 * ProcessRequest, runs them through a Router, and prints each log and instrumentation event and
 * then the resulting payload. It exits with 2 on bad usage, 1 when the call throws, and 0
 * otherwise.
 */
namespace Org.Mule.Api.Example
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using System.Text;
  using Org.Mule.Api.Dto;
  using Org.Mule.Api.Routing;

  /// <summary>
  /// Does the Java host's part: builds a host message and a request from the command line, runs
  /// them through the Router, and prints its events and the resulting payload.
  /// </summary>
  public static class Program
  {
    public static int Main(string[] args)
    {
      if (args.Length < 3)
      {
        Console.Error.WriteLine("usage: example.exe ASSEMBLY TYPE \"METHOD(SIGNATURE)\" [NAME=VALUE ...] [@NAME=VALUE ...] [--full-trust]");
        return 2;
      }

      var assemblyPath = Path.GetFullPath(args[0]);
      // GetAssemblyName reads the assembly's identity from the file without loading it into this
      // domain.
      var request = new ProcessRequest
      {
        ConnectorAssemblyFilePath = assemblyPath,
        AssemblyFullyQualifiedName = AssemblyName.GetAssemblyName(assemblyPath).FullName,
        TypeName = args[1],
        MethodName = args[2],
        MethodArguments = new Dictionary<string, object>()
      };

      // The payload is the standard input when that is redirected.
      var message = new org.mule.api.MuleMessage(Console.IsInputRedirected ? Console.In.ReadToEnd() : string.Empty);
      foreach (var arg in args.Skip(3))
      {
        // Splitting into at most two parts keeps any later '=' in the value: "q=a=b" gives the
        // name "q" and the value "a=b".
        var pair = arg.Split(new[] { '=' }, 2);
        // This is checked before the pair test because "--full-trust" has no '=' and would
        // otherwise be rejected.
        if (arg == "--full-trust")
        {
          request.FullTrust = true;
        }
        else if (pair.Length < 2)
        {
          Console.Error.WriteLine("not NAME=VALUE: " + arg);
          return 2;
        }
        else if (pair[0].StartsWith("@"))
        {
          message.setInboundProperty(pair[0].Substring(1), pair[1]);
        }
        else
        {
          // A repeated name keeps its last value.
          request.MethodArguments[pair[0]] = pair[1];
        }
      }

      // Disposing the router disposes every component manager it created.
      using (var router = new Router())
      {
        router.MessageLogged += (sender, e) => Console.WriteLine("log: " + e.Message);
        router.InstrumentationFired += (sender, e) => Console.WriteLine("event {0}: {1}", e.Id, e.Message);
        try
        {
          var payload = ((MuleMessage)router.Process(message, request, false).Result).Payload;
          Console.WriteLine(payload is byte[] ? Encoding.UTF8.GetString((byte[])payload) : payload);
          return 0;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("error: " + ex.Message);
          return 1;
        }
      }
    }
  }
}
