/*
 * Holds the viewer's settings in the form the settings serializer reads through
 * ISupportSettingsSerialization and the SerializableSetting attributes. The constructor and
 * FillDefaultValues together make a fresh object start with a non-null ProxyParams and
 * license-server detection switched on. RecentFiles starts out null until code such as
 * RecentFilesStore fills it, and Convert changes no stored value.
 */
using System.Collections.Generic;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Connection;
using Welletec.Pilot.Themes;

namespace Welletec.Pilot.PilotPDF
{
	public class ApplicationSettings : ISupportSettingsSerialization
	{
		[SerializableSetting(Version = 1)]
		public string Language { get; set; }

		[SerializableSetting(Version = 1)]
		public string UserName { get; set; }

		/// <summary>
		/// Unlike the other properties, this one is tagged with StoreKind.SystemWide instead of a
		/// Version number.
		/// </summary>
		[SerializableSetting(StoreKind.SystemWide)]
		public ProxyParams ProxyParams { get; set; }

		[SerializableSetting(Version = 1)]
		public bool CheckBetaChannel { get; set; }

		[SerializableSetting(Version = 1)]
		public bool CheckUpdateonStartUp { get; set; }

		[SerializableSetting(Version = 1)]
		public ThemeNames Theme { get; set; }

		[SerializableSetting(Version = 1)]
		public List<string> RecentFiles { get; set; }

		public ApplicationSettings()
		{
			ProxyParams = new ProxyParams();
			DetectLicenseServer = true;
		}

        [SerializableSetting(Version = 1)]
        public string LicenseServers { get; set; }

        [SerializableSetting(Version = 1)]
        public bool DetectLicenseServer { get; set; }

		string ISupportSettingsSerialization.UniqueName => "PilotPDF.System.Settings";

		/// <summary>
		/// Only DetectLicenseServer gets a default here, and it is true, the same value the
		/// constructor assigns.
		/// </summary>
		void ISupportSettingsSerialization.FillDefaultValues(Dictionary<string, object> defaultValuesByName)
        {
			defaultValuesByName[nameof(DetectLicenseServer)] = true;
		}

		/// <summary>
		/// Returns false for every value and version and leaves the value untouched.
		/// </summary>
		bool ISupportSettingsSerialization.Convert(ref object value, int version)
        {
			return false;
		}
	}
}
