/*
 * Marks the methods used to test connectivity and to validate a connection; neither mark carries
 * data.
 */
using System;

namespace Org.Mule.Api.Devkit.Attributes
{

	[AttributeUsage (AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class TestConnectivityAttribute:Attribute
	{
		public TestConnectivityAttribute ()
		{
		}
	}

	[AttributeUsage (AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class ValidateConnectionAttribute:Attribute
	{
		public ValidateConnectionAttribute ()
		{
		}
	}
}
