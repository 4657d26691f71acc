/*
 * Exposes an attached signature loaded from a container file as a signed-document source. The file
 * path is the container path, and both the signatures and the signed content are read from the
 * signature object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Welletec.Pilot.Common.Signatures;

namespace Welletec.Pilot.PilotPDF.Signature
{
    internal class AttachedSignatureDocumentSource : ISignedDocumentSource
    {
        private readonly AttachedSignature _signature;

        public AttachedSignatureDocumentSource(string containerPath, AttachedSignature signature)
        {
            FilePath = containerPath;
            _signature = signature;
        }

        public string FilePath { get; }

        public IReadOnlyList<DetachedSignature> Signatures => _signature.Signatures;

        public Stream OpenContent()
        {
            // Each call wraps the same content bytes in a new read-only stream, so each caller can
            // dispose its own.
            return new MemoryStream(_signature.Content, writable: false);
        }

        /// <summary>
        /// Handlers are discarded and the event is never raised.
        /// </summary>
        public event EventHandler Changed
        {
            add { }
            remove { }
        }
    }
}
