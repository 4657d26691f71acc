// Stand-in for Welletec.Pilot.XpsRender's GraphicLayerElementSaveObj (the maker's library is not
// available): the list of graphic layer elements as stored (XmlSerializer) in the graphic layers
// part.
using System.Collections.Generic;

namespace Welletec.Pilot.XpsRender.GraphicLayer
{
    public class GraphicLayerElementSaveObj
    {
        public List<GraphicLayerElement> GraphicLayerElements { get; set; } = new List<GraphicLayerElement>();
    }
}
