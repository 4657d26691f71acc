using System;
using System.Collections.Generic;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.XpsRender.Annotations;
using Welletec.Pilot.XpsRender.BarcodeLabels;
using Welletec.Pilot.XpsRender.GraphicLayer;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF
{
    /// <summary>
    /// Collects the changes made to one document and writes them into the file. The Has* flags
    /// report whether there is anything of each kind still to save.
    /// </summary>
    public interface IFileSaver
    {
        bool HasSignatures { get; }

        bool HasRotation { get; set; }

        bool HasAnnotationsToSave { get; }

        bool HasGraphicLayerElementsToSave { get; }

        bool HasTextLabelsToSave { get; }

        bool HasBarcodeToSave { get; }

        /// <summary>
        /// Метод сохраняет файл с заметками
        /// </summary>
        /// <param name="annotations">Заметки для сохранения</param>
        void SaveAnnotations(IEnumerable<AnnotationContainerWithAttributes> annotations);

        /// <summary>
        /// Метод сохраняет файл с подписями
        /// </summary>
        /// <param name="digitalSignatures">Подписи для сохранения</param>
        void SaveSignatures(List<DigitalSignature> digitalSignatures);

        /// <summary>
        /// Writes the pending changes into the context's document source. The reset flag controls
        /// whether the pending state is cleared afterwards.
        /// </summary>
        void Process(DocumentContext context, bool reset);

        void Reset();

        /// <summary>
        /// Signatures held by the saver for the current document.
        /// </summary>
        List<DigitalSignature> DigitalSignatures { get; }

        /// <summary>
        /// Метод удаляет заметку из файла
        /// </summary>
        /// <param name="annotationId">Guid удалямой заметки</param>
        void DeleteAnnotation(Guid annotationId);

        /// <summary>
        /// Метод сохраняет сообщение в файл
        /// </summary>
        /// <param name="annotationMessage">Сообщение заметки для добавления в файл</param>
        void SaveMessage(DAnnotationMessage annotationMessage);

        void DeleteMessage(Guid messageGuid);

        /// <summary>
        /// Removes every message of the annotation with the given id, but the annotation itself
        /// stays in the file.
        /// </summary>
        void DeleteAllMessagesFromAnnotation(Guid id);

        void SaveGraphicLayerElement(GraphicLayerElement graphicLayerElement);

        void SaveLabels(TextLabelList textLabelList);

        /// <summary>
        /// The barcode is passed as its text value only.
        /// </summary>
        void SaveBarcode(string barcode);
    }
}
