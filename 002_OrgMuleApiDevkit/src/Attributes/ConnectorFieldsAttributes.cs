/*
 * Attaches a summary, a friendly name and a default value to properties or parameters. The summary
 * and default are normalised so a null argument becomes an empty string. The friendly name is kept
 * exactly as passed, so it can be null.
 */
using System;

namespace Org.Mule.Api.Devkit.Attributes
{
	[AttributeUsage (AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public class SummaryAttribute:Attribute
	{
		public SummaryAttribute (string summary)
		{
			// [Summary(null)] reads back as "", never null.
			Summary = summary ?? string.Empty;
		}

		public string Summary { get; private set; }
	}

	[AttributeUsage (AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public class FriendlyNameAttribute:Attribute
	{
		public FriendlyNameAttribute (string friendlyName)
		{
			// There is no null check here, unlike the summary and default attributes.
			FriendlyName = friendlyName;
		}

		public string FriendlyName { get; private set; }
	}

	[AttributeUsage (AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public class DefaultAttribute:Attribute
	{
		public DefaultAttribute (string defaultValue)
		{
			// A null default is turned into "", so an absent default and an explicit empty one
			// look the same.
			this.DefaultValue = defaultValue ?? string.Empty;
		}

		public string DefaultValue { get; private set; }
	}
}
