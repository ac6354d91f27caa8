/*
 * Marks a processor method, with a name and a friendly name that both default to empty strings.
 */
using System;

namespace Org.Mule.Api.Devkit.Attributes
{
	[AttributeUsage (AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class ProcessorAttribute:Attribute
	{
		public ProcessorAttribute ()
		{
			this.Name = string.Empty;
			this.FriendlyName = string.Empty;
		}

		public string Name { get; set; }

		public string FriendlyName { get; set; }
	}
}
