/*
 * Defines metadata types: an empty MetaData class, a key with an id and display name, and a tree
 * of named objects. Each node has a type and child fields and is serialised with Json.NET.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Org.Mule.Api.Devkit.Metadata
{
	public class MetaData
	{
		public MetaData ()
		{
		}
	}

	public class MetaDataKey
	{
		public string Id { get; set; }

		public string DisplayName { get; set; }

		public MetaDataKey ()
		{
		}
	}
		

	public class MetadataObject
	{

		public string Name { get; set; }

		/// <summary>
		/// The type is written as its name, for example "String" rather than its number 6.
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public MetadataType MetadataType { get; set; }

		/// <summary>
		/// Children are nodes of the same type, so the tree can nest to any depth; this is null
		/// unless set.
		/// </summary>
		public IEnumerable<MetadataObject> Fields { get; set; }

		public MetadataObject()
		{
		}
	}

	public enum MetadataType
	{
		Unknown,
		Boolean,
		Integer,
		Double,
		Decimal,
		Float,
		String,
		Short,
		Long,
		Byte,
		Date,
		DateTime,
		List,
		Map
	}
}
