// Stand-in for Welletec.Pilot.Common.Annotations' AnnotationContainer (the maker's library is not
// available): one annotation as it is stored in a document.
using System;

namespace Welletec.Pilot.Common.Annotations
{
    [Serializable]
    public class AnnotationContainer
    {
        public Guid AnnotationId { get; set; }
    }
}
