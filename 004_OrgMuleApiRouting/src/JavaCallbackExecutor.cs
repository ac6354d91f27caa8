/*
 * Binds a callback object to a delegate that runs it, so callers can treat it as a plain
 * Action<object> through implicit conversion or the attached type converter. Each RunJavaCallback
 * call passes the stored callback and the given payload to that delegate.
 */
using Org.Mule.Api.Dto;

namespace Org.Mule.Api.Routing
{
  using System;
  using System.ComponentModel;
  using System.Globalization;

  [TypeConverter(typeof(JavaCallbackExecutorTypeConverter))]
  public class JavaCallbackExecutor : MarshalByRefObject
  {
    private Action<JavaCallback, object> doJavaCallback;
    private JavaCallback javaCallback;

    public JavaCallbackExecutor(JavaCallback javaCallback, Action<JavaCallback, object> doJavaCallback)
    {
      this.javaCallback = javaCallback;
      this.doJavaCallback = doJavaCallback;
    }

    public void RunJavaCallback(object payload)
    {
      // The delegate decides what running the callback means; this class only pairs it with the
      // stored callback.
      this.doJavaCallback(this.javaCallback, payload);
    }

    public override object InitializeLifetimeService()
    {
      // A null lifetime service gives the remoted object an unlimited lease, so it stays alive
      // while proxies to it exist.
      return null;
    }

    /// <summary>
    /// Converting a null executor throws, because the method group is bound to the executor.
    /// </summary>
    public static implicit operator Action<object>(JavaCallbackExecutor executor)
    {
      return executor.RunJavaCallback;
    }
  }

  public class JavaCallbackExecutorTypeConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      // Any Action<T> counts, whatever T is.
      if (destinationType.IsGenericType && destinationType.GetGenericTypeDefinition() == typeof(Action<>)) return true;

      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(
        ITypeDescriptorContext context,
        CultureInfo culture,
        object value,
        Type destinationType)
    {
      // For any Action<> target the result is an Action<object> bound to RunJavaCallback.
      if (destinationType.IsGenericType && destinationType.GetGenericTypeDefinition() == typeof(Action<>)
          && value is JavaCallbackExecutor)
      {
        return new Action<object>(((JavaCallbackExecutor)value).RunJavaCallback);
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
