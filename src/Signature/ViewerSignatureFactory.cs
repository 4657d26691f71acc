/*
 * Builds the signature components for viewer mode and also acts as its own data-object provider.
 * The builder reads detached signatures from the shared document source. The request manager and
 * the signing listener both report to the loaded-signatures listener they are given. The signing
 * listener also saves through the file saver and rewrites the document context. Saving with
 * injections, settings, existing-signature lookup, and loading the source object or data file all
 * throw, while GetDataObject returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Welletec.Pilot.Common;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.SDK;
using Welletec.Pilot.XpsRender.External;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF.Signature
{
    internal class ViewerSignatureFactory : ISignatureFactory, IDataObjectProvider
    {
        private readonly DocumentContext _currentDocumentContext;
        private readonly IFileSaver _fileSaver;
        private readonly ISignedDocumentSource _documentSource;

        public ViewerSignatureFactory(DocumentContext currentDocumentContext, IFileSaver fileSaver, ISignedDocumentSource documentSource)
        {
            _currentDocumentContext = currentDocumentContext;
            _fileSaver = fileSaver;
            _documentSource = documentSource;
        }

        /// <summary>
        /// Each call creates a new SignatureProxy; no instance is shared.
        /// </summary>
        public ISignatureProxy GetProxy() => new SignatureProxy();

        public ISignatureBuilder GetBuilder(IXpsSignatureManager xpsSignatureManager, IExceptionListener exceptionListener,
            ISignaturesLoadedListener loadedListener)
        {
            // The XPS signature manager and exception listener are ignored; only the document
            // source and loaded listener reach the builder.
            return new DetachedSignatureBuilder(_documentSource, loadedListener);
        }

        public ISignatureRequestManager GetSignatureRequestManager(ISignaturesLoadedListener signaturesLoadedListener)
        {
            return new ViewerSignatureRequestManager(signaturesLoadedListener);
        }

        public ISigningListener GetSigningListener(ISignaturesLoadedListener signaturesLoadedListener)
        {
            // The context and saver given to this factory are passed on, so signing results are
            // written through the same saver into the same document context.
            return new ViewerSigningListener(signaturesLoadedListener, _currentDocumentContext, _fileSaver);
        }

        /// <summary>
        /// Returns this instance, so the data-object members below answer for the factory itself.
        /// </summary>
        public IDataObjectProvider GetDataObjectProvider() => this;

        public Task<System.IO.MemoryStream> SaveXpsFileWithInjectionsAsync(Stream xpsStream)
        {
            throw new NotSupportedException("ViewerSignatureFactory не поддерживает сохранение подписи. " + 
                "Используйте DataControl из Welletec.Pilot.RPT.Reporting для работы с сигнатурами.");
        }

        public ISettingsProvider GetSettingsProvider()
        {
            throw new NotImplementedException();
        }

        public List<Md5> GetExistingSignaturesBodyForActualSnapshot()
        {
            throw new NotImplementedException("ViewerSignatureFactory не поддерживает получение существующих подписей для текущего снимка. " +
                "Используйте DataControl из Welletec.Pilot.RPT.Reporting для работы с подписями.");
        }

        /// <summary>
        /// Returns null rather than throwing, so callers must handle a missing data object.
        /// </summary>
        public IDataObject GetDataObject() => null;

        public IObject GetSourceObject() => throw new NotImplementedException("ViewerSignatureFactory не поддерживает получение исходного объекта. ВРемя которого загружен../");

        public Task<Stream> LoadDataObjectsFileAsync(Guid fileId) => throw new NotImplementedException("ViewerSignatureFactory не поддерживает загрузку файла данных объекта. Используйте DataControl из Welletec.Pilot.RPT.Reporting для работы с файлами данных, для загрузки.");

        public INObject GetSoueceObject() => throw new NotImplementedException("ViewerSignatureFactory не поддерживает получение исходного объекта.. В перспективе необходимо добавить возможнось сохранения подписей в контейнер.");
    }
}
