// Stand-in for Welletec.Pilot.XpsRender's ISignatureFactory, IDataObjectProvider and
// IXpsSignatureManager (the maker's library is not available): what a host hands the renderer for
// signing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Welletec.Pilot.Common;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.SDK;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public interface ISignatureFactory
    {
        ISignatureProxy GetProxy();

        ISignatureBuilder GetBuilder(IXpsSignatureManager xpsSignatureManager, IExceptionListener exceptionListener,
            ISignaturesLoadedListener loadedListener);

        ISignatureRequestManager GetSignatureRequestManager(ISignaturesLoadedListener signaturesLoadedListener);

        ISigningListener GetSigningListener(ISignaturesLoadedListener signaturesLoadedListener);

        IDataObjectProvider GetDataObjectProvider();

        Task<MemoryStream> SaveXpsFileWithInjectionsAsync(Stream xpsStream);

        ISettingsProvider GetSettingsProvider();

        List<Md5> GetExistingSignaturesBodyForActualSnapshot();
    }

    public interface IDataObjectProvider
    {
        IDataObject GetDataObject();

        IObject GetSourceObject();

        Task<Stream> LoadDataObjectsFileAsync(Guid fileId);

        INObject GetSoueceObject();
    }

    public interface IXpsSignatureManager
    {
    }
}
