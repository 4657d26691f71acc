// Stand-in for Welletec.Pilot.DataClasses' DAnnotationMessage and AnnotationMessages (the maker's
// library is not available): the chat messages of remarks as stored in a document package, written
// and read with XmlSerializer. Two messages with the same Id are the same message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Welletec.Pilot.DataClasses
{
    [Serializable]
    public class DAnnotationMessage
    {
        public Guid Id { get; set; }

        public Guid AnnotationId { get; set; }

        public string Text { get; set; }

        public override bool Equals(object obj)
        {
            return obj is DAnnotationMessage other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    [Serializable]
    [XmlRoot("AnnotationMessages")]
    public class AnnotationMessages
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(AnnotationMessages));

        public List<DAnnotationMessage> Messages { get; set; } = new List<DAnnotationMessage>();

        public void Serialize(Stream stream)
        {
            Serializer.Serialize(stream, this);
        }

        public static AnnotationMessages Deserialize(Stream stream)
        {
            return (AnnotationMessages)Serializer.Deserialize(stream);
        }
    }
}
