// Stand-in for the content of Welletec.Pilot.XpsRender's graphic layer elements (the maker's
// library is not available): the real one is a drawing built from the content part; here it keeps
// the part's bytes and content type.
namespace Welletec.Pilot.XpsRender.GraphicLayer
{
    public class GraphicLayerElementContent
    {
        public GraphicLayerElementContent(string contentType, byte[] data)
        {
            ContentType = contentType;
            Data = data;
        }

        public string ContentType { get; }

        public byte[] Data { get; }
    }
}
