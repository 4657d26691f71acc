// Stand-in for Welletec.Pilot.DataClasses.Markups' Markup, MarkupVersion, MarkupCollection,
// MarkupFactory and MarkupSerializer (the maker's library is not available): the drawn markups of a
// remark, kept as their compact text, grouped by version and written to bytes with XmlSerializer.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Welletec.Pilot.DataClasses.Markups
{
    public class Markup
    {
        public Markup()
        {
        }

        public Markup(string data)
        {
            Data = data;
        }

        /// <summary>
        /// The markup in its compact text form.
        /// </summary>
        public string Data { get; set; }
    }

    public class MarkupVersion
    {
        public MarkupVersion()
        {
        }

        public MarkupVersion(int version, Markup[] markups)
        {
            Version = version;
            Markups = markups;
        }

        public int Version { get; set; }

        public Markup[] Markups { get; set; }
    }

    public class MarkupCollection
    {
        public MarkupCollection()
        {
        }

        public MarkupCollection(List<MarkupVersion> versions)
        {
            Versions = versions;
        }

        public List<MarkupVersion> Versions { get; set; } = new List<MarkupVersion>();
    }

    public static class MarkupFactory
    {
        public static IEnumerable<Markup> FromCompact(IList<string> compactMarkups)
        {
            return (compactMarkups ?? new List<string>()).Select(data => new Markup(data)).ToList();
        }
    }

    public static class MarkupSerializer
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(MarkupCollection));

        public static byte[] Serialize(MarkupCollection collection)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, collection);
                return stream.ToArray();
            }
        }

        public static MarkupCollection Deserialize(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                return (MarkupCollection)Serializer.Deserialize(stream);
            }
        }
    }
}
