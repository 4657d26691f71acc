/*
 * Hands out the viewer's graphic-layer importers and modifiers. Each call builds a new instance
 * from the dependencies captured at construction: the importer gets the context-thread dispatcher
 * and the modifier gets the file saver.
 */
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.GraphicLayer;

namespace Welletec.Pilot.PilotPDF.GraphicLayer
{
    internal class ViewerGraphicLayerFactory : IGraphicLayerFactory
    {
        private readonly IFileSaver _fileSaver;
        private readonly IContextThreadDispatcher _dispatcher;

        public ViewerGraphicLayerFactory(IFileSaver fileSaver, IContextThreadDispatcher dispatcher)
        {
            _fileSaver = fileSaver;
            _dispatcher = dispatcher;
        }

        public IGraphicLayerImporter GetImporter()
        {
            return new ViewerGraphicLayerImporter(_dispatcher);
        }

        public IGraphicLayerModifier GetModifier()
        {
            return new GraphicLayerModifier(_fileSaver);
        }
    }
}
