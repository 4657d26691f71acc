using System;
using Welletec.Pilot.XpsRender.GraphicLayer;

namespace Welletec.Pilot.PilotPDF.GraphicLayer
{
    /// <summary>
    /// Saves graphic-layer elements through the file saver and announces each change; applying and deleting
    /// are no-ops.
    /// </summary>
    internal class GraphicLayerModifier : IGraphicLayerModifier
    {
        private readonly IFileSaver _fileSaver;

        public GraphicLayerModifier(IFileSaver fileSaver)
        {
            _fileSaver = fileSaver;
        }

        public event EventHandler WasChangedGraphicLayersElement;

        public void SaveGraphicLayerElement(GraphicLayerElement element)
        {
            // The change is announced before saving, so handlers run even if the save then throws.
            WasChangedGraphicLayersElement?.Invoke(this, EventArgs.Empty);
            _fileSaver.SaveGraphicLayerElement(element);
        }

        public bool Apply(object builder)
        {
            // Always false: this modifier adds nothing to the builder.
            return false;
        }

        public void DeleteGraphicLayerElement(GraphicLayerElement element)
        {
        }
    }
}
