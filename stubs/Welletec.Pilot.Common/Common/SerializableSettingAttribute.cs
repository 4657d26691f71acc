// Stand-in for Welletec.Pilot.Common's SerializableSettingAttribute (the maker's library is not
// available): marks a property that SettingsSerializer saves and restores.
using System;

namespace Welletec.Pilot.Common
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class SerializableSettingAttribute : Attribute
    {
        public SerializableSettingAttribute()
        {
        }

        /// <summary>
        /// This stand-in keeps every setting in the same place, whatever the store kind.
        /// </summary>
        public SerializableSettingAttribute(StoreKind storeKind)
        {
        }

        /// <summary>
        /// Version of the stored form; a stored value of another version goes through
        /// ISupportSettingsSerialization.Convert.
        /// </summary>
        public int Version { get; set; }
    }
}
