/*
 * Reads the graphic layer elements stored inside an XPS package and builds their displayable
 * content. Non-XPS documents and packages without the graphic layer part give an empty list.
 * Otherwise the part is XML-deserialized, duplicates are dropped, and each element's content
 * stream is found in the same package by content type and id and turned into content by a factory
 * built on the given dispatcher. LoadGraphicLayer reports the result through
 * OnGraphicLayersLoaded, and Load returns it directly.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Serialization;
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.GraphicLayer;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF.GraphicLayer
{
    partial class ViewerGraphicLayerImporter : IGraphicLayerImporter
    {
        // The same package part that FileSaver writes the graphic layers to.
        private const string RelsType = Constants.GRAPHIC_LAYER_RELS_TYPE;
        private const string PieceName = Constants.GRAPHIC_LAYER_PIECE_NAME;
        private const string ContentType = Constants.GRAPHIC_LAYER_CONTENT_TYPE;

        private readonly IContextThreadDispatcher _dispatcher;

        public EventHandler<GraphicLayerLoadedEventArgs> OnGraphicLayersLoaded { get; set; }
        public EventHandler<GraphicLayerLoadedEventArgs> OnSingleGraphicElementLoaded { get; set; }

        public ViewerGraphicLayerImporter(IContextThreadDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void LoadGraphicLayer(DocumentContext context)
        {
            // The package is read on the calling thread even when no handler is set; the event is
            // raised only if one is.
            OnGraphicLayersLoaded?.Invoke(this, Load(context));
        }

        public GraphicLayerLoadedEventArgs Load(DocumentContext context)
        {
            // Non-XPS documents return an empty list without opening the package.
            if (context.Strategy.DocumentKind != Welletec.Pilot.XpsRender.TileRender.DocumentKind.Xps)
            {
                return new GraphicLayerLoadedEventArgs(new List<GraphicLayerElement>(0));
            }

            return context.UseOriginalPackage(package =>
                {
                    var hasGraphicLayerPart = XpsTools.IsDataFileExist(package, RelsType, PieceName, ContentType);
                    IList<GraphicLayerElement> graphicLayerElements = new List<GraphicLayerElement>(0);
                    if (hasGraphicLayerPart)
                    {
                        using (var stream = XpsTools.GetStreamInPackage(package, RelsType, PieceName, ContentType, false))
                        {
                            var serializer = new XmlSerializer(typeof(GraphicLayerElementSaveObj));
                            // If the root is not a GraphicLayerElementSaveObj, the list stays
                            // empty and the loop below does nothing.
                            if (serializer.Deserialize(stream) is GraphicLayerElementSaveObj obj)
                            {
                                // GraphicLayerElementComparer removes duplicates, so an element
                                // stored twice is loaded once.
                                graphicLayerElements = obj.GraphicLayerElements.Distinct(new XpsTools.GraphicLayerElementComparer()).ToList();
                            }

                            var factory = new GraphicElementContentFactory(_dispatcher);
                            var packagingStrategy = new GraphicLayerXpsPackagingStrategy(package);
                            foreach (var item in graphicLayerElements)
                            {
                                var contentStream = packagingStrategy.GetPackageStream(item.ContentType, item.ContentId, false);
                                // Content is attached to each element in place, so the list
                                // returned below carries it.
                                item.GraphicLayerElementContent = factory.MakeContent(item.ContentType, IoUtils.CreateMemoryStream(contentStream));
                            }
                        }
                    }
                    return new GraphicLayerLoadedEventArgs(graphicLayerElements);
                }
            );
        }

        public void LoadElement(Guid graphicElementId)
        {
        }

        public GraphicLayerLoadedEventArgs Load()
        {
            //load is not processing for general packaging
            throw new NotSupportedException();
        }

    }
}
