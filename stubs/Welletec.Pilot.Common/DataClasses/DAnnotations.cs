// Stand-in for Welletec.Pilot.DataClasses' DAnnotation and DAnnotations (the maker's library is not
// available): the remarks of a document as stored in its package, written and read with
// XmlSerializer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Welletec.Pilot.DataClasses
{
    [Serializable]
    public class DAnnotation
    {
        public Guid AnnotationId { get; set; }

        /// <summary>
        /// The serialized annotation containers (AnnotationSerializers).
        /// </summary>
        public string Annotation { get; set; }

        /// <summary>
        /// Base64 of the serialized markups, for a markups annotation.
        /// </summary>
        public string Markups { get; set; }

        public string AnnotationText { get; set; }

        public string TypeName { get; set; }

        /// <summary>
        /// yyyyMMddTHHmmss.
        /// </summary>
        public string CreationDate { get; set; }

        public string Author { get; set; }
    }

    [Serializable]
    [XmlRoot("Annotations")]
    public class DAnnotations
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(DAnnotations));

        public List<DAnnotation> Annotations { get; set; } = new List<DAnnotation>();

        public void Serialize(Stream stream)
        {
            Serializer.Serialize(stream, this);
        }

        public static DAnnotations Deserialize(Stream stream)
        {
            return (DAnnotations)Serializer.Deserialize(stream);
        }
    }
}
