// Stand-in for Welletec.Pilot.Common's SettingsSerializer (the maker's library is not available):
// keeps the [SerializableSetting] properties of an object in an XML file named after its UniqueName,
// in <ApplicationData>/<product name>/. Each value is written with XmlSerializer of the property type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Welletec.Pilot.Common
{
    public class SettingsSerializer : ISettingsSerializer
    {
        private const string ROOT_ELEMENT = "Settings";
        private const string SETTING_ELEMENT = "Setting";
        private const string NAME_ATTRIBUTE = "name";
        private const string VERSION_ATTRIBUTE = "version";
        private const string NULL_ATTRIBUTE = "null";

        private static readonly object CurrentSync = new object();
        private static SettingsSerializer _current;

        private readonly object _sync = new object();
        private readonly string _productName;

        public SettingsSerializer(ISettingsStoreFactory storeFactory, IKnownTypeProvider knownTypeProvider, string productName)
        {
            _productName = string.IsNullOrEmpty(productName) ? SpecialDirectoryProvider.ProductName : productName;
            lock (CurrentSync)
            {
                _current = this;
            }
        }

        /// <summary>
        /// The serializer made last; before any is made, one for SpecialDirectoryProvider.ProductName.
        /// </summary>
        public static SettingsSerializer Current
        {
            get
            {
                lock (CurrentSync)
                {
                    return _current ?? new SettingsSerializer(null, null, SpecialDirectoryProvider.ProductName);
                }
            }
        }

        public void Save(ISupportSettingsSerialization obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            var root = new XElement(ROOT_ELEMENT, new XAttribute(NAME_ATTRIBUTE, obj.UniqueName ?? string.Empty));
            foreach (var property in GetSettingProperties(obj))
            {
                var attribute = property.GetCustomAttribute<SerializableSettingAttribute>(true);
                object value;
                try
                {
                    value = property.GetValue(obj);
                }
                catch (Exception)
                {
                    // A property that cannot be read now is left out of the store.
                    continue;
                }

                var element = new XElement(SETTING_ELEMENT,
                    new XAttribute(NAME_ATTRIBUTE, property.Name),
                    new XAttribute(VERSION_ATTRIBUTE, attribute.Version));
                if (value == null)
                {
                    element.Add(new XAttribute(NULL_ATTRIBUTE, true));
                }
                else
                {
                    try
                    {
                        element.Add(SerializeValue(property.PropertyType, value));
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                root.Add(element);
            }

            var path = GetStorePath(obj);
            lock (_sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var tempPath = path + ".tmp";
                new XDocument(root).Save(tempPath);
                if (File.Exists(path))
                    File.Delete(path);
                File.Move(tempPath, path);
            }
        }

        public void Restore(ISupportSettingsSerialization obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            var properties = GetSettingProperties(obj).ToDictionary(p => p.Name);

            var defaults = new Dictionary<string, object>();
            obj.FillDefaultValues(defaults);
            foreach (var pair in defaults)
            {
                if (properties.TryGetValue(pair.Key, out var property))
                    TrySetValue(obj, property, pair.Value);
            }

            XDocument document;
            try
            {
                var path = GetStorePath(obj);
                lock (_sync)
                {
                    if (!File.Exists(path))
                        return;
                    document = XDocument.Load(path);
                }
            }
            catch (Exception)
            {
                // An unreadable store leaves the defaults.
                return;
            }

            if (document.Root == null)
                return;

            foreach (var element in document.Root.Elements(SETTING_ELEMENT))
            {
                var name = (string)element.Attribute(NAME_ATTRIBUTE);
                if (name == null || !properties.TryGetValue(name, out var property))
                    continue;

                var attribute = property.GetCustomAttribute<SerializableSettingAttribute>(true);
                var storedVersion = (int?)element.Attribute(VERSION_ATTRIBUTE) ?? 0;
                object value;
                try
                {
                    value = (bool?)element.Attribute(NULL_ATTRIBUTE) == true
                        ? null
                        : DeserializeValue(property.PropertyType, element.Elements().FirstOrDefault());
                }
                catch (Exception)
                {
                    continue;
                }

                // A value stored with another version is used only when the object converts it.
                if (storedVersion != attribute.Version && !obj.Convert(ref value, storedVersion))
                    continue;

                TrySetValue(obj, property, value);
            }
        }

        private string GetStorePath(ISupportSettingsSerialization obj)
        {
            var fileName = obj.UniqueName ?? obj.GetType().FullName;
            foreach (var c in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '_');
            return Path.Combine(SpecialDirectoryProvider.GetApplicationDataFolder(_productName), fileName + ".xml");
        }

        private static IEnumerable<PropertyInfo> GetSettingProperties(object obj)
        {
            return obj.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(p => p.GetIndexParameters().Length == 0
                            && p.CanRead && p.CanWrite
                            && p.IsDefined(typeof(SerializableSettingAttribute), true));
        }

        private static void TrySetValue(object obj, PropertyInfo property, object value)
        {
            try
            {
                if (value == null && property.PropertyType.IsValueType && Nullable.GetUnderlyingType(property.PropertyType) == null)
                    return;
                if (value != null && !property.PropertyType.IsInstanceOfType(value))
                    value = System.Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
                property.SetValue(obj, value);
            }
            catch (Exception)
            {
                // A value the property does not accept leaves what it had.
            }
        }

        private static XElement SerializeValue(Type type, object value)
        {
            var document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                var namespaces = new XmlSerializerNamespaces();
                namespaces.Add(string.Empty, string.Empty);
                new XmlSerializer(type).Serialize(writer, value, namespaces);
            }
            return document.Root;
        }

        private static object DeserializeValue(Type type, XElement element)
        {
            if (element == null)
                throw new InvalidDataException("The setting holds no value.");
            using (var reader = element.CreateReader())
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
