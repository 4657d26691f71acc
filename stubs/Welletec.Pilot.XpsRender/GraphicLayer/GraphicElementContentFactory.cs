// Stand-in for Welletec.Pilot.XpsRender's GraphicElementContentFactory (the maker's library is not
// available): builds an element's content from its content part; here the content keeps the bytes.
using System.IO;
using Welletec.Pilot.Common;

namespace Welletec.Pilot.XpsRender.GraphicLayer
{
    public class GraphicElementContentFactory
    {
        public GraphicElementContentFactory(IContextThreadDispatcher dispatcher)
        {
        }

        /// <summary>
        /// A null stream (no content part) gives null.
        /// </summary>
        public GraphicLayerElementContent MakeContent(string contentType, Stream stream)
        {
            if (stream == null)
                return null;
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return new GraphicLayerElementContent(contentType, copy.ToArray());
            }
        }
    }
}
