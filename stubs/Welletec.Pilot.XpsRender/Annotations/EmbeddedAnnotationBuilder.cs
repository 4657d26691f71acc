// Stand-in for Welletec.Pilot.XpsRender's EmbeddedAnnotationBuilder (the maker's library is not
// available): the remarks stored in the document's own package. On creation it reads the
// annotations part of an XPS document (the form the program's FileSaver writes); remarks the viewer
// adds later through AddAnnotation are kept with them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Welletec.Pilot.ClientCore.ObjectCard;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Annotations;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.DataClasses.Markups;
using Welletec.Pilot.XpsRender.Annotations.Interfaces;
using Welletec.Pilot.XpsRender.TileRender;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public class EmbeddedAnnotationBuilder : IAnnotationBuilder
    {
        private const string DATE_FORMAT = "yyyyMMddTHHmmss";

        private readonly object _lock = new object();
        private readonly List<AnnotationContainerWithAttributes> _annotations;

        public EmbeddedAnnotationBuilder(IOnAnnotationLoadListener listener, IAnnotationProxy annotationProxy, DocumentContext context)
        {
            _annotations = Read(context);
        }

        public IEnumerable<AnnotationContainerWithAttributes> GetAnnotations()
        {
            lock (_lock)
                return _annotations.ToList();
        }

        public AnnotationContainerWithAttributes GetAnnotation(Guid annotationId)
        {
            lock (_lock)
                return _annotations.FirstOrDefault(a => a.Id == annotationId);
        }

        /// <summary>
        /// Stored remarks have no states.
        /// </summary>
        public IEnumerable<Tuple<string, string>> GetStates(Guid annotationId)
        {
            return Enumerable.Empty<Tuple<string, string>>();
        }

        /// <summary>
        /// Adds the remark, or replaces the one with the same id.
        /// </summary>
        public void AddAnnotation(AnnotationContainerWithAttributes annotation)
        {
            lock (_lock)
            {
                _annotations.RemoveAll(a => a.Id == annotation.Id);
                _annotations.Add(annotation);
            }
        }

        private static List<AnnotationContainerWithAttributes> Read(DocumentContext context)
        {
            if (context?.Strategy == null || context.Strategy.DocumentKind != DocumentKind.Xps)
                return new List<AnnotationContainerWithAttributes>();

            try
            {
                return ReadPackage(context);
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is FormatException)
            {
                // A package that cannot be read has no remarks to show.
                return new List<AnnotationContainerWithAttributes>();
            }
        }

        private static List<AnnotationContainerWithAttributes> ReadPackage(DocumentContext context)
        {
            return context.UseOriginalPackage(package =>
            {
                if (!XpsTools.IsDataFileExist(package, Constants.ANNOTATIONS_RELS_TYPE, Constants.ANNOTATIONS_PIECE_NAME,
                        Constants.ANNOTATIONS_CONTENT_TYPE))
                    return new List<AnnotationContainerWithAttributes>();
                using (var stream = XpsTools.GetStreamInPackage(package, Constants.ANNOTATIONS_RELS_TYPE,
                           Constants.ANNOTATIONS_PIECE_NAME, Constants.ANNOTATIONS_CONTENT_TYPE, false))
                {
                    return DAnnotations.Deserialize(stream).Annotations.Select(ToContainer).ToList();
                }
            });
        }

        private static AnnotationContainerWithAttributes ToContainer(DAnnotation annotation)
        {
            var result = new AnnotationContainerWithAttributes
            {
                Author = annotation.Author,
                CreatedDate = DateTime.TryParseExact(annotation.CreationDate, DATE_FORMAT, CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out var date) ? date : DateTime.MinValue
            };

            if (!string.IsNullOrEmpty(annotation.Markups))
            {
                result.IsMarkupsAnnotation = true;
                result.Id = annotation.AnnotationId;
                var collection = MarkupSerializer.Deserialize(Convert.FromBase64String(annotation.Markups));
                result.Markups = collection.Versions
                    .SelectMany(version => version.Markups ?? new Markup[0])
                    .Select(markup => new AnnotationMarkup { Markup = markup.Data })
                    .ToList();
            }
            else
            {
                result.Annotation = AnnotationSerializers.DeserializeFromString(annotation.Annotation).FirstOrDefault();
                result.Id = result.Annotation?.AnnotationId ?? annotation.AnnotationId;
            }

            if (annotation.AnnotationText != null)
            {
                result.Attributes[SystemAttributesNames.SYS_ATTR_NAME_TEXT] =
                    new ObjectCardAttributeValue(annotation.AnnotationText, false, null);
            }
            return result;
        }
    }
}
