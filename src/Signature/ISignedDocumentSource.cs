/*
 * Supplies a document's path, its content as a stream, and change notifications.
 */
using System;
using System.IO;

namespace Welletec.Pilot.PilotPDF.Signature
{
    internal interface ISignedDocumentSource
    {
        string FilePath { get; }

        Stream OpenContent();

        event EventHandler Changed;
    }
}
