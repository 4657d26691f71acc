// Stand-in for Welletec.Pilot.Common's ISupportSettingsSerialization (the maker's library is not
// available): an object whose [SerializableSetting] properties SettingsSerializer keeps.
using System.Collections.Generic;

namespace Welletec.Pilot.Common
{
    public interface ISupportSettingsSerialization
    {
        /// <summary>
        /// Names the store of this object's settings.
        /// </summary>
        string UniqueName { get; }

        /// <summary>
        /// Puts the default value of each setting, by property name, into the dictionary.
        /// </summary>
        void FillDefaultValues(Dictionary<string, object> defaultValuesByName);

        /// <summary>
        /// Converts a value stored with another version; returns false when it cannot.
        /// </summary>
        bool Convert(ref object value, int version);
    }
}
