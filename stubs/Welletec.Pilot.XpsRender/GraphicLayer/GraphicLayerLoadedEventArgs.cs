// Stand-in for Welletec.Pilot.XpsRender's GraphicLayerLoadedEventArgs (the maker's library is not
// available): the graphic layer elements an importer loaded.
using System;
using System.Collections.Generic;

namespace Welletec.Pilot.XpsRender.GraphicLayer
{
    public class GraphicLayerLoadedEventArgs : EventArgs
    {
        public GraphicLayerLoadedEventArgs(IList<GraphicLayerElement> graphicLayerElements)
        {
            GraphicLayerElements = graphicLayerElements;
        }

        public IList<GraphicLayerElement> GraphicLayerElements { get; }
    }
}
