/*
 * Describes a connector's package by its category, version, Maven-style coordinates and minimum
 * Mule version. The minimum version falls back to a constant whenever it is unset or blank.
 */
using System;

namespace Org.Mule.Api.Devkit.Attributes
{
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ConnectorPackageAttribute:Attribute
	{
		public const string DefaultMinMuleVersion = "3.5.0";

		public ConnectorPackageAttribute (ConnectorCategory connectorCategory, string connectorVersion)
		{
			ConnectorCategory = connectorCategory;
			ConnectorVersion = connectorVersion;
		}

		public ConnectorCategory ConnectorCategory { get; private set; }

		public string ConnectorVersion { get; private set; }

		/// <summary>
		/// The group and artifact ids have no default and stay null until set.
		/// </summary>
		public string PackageGroupId { get; set; }

		public string PackageArtifactId { get; set; }

		private string minMuleVersion;
		/// <summary>
		/// Null, "" or "  " all read back as "3.5.0"; any other value, such as "3.7.0", is returned
		/// unchanged.
		/// </summary>
		public string MinMuleVersion {
			get {
				if (string.IsNullOrWhiteSpace (this.minMuleVersion)) {
					return DefaultMinMuleVersion;
				}

				return this.minMuleVersion;
			}
			set { this.minMuleVersion = value; }
		}
	}

	public enum ConnectorCategory
	{
		Community,
		Standard,
		Select,
		Premium
	}
}
