// Stand-in for Welletec.Pilot.XpsRender's GraphicLayerElement (the maker's library is not
// available): one drawing placed over the document; its content lives in a package part of its own,
// named by ContentId and ContentType.
using System;
using System.Xml.Serialization;

namespace Welletec.Pilot.XpsRender.GraphicLayer
{
    public class GraphicLayerElement
    {
        public Guid ElementId { get; set; }

        public Guid ContentId { get; set; }

        public string ContentType { get; set; }

        /// <summary>
        /// The loaded content; not part of the stored element list.
        /// </summary>
        [XmlIgnore]
        public GraphicLayerElementContent GraphicLayerElementContent { get; set; }
    }
}
