/*
 * Holds marker attributes for disconnect and metadata methods; none of them store any value.
 */
using System;

namespace Org.Mule.Api.Devkit.Attributes
{
	[AttributeUsage (AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class DisconnectAttribute:Attribute
	{
		public DisconnectAttribute ()
		{
		}
	}

	/// <summary>
	/// Without an AttributeUsage, this and the two attributes below take the defaults: any target,
	/// single use, inherited.
	/// </summary>
	public class MetaDataKeyRetrieverAttribute:Attribute
	{
		public MetaDataKeyRetrieverAttribute ()
		{
		}
	}

	public class MetaDataRetrieverAttribute:Attribute
	{
		public MetaDataRetrieverAttribute ()
		{
		}
	}

	public class MetaDataCategoryAttribute:Attribute
	{
		public MetaDataCategoryAttribute ()
		{
		}
	}

}
