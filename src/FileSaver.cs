/*
 * Collects a document's unsaved edits in memory and writes them into its package on demand.
 * Callers record edits through the Save and Delete methods, which only update the pending lists,
 * fields and flags; the Has properties report whether anything is pending. Process takes a
 * modifiable copy of the document source and runs the writers in a fixed order: signatures,
 * annotation messages, annotations, graphic layer elements, text labels and barcode. Each writer
 * opens the same stream as a package, writes its part and disposes the package before the next one
 * begins. The message and graphic layer writers clear their own lists after writing; Reset clears
 * the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Annotations;
using Welletec.Pilot.ClientCore.ObjectCard;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.DataClasses.Markups;
using Welletec.Pilot.XpsRender;
using Welletec.Pilot.XpsRender.Annotations;
using Welletec.Pilot.XpsRender.BarcodeLabels;
using Welletec.Pilot.XpsRender.GraphicLayer;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.PilotPDF.Properties;
using Welletec.Pilot.XpsRender.Tools;
using System.Xml.Serialization;

namespace Welletec.Pilot.PilotPDF
{
    internal class FileSaver : IFileSaver
    {
        /// <summary>
        /// Ids of single messages to drop from the stored message part; they are applied after
        /// pending messages are merged in.
        /// </summary>
        private readonly List<Guid> _messagesToDelete = new List<Guid>();
        /// <summary>
        /// Annotation ids whose stored messages are all to be dropped; filled by DeleteAnnotation
        /// and DeleteAllMessagesFromAnnotation.
        /// </summary>
        private readonly List<Guid> _annotationsToClearMessages = new List<Guid>();
        /// <summary>
        /// New or edited messages; an equal entry is replaced rather than duplicated, both here and
        /// in the stored part.
        /// </summary>
        private readonly List<DAnnotationMessage> _annotationMessagesToSave = new List<DAnnotationMessage>();
        /// <summary>
        /// Holds at most one element per ElementId, since SaveGraphicLayerElement replaces any
        /// element with the same id.
        /// </summary>
        private readonly List<GraphicLayerElement> _graphicLayerElementsToSave = new List<GraphicLayerElement>();

        private bool _hasRotation;
        private bool _hasAnnotationChanges;
        private IAnnotationHandler _annotationHandler;
        private TextLabelList _labelsToSave;
        private string _barcodeToSave;

        public bool HasSignatures { get; private set; }
        public bool HasRotation
        {
            get { return _hasRotation; }
            // Rotating a signed document is refused: once HasSignatures is set, any assignment,
            // even of false, throws until the signature flag is cleared.
            set
            {
                if (HasSignatures)
                    throw new InvalidOperationException(Resources.UnableRotateSignedFile);
                _hasRotation = value;
            }
        }

        public bool HasAnnotationsToSave
        {
            get
            {
                // Pending message work also counts as an annotation change. Process clears the
                // message lists before UpdateAnnotationsInFile reads this, so at that point only
                // _hasAnnotationChanges can still make it true.
                return _hasAnnotationChanges || _annotationMessagesToSave.Any() || _messagesToDelete.Any() ||
                       _annotationsToClearMessages.Any();
            }
        }

        public bool HasGraphicLayerElementsToSave
        {
            get { return _graphicLayerElementsToSave != null && _graphicLayerElementsToSave.Any(); }
        }

        public bool HasTextLabelsToSave => _labelsToSave.Any();

        /// <summary>
        /// A null or empty barcode means none is pending; Reset sets it to empty.
        /// </summary>
        public bool HasBarcodeToSave => !String.IsNullOrEmpty(_barcodeToSave);

        public List<DigitalSignature> DigitalSignatures { get; private set; }

        internal FileSaver(IAnnotationHandler annotationHandler)
        {
            _annotationHandler = annotationHandler;
            DigitalSignatures = new List<DigitalSignature>();
            _labelsToSave = new TextLabelList();
        }

        /// <summary>
        /// Marks the document as signed, which also locks rotation, and appends only signatures not
        /// already in the list by Equals. Process later replaces the list with the signatures read
        /// from the document's signature stream.
        /// </summary>
        public void SaveSignatures(List<DigitalSignature> digitalSignatures)
        {
            HasSignatures = true;
            DigitalSignatures.AddRange(digitalSignatures.Where(s => !DigitalSignatures.Contains(s)));
        }

        public void SaveAnnotations(IEnumerable<AnnotationContainerWithAttributes> annotations)
        {
            // Only the fact of a change is kept; the annotations written are read from the
            // annotation handler at save time. An empty sequence leaves the flag as it was.
            if (annotations.Any())
                _hasAnnotationChanges = true;
        }

        public void Process(DocumentContext context, bool reset)
        {
            // Every writer works on this one stream, so each one sees the parts written by the
            // writers before it.
            var outStream = context.ModifyStream(DocumentUsageArea.DocumentSource);

            try
            {
                if (HasSignatures)
                    SaveSignaturesToFile(outStream, context.GetStream(DocumentUsageArea.Signatures));

                if (_annotationMessagesToSave.Any() || _messagesToDelete.Any() || _annotationsToClearMessages.Any())
                    UpdateMessagesInFile(outStream, _annotationMessagesToSave, _messagesToDelete);

                // Called without a check because it returns early itself when nothing is pending.
                UpdateAnnotationsInFile(outStream);

                if (_graphicLayerElementsToSave.Any())
                    UpdateGraphicLayerElementsInFile(outStream);

                if (_labelsToSave.Any())
                    UpdateTextElementInFile(_labelsToSave.TextLabelListToString(),
                        outStream, Constants.LABELS_RELS_TYPE, Constants.LABELS_PIECE_NAME, Constants.LABELS_CONTENT_TYPE);

                if (!String.IsNullOrEmpty(_barcodeToSave))
                {
                    UpdateTextElementInFile(_barcodeToSave,
                        outStream, Constants.BARCODE_RELS_TYPE, Constants.BARCODE_PIECE_NAME, Constants.BARCODE_CONTENT_TYPE);
                }

                // Only a stream that every writer has finished becomes the current document source;
                // when one throws, the source stays as it was.
                outStream.Register();
            }
            finally 
            {
                // Pending state is reset only when the caller asks, even when a writer throws.
                if (reset)
                    Reset();
            }
        }

        /// <summary>
        /// Replaces the content of one text part, labels or barcode here, named by its relationship
        /// type, part name and content type. The true flag matches every write path in this class;
        /// the read paths pass false.
        /// </summary>
        private void UpdateTextElementInFile(string element, Stream copy, string relsType, string dataFile, string contentType)
        {
            using (var pkg = Package.Open(copy, FileMode.Open, FileAccess.ReadWrite))
            {
                using (var stream = XpsTools.GetStreamInPackage(pkg, relsType, dataFile, contentType, true))
                {
                    using (var writer = new StreamWriter(stream))
                    {
                        // Disposing the writer, then the part stream, then the package pushes the
                        // text through to the copy stream.
                        writer.Write(element);
                        writer.Flush();
                    }
                }
            }
        }

        private void UpdateGraphicLayerElementsInFile(Stream outStream)
        {
            using (var pkg = Package.Open(outStream, FileMode.Open, FileAccess.ReadWrite))
            {
                // Merges with what is already stored: stored elements whose ElementId is not
                // pending are appended, so pending versions win. For stored A and B with pending
                // B2 and C, the part is rewritten as B2, C, A.
                if (XpsTools.IsDataFileExist(pkg, Constants.GRAPHIC_LAYER_RELS_TYPE, Constants.GRAPHIC_LAYER_PIECE_NAME,
                            Constants.GRAPHIC_LAYER_CONTENT_TYPE))
                {
                    using (var stream = XpsTools.GetStreamInPackage(pkg, Constants.GRAPHIC_LAYER_RELS_TYPE, Constants.GRAPHIC_LAYER_PIECE_NAME,
                            Constants.GRAPHIC_LAYER_CONTENT_TYPE, false))
                    {
                        var serializer = new XmlSerializer(typeof(GraphicLayerElementSaveObj));
                        // If the stored data is not a GraphicLayerElementSaveObj, the method
                        // returns without writing, and the pending list is kept.
                        if (!(serializer.Deserialize(stream) is GraphicLayerElementSaveObj loadObject))
                            return;
                        foreach (var oldGraphicLayerElement in loadObject.GraphicLayerElements)
                        {
                            if (_graphicLayerElementsToSave.FirstOrDefault(f => f.ElementId.Equals(oldGraphicLayerElement.ElementId)) == null)
                            {
                                _graphicLayerElementsToSave.Add(oldGraphicLayerElement);
                            }
                        }
                    }
                }
                using (var stream = XpsTools.GetStreamInPackage(pkg, Constants.GRAPHIC_LAYER_RELS_TYPE, Constants.GRAPHIC_LAYER_PIECE_NAME,
                            Constants.GRAPHIC_LAYER_CONTENT_TYPE, true))
                {
                    var serializer = new XmlSerializer(typeof(GraphicLayerElementSaveObj));
                    serializer.Serialize(stream, new GraphicLayerElementSaveObj()
                    {
                        GraphicLayerElements = new List<GraphicLayerElement>(_graphicLayerElementsToSave)
                    });
                }
            }
            // The stored elements appended during the merge are cleared too, so nothing is left
            // pending.
            _graphicLayerElementsToSave.Clear();
        }

        
        private void UpdateMessagesInFile(Stream outStream, List<DAnnotationMessage> annotationMessages, List<Guid> messagesToDelete)
        {
            using (var pkg = Package.Open(outStream, FileMode.Open, FileAccess.ReadWrite))
            {
                // Reads the stored message part if there is one and applies pending saves, then
                // deletions by message id, then clears by annotation id, and writes the result
                // back. Because deletions follow saves, a message id found in both lists ends up
                // absent.
                var messagePartExists = XpsTools.IsDataFileExist(pkg, Constants.MESSAGE_RELS_TYPE, Constants.MESSAGE_PIECE_NAME,
                    Constants.MESSAGE_CONTENT_TYPE);

                AnnotationMessages storedMessages = null;
                if (messagePartExists)
                {
                    using (var stream = XpsTools.GetStreamInPackage(pkg, Constants.MESSAGE_RELS_TYPE, Constants.MESSAGE_PIECE_NAME,
                        Constants.MESSAGE_CONTENT_TYPE, false))
                    {
                        storedMessages = AnnotationMessages.Deserialize(stream);

                        foreach (var annotationMessage in annotationMessages)
                        {
                            // Remove followed by Add replaces an equal stored message and moves it
                            // to the end of the list.
                            if (storedMessages.Messages.Contains(annotationMessage))
                                storedMessages.Messages.Remove(annotationMessage);
                            storedMessages.Messages.Add(annotationMessage);
                        }
                        foreach (var messageGuid in messagesToDelete)
                        {
                            storedMessages.Messages.RemoveAll(m => m.Id.Equals(messageGuid));
                        }
                        foreach (var annotationId in _annotationsToClearMessages)
                        {
                            storedMessages.Messages.RemoveAll(m => m.AnnotationId.Equals(annotationId));
                        }
                    }
                }

                // With no stored part there is nothing to delete from, so only the pending
                // messages are written. This object shares the pending list itself, so clearing
                // the lists before Serialize would write an empty message list.
                if (storedMessages == null)
                    storedMessages = new AnnotationMessages { Messages = annotationMessages };

                using (var stream = XpsTools.GetStreamInPackage(pkg, Constants.MESSAGE_RELS_TYPE, Constants.MESSAGE_PIECE_NAME,
                    Constants.MESSAGE_CONTENT_TYPE, true))
                {
                    storedMessages.Serialize(stream);
                }
            }

            _annotationMessagesToSave.Clear();
            _messagesToDelete.Clear();
            _annotationsToClearMessages.Clear();
        }

        private void UpdateAnnotationsInFile(Stream outStream)
        {
            // Rewrites the whole annotations part from the handler's current annotations, not from
            // a pending list.
            if (!HasAnnotationsToSave)
                return;
            using (var pkg = Package.Open(outStream, FileMode.Open, FileAccess.ReadWrite))
            {
                using (var stream = XpsTools.GetStreamInPackage(pkg, Constants.ANNOTATIONS_RELS_TYPE, Constants.ANNOTATIONS_PIECE_NAME,
                        Constants.ANNOTATIONS_CONTENT_TYPE, true))
                {
                    var annotations = new DAnnotations();
                    foreach (var annotationWithAttrs in _annotationHandler.AnnotationBuilder.GetAnnotations())
                    {
                        annotations.Annotations.Add(GetAnnotation(annotationWithAttrs));
                    }
                    annotations.Serialize(stream);
                }
            }
        }

        private static DAnnotation GetAnnotation(AnnotationContainerWithAttributes annotationWithAttrs)
        {
            var annotation = new DAnnotation();
            // Markup annotations store their markups and id. Others store the serialized
            // container, or a container holding only the id when none is attached.
            if (annotationWithAttrs.IsMarkupsAnnotation)
            {
                annotation.Markups = GetMarkupString(annotationWithAttrs);
                annotation.AnnotationId = annotationWithAttrs.Id;
            }
            else
            {
                annotation.Annotation = AnnotationSerializers
                    .SerializeToString(new List<AnnotationContainer> { annotationWithAttrs.Annotation ?? new AnnotationContainer { AnnotationId = annotationWithAttrs.Id } });
            }

            // The text comes from the first attribute keyed with the system text name.
            annotation.AnnotationText = annotationWithAttrs.Attributes.FirstOrDefault(x => x.Key == SystemAttributesNames.SYS_ATTR_NAME_TEXT).Value?.DValue;

            annotation.TypeName = SystemTypesNames.ANNOTATION_TYPE_NAME;
            // A compact timestamp from year to seconds, with a literal T between date and time and
            // no separators.
            annotation.CreationDate = annotationWithAttrs.CreatedDate.ToString(@"yyyyMMddTHHmmss");
            annotation.Author = annotationWithAttrs.Author;
            return annotation;
        }

        public void DeleteAnnotation(Guid annotationId)
        {
            // Flags an annotation change, drops pending messages for the annotation and queues all
            // of its stored messages for removal.
            _hasAnnotationChanges = true;
            _annotationMessagesToSave.RemoveAll(m => m.AnnotationId.Equals(annotationId));
            _annotationsToClearMessages.Add(annotationId);
        }

        public void SaveMessage(DAnnotationMessage annotationMessage)
        {
            // Equality decides replacement, so an edited message replaces its earlier pending
            // version and moves to the end.
            if (_annotationMessagesToSave.Contains(annotationMessage))
                _annotationMessagesToSave.Remove(annotationMessage);
            _annotationMessagesToSave.Add(annotationMessage);
        }

        public void DeleteMessage(Guid messageGuid)
        {
            // Queued for removal from the stored part and dropped from pending saves, so a message
            // saved and then deleted is not written.
            _messagesToDelete.Add(messageGuid);
            _annotationMessagesToSave.RemoveAll(m => m.Id.Equals(messageGuid));
        }

        public void DeleteAllMessagesFromAnnotation(Guid id)
        {
            // Works like DeleteAnnotation for messages, but does not flag an annotation change.
            _annotationsToClearMessages.Add(id);
            _annotationMessagesToSave.RemoveAll(m => m.AnnotationId.Equals(id));
        }

        public void SaveGraphicLayerElement(GraphicLayerElement graphicLayerElement)
        {
            // Keyed by ElementId: a later save of the same element replaces the earlier one.
            var oldElement = _graphicLayerElementsToSave.FirstOrDefault(e => e.ElementId == graphicLayerElement.ElementId);
            if (oldElement != null)
                _graphicLayerElementsToSave.Remove(oldElement);
            _graphicLayerElementsToSave.Add(graphicLayerElement);
        }

        public void SaveLabels(TextLabelList textLabelList)
        {
            // Keeps the caller's list object itself rather than a copy; Reset later clears that
            // same object.
            _labelsToSave = textLabelList;
        }

        public void SaveBarcode(string barcode)
        {
            _barcodeToSave = barcode;
        }

        private static string GetMarkupString(AnnotationContainerWithAttributes annotationWithAttrs)
        {
            // Converts the compact markups and wraps them as a single version numbered 0. The
            // serialized bytes are then Base64-encoded to fit a string field.
            var res = MarkupFactory.FromCompact(annotationWithAttrs.Markups.Select(x => x.Markup).ToList()).ToArray();
            return Convert.ToBase64String(MarkupSerializer.Serialize(new MarkupCollection(new List<MarkupVersion> { new MarkupVersion(0, res) })));
        }

        private void SaveSignaturesToFile(Stream outStream, Stream signatureStream)
        {
            try
            {
                var digSignatureExporter = new DigitalSignatureExporter();
                // Signatures come from the separate signature stream, not from the pending list,
                // and they replace DigitalSignatures.
                DigitalSignatures = digSignatureExporter.ExportFromXps(signatureStream);

                using (var signatureContainer = Package.Open(outStream, FileMode.Open, FileAccess.ReadWrite))
                {
                    // Existing signatures are removed in a package opened and disposed here,
                    // before the merge works on the stream directly.
                    XpsSignatureHelper.RemoveSignatures(signatureContainer);
                }

                var signRes = XpsSignatureHelper.MergeDigitalSignatures(DigitalSignatures, outStream);
                
                // Warning is accepted like Success; any other result aborts the save, with the
                // result's name in the message.
                if (signRes != SignResult.Success &&
                    signRes != SignResult.Warning)
                {
                    throw new SignatureException(Welletec.Pilot.XpsRender.Properties.Resources.DocumentNotSignWasErrorMessage + " : " + signRes.ToString());
                }
            }
            catch (Exception e) when (!(e is SignatureException))
            {
                // Other failures are wrapped in the same exception type; the filter keeps the
                // exception thrown above from being wrapped twice.
                throw new SignatureException(Welletec.Pilot.XpsRender.Properties.Resources.DocumentNotSignWasErrorMessage + " : " + e.Message);
            }
        }

        public void Reset()
        {
            // HasSignatures must be cleared before HasRotation, because the rotation setter throws
            // while the document counts as signed. The message lists are not touched here; they
            // are cleared only after UpdateMessagesInFile writes them.
            HasSignatures = false;
            HasRotation = false;
            _hasAnnotationChanges = false;
            DigitalSignatures.Clear();
            _labelsToSave.Clear();
            _barcodeToSave = string.Empty;
            _graphicLayerElementsToSave.Clear();
        }
    }
}
