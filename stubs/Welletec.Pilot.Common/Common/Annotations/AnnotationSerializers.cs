// Stand-in for Welletec.Pilot.Common.Annotations' AnnotationSerializers (the maker's library is not
// available): writes annotation containers to an XML string (XmlSerializer) and reads them back.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Welletec.Pilot.Common.Annotations
{
    public static class AnnotationSerializers
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<AnnotationContainer>));

        public static string SerializeToString(List<AnnotationContainer> annotations)
        {
            using (var writer = new StringWriter())
            {
                Serializer.Serialize(writer, annotations ?? new List<AnnotationContainer>());
                return writer.ToString();
            }
        }

        public static List<AnnotationContainer> DeserializeFromString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new List<AnnotationContainer>();
            using (var reader = new StringReader(text))
            {
                return (List<AnnotationContainer>)Serializer.Deserialize(reader);
            }
        }
    }
}
