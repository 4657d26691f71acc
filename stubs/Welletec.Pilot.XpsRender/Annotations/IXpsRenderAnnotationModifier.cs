// Stand-in for Welletec.Pilot.XpsRender's IXpsRenderAnnotationModifier (the maker's library is not
// available): where the renderer sends remarks to be stored or deleted.
using System;
using System.Collections.Generic;
using Welletec.Pilot.Common;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public interface IXpsRenderAnnotationModifier
    {
        void SaveToDb(IEnumerable<AnnotationContainerWithAttributes> annotations);

        void DeleteFromDb(Guid annotationId, IAnnotationProxy annotationProxy);

        void CopyAnnotations(IEnumerable<Tuple<AnnotationContainerWithAttributes, bool>> annotations, DateTime? version = null);
    }
}
