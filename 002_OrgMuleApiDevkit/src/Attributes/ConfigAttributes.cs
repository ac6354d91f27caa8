/*
 * Declares the attributes that mark a connector's configuration: properties, the configuration and
 * connection-management classes, and connection-identifier and source methods. They only carry
 * values set in attribute syntax and hold no logic. The class-level attributes are not inherited.
 * The method-level ones are inherited, so overriding methods keep the mark. Most string properties
 * start empty rather than null, so readers can test their length without a null check.
 */
using System;

namespace Org.Mule.Api.Devkit.Attributes
{
	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
	public class ConfigurableAttribute:Attribute
	{
		public ConfigurableAttribute ()
		{
		}
	}

	[AttributeUsage (AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
	public class ConfigAttribute:Attribute
	{
		public ConfigAttribute ()
		{
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ConfigurationAttribute:Attribute
	{
		public ConfigurationAttribute ()
		{
			// Both names default to empty, so a bare [Configuration] yields two empty strings,
			// never null.
			this.ConfigElementName = string.Empty;
			this.FriendlyName = string.Empty;
		}

		public string ConfigElementName { get; set; }

		public string FriendlyName { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ConnectionManagementAttribute:Attribute
	{
		public ConnectionManagementAttribute ()
		{
			this.ConfigElementName = string.Empty;
			this.FriendlyName = string.Empty;
		}

		public string ConfigElementName { get; set; }

		public string FriendlyName { get; set; }
	}

	[AttributeUsage (AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class ConnectionIdentifierAttribute:Attribute
	{
		public ConnectionIdentifierAttribute ()
		{
		}
	}

	[AttributeUsage (AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class SourceAttribute:Attribute
	{
		public SourceAttribute ()
		{
			this.Name = string.Empty;
			this.FriendlyName = string.Empty;
		}

		/// <summary>
		/// This property has no setter, so it cannot be named in attribute syntax; it always reads
		/// NONE.
		/// </summary>
		public SourceThreadingModel ThreadingModel {
			get {
				return SourceThreadingModel.NONE;
			}
		}

		/// <summary>
		/// This property is read-only too and always returns NONE, the enum's only member.
		/// </summary>
		public SourceStrategy SourceStrategy {
			get {
				return SourceStrategy.NONE;
			}
		}

		public string Name { get; set; }

		public string FriendlyName { get; set; }
	}

	public enum SourceThreadingModel
	{
		NONE
	}

	public enum SourceStrategy
	{
		NONE
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class RequiresEnterpriseLicenseAttribute:Attribute
	{
		public RequiresEnterpriseLicenseAttribute ()
		{
			// Evaluation defaults to allowed; only an explicit AllowEval = false turns it off.
			this.AllowEval = true;
		}

		public bool AllowEval { get; set; }
	}
}
