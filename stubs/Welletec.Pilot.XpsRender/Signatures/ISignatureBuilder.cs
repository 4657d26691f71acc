// Stand-in for Welletec.Pilot.XpsRender's ISignatureBuilder and ISignatureCheсkedListener (the
// maker's library is not available; the listener's name has a Cyrillic 'с' as the program spells
// it): reads the signatures of a document for the panel.
using System;
using System.Collections.Generic;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public interface ISignatureBuilder : IDisposable
    {
        int FullCount { get; }

        int LoadedCount { get; }

        Guid DocumentId { get; }

        void CreateContextForSigning(DocumentContext documentContext);

        void Load(DocumentContext documentContext, HashSet<Guid> skipChecking, ISignatureCheсkedListener listener);

        bool IsCorrectObject();
    }

    public interface ISignatureCheсkedListener
    {
    }
}
