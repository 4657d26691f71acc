// Stand-in for Welletec.Pilot.XpsRender's graphic layer interfaces (the maker's library is not
// available): the factory, importer and modifier a host hands the renderer.
using System;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender.GraphicLayer
{
    public interface IGraphicLayerFactory
    {
        IGraphicLayerImporter GetImporter();

        IGraphicLayerModifier GetModifier();
    }

    public interface IGraphicLayerImporter
    {
        EventHandler<GraphicLayerLoadedEventArgs> OnGraphicLayersLoaded { get; set; }

        EventHandler<GraphicLayerLoadedEventArgs> OnSingleGraphicElementLoaded { get; set; }

        void LoadGraphicLayer(DocumentContext context);

        GraphicLayerLoadedEventArgs Load(DocumentContext context);

        void LoadElement(Guid graphicElementId);

        GraphicLayerLoadedEventArgs Load();
    }

    public interface IGraphicLayerModifier
    {
        event EventHandler WasChangedGraphicLayersElement;

        void SaveGraphicLayerElement(GraphicLayerElement element);

        bool Apply(object builder);

        void DeleteGraphicLayerElement(GraphicLayerElement element);
    }
}
