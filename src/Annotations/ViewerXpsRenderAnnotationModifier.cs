/*
 * Routes annotation saves and deletes from the renderer to the file saver. Deletes pass on only
 * the annotation id; the proxy argument is not consulted.
 */
using System;
using System.Collections.Generic;
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.Annotations;

namespace Welletec.Pilot.PilotPDF.Annotations
{
    class ViewerXpsRenderAnnotationModifier : IXpsRenderAnnotationModifier
    {
        private readonly IFileSaver _fileSaver;
        private readonly IAnnotationManager _annotationManager;

        public ViewerXpsRenderAnnotationModifier(IFileSaver fileSaver, IAnnotationManager annotationManager)
        {
            _fileSaver = fileSaver;
            _annotationManager = annotationManager;
        }

        public void SaveToDb(IEnumerable<AnnotationContainerWithAttributes> annotations)
        {
            // The whole batch goes to the file saver in one call.
            _fileSaver.SaveAnnotations(annotations);
        }

        public void DeleteFromDb(Guid annotationId, IAnnotationProxy annotationProxy)
        {
            _fileSaver.DeleteAnnotation(annotationId);
        }

        public void CopyAnnotations(IEnumerable<System.Tuple<AnnotationContainerWithAttributes, bool>> annotations, DateTime? version = null)
        {
        }
    }
}
