/*
 * Marks the method that opens a connection, and the parameters that form its key; both marks carry
 * no data.
 */
using System;

namespace Org.Mule.Api.Devkit.Attributes
{
	[AttributeUsage (AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class ConnectAttribute:Attribute
	{
		public ConnectAttribute ()
		{
		}
	}

	/// <summary>
	/// This is the only attribute in this set that targets parameters rather than methods.
	/// </summary>
	[AttributeUsage (AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public class ConnectionKeyAttribute:Attribute
	{
		public ConnectionKeyAttribute ()
		{
		}
	}
}
