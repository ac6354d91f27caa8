/*
 * Marks properties or parameters as optional or as passwords, and places them on a tab, in a group
 * and at an order position.
 */
using System;

namespace Org.Mule.Api.Devkit.Attributes
{
	[AttributeUsage (AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public class OptionalAttribute:Attribute
	{
		public OptionalAttribute ()
		{
		}
	}

	[AttributeUsage (AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public class PlacementAttribute:Attribute
	{
		public PlacementAttribute ()
		{
			// Order starts at 1 when not set, while Tab and Group stay null.
			this.Order = 1;
		}

		public string Tab { get; set; }

		public string Group { get; set; }

		public int Order { get; set; }
	}

	[AttributeUsage (AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public class PasswordAttribute:Attribute
	{
		public PasswordAttribute ()
		{
		}
	}
}
