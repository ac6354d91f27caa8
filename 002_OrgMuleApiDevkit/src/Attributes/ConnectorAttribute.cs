/*
 * Marks a connector class with a required name and friendly name, storing the name in lower case.
 */
using System;

namespace Org.Mule.Api.Devkit.Attributes
{
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ConnectorAttribute:Attribute
	{
		public ConnectorAttribute (string name, string friendlyName)
		{
			Name = name;
			FriendlyName = friendlyName;
		}

		private string name;

		public string Name {
			get {
				return name;
			}
			private set {
				// A name of "MyConn" is stored as "myconn"; a null name throws when
				// ToLowerInvariant is called on it.
				name = value.ToLowerInvariant ();
			}
		}

		public string FriendlyName { get; private set; }
	}
}
