// Stand-in for Welletec.Pilot.XpsRender's IAnnotationBuilder (the maker's library is not available):
// the remarks of the shown document.
using System;
using System.Collections.Generic;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public interface IAnnotationBuilder
    {
        IEnumerable<AnnotationContainerWithAttributes> GetAnnotations();

        /// <summary>
        /// Null when there is no remark with this id.
        /// </summary>
        AnnotationContainerWithAttributes GetAnnotation(Guid annotationId);

        /// <summary>
        /// The states of a remark as (state name, value) pairs.
        /// </summary>
        IEnumerable<Tuple<string, string>> GetStates(Guid annotationId);
    }
}
