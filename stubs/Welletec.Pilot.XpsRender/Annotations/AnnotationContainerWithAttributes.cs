// Stand-in for Welletec.Pilot.XpsRender's AnnotationContainerWithAttributes (the maker's library is
// not available): one remark with its card attributes (by attribute name), author and creation date;
// either a stored annotation container or a list of drawn markups.
using System;
using System.Collections.Generic;
using Welletec.Pilot.ClientCore.ObjectCard;
using Welletec.Pilot.Common.Annotations;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public class AnnotationContainerWithAttributes
    {
        public Guid Id { get; set; }

        public AnnotationContainer Annotation { get; set; }

        public bool IsMarkupsAnnotation { get; set; }

        public List<AnnotationMarkup> Markups { get; set; } = new List<AnnotationMarkup>();

        public Dictionary<string, ObjectCardAttributeValue> Attributes { get; set; } = new Dictionary<string, ObjectCardAttributeValue>();

        public string Author { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
