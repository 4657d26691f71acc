/*
 * Builds display entries for detached signatures and reports them to the loaded listener. The
 * signatures come either from the signatures an AttachedSignatureDocumentSource carries or from
 * .sig/.p7s files beside the document, and each one is verified against the document content. A
 * read starts from CreateContextForSigning and from every Changed event of the source. Each read
 * runs as its own task, and a shared counter checked under _readLock lets only the newest read
 * report. Load does nothing, and the counts and id stay at zero or empty whatever is read.
 */
using Welletec.Pilot.ClientCore.Signature;
using Welletec.Pilot.PilotPDF.Signature.Crypto;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Pilot.PilotPDF.Signature
{
    internal class DetachedSignatureBuilder : ISignatureBuilder
    {
        /// <summary>
        /// Each pattern is formatted with the document's file name: for "report.pdf" it gives
        /// "report.pdf*.sig", which matches both "report.pdf.sig" and "report.pdf.alice.sig".
        /// </summary>
        private static readonly string[] SIGNATURE_SEARCH_PATTERNS = {"{0}*.sig", "{0}*.p7s"};
        /// <summary>
        /// Directory.GetFiles with a three-letter extension pattern can also return longer
        /// extensions such as ".sigx", so IsSignatureFile filters the results again by these exact
        /// suffixes.
        /// </summary>
        private static readonly string[] SIGNATURE_EXTENSIONS = {".sig", ".p7s"};

        private readonly ISignedDocumentSource _source;
        private readonly ISignaturesLoadedListener _loadedListener;
        private readonly DetachedSignatureVerifier _verifier = new DetachedSignatureVerifier();
        private readonly object _readLock = new object();
        /// <summary>
        /// Incremented by each Read; a finished task reports only if its own number still equals
        /// this value.
        /// </summary>
        private int _readCount;

        public DetachedSignatureBuilder(ISignedDocumentSource source, ISignaturesLoadedListener loadedListener)
        {
            _source = source;
            _loadedListener = loadedListener;
            // The handler stays attached until Dispose removes it.
            _source.Changed += OnDocumentChanged;
        }

        public void CreateContextForSigning(DocumentContext documentContext)
        {
            Read();
        }

        /// <summary>
        /// Empty; results reach callers through _loadedListener from Read.
        /// </summary>
        public void Load(DocumentContext documentContext, HashSet<Guid> skipChecking, ISignatureCheсkedListener listener)
        {
        }

        public void Dispose()
        {
            _source.Changed -= OnDocumentChanged;
        }

        public bool IsCorrectObject()
        {
            return true;
        }

        /// <summary>
        /// These fixed values do not reflect the signatures that were found.
        /// </summary>
        public int FullCount => 0;

        public int LoadedCount => 0;

        public Guid DocumentId => Guid.Empty;

        private void OnDocumentChanged(object sender, EventArgs e)
        {
            Read();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the listener is called off the UI thread; overlapping
        /// reads can finish in any order, and only the latest one is reported.
        /// </summary>
        private void Read()
        {
            // For example, if reads 1 and 2 overlap and read 1 finishes last, read 1 sees
            // _readCount == 2 and drops its result.
            var read = Interlocked.Increment(ref _readCount);
            var taskFactory = new TaskFactory();
            taskFactory.StartNew(() =>
            {
                var signatures = ReadSignatures();
                // The comparison and the callback run under one lock, so two finishing tasks never
                // report at the same time.
                lock (_readLock)
                {
                    if (read == _readCount)
                        _loadedListener.OnSignaturesLoaded(signatures);
                }
            });
        }

        private IReadOnlyList<SignatureDisplayParams> ReadSignatures()
        {
            // For an attached source, each signature is encoded as base64, gets a new spot id and
            // takes the source's own FilePath.
            var signatures = _source is AttachedSignatureDocumentSource attached
                ? attached.Signatures
                    .Select(x => new ImportedSignature(SignatureUtils.NewSpotId(), x.ToBase64(), attached.FilePath))
                    .ToList()
                : ReadSignatureFiles();
            // Grouping by FilePath makes the Select index a position within one file, so two
            // signatures in "a.p7s" get indexes 0 and 1. Null results from Verify are dropped.
            return signatures.GroupBy(x => x.FilePath).SelectMany(file => file.Select(Verify))
                .Where(displayParams => displayParams != null).ToList();
        }

        private IList<ImportedSignature> ReadSignatureFiles()
        {
            var paths = FindSignatureFiles();
            // With no matching files, the import service is never created.
            if (paths.Count == 0)
            {
                return Array.Empty<ImportedSignature>();
            }

            return new ImportSignatureService().GetSignatures(paths, false);
        }

        private IList<string> FindSignatureFiles()
        {
            var filePath = _source.FilePath;
            if (string.IsNullOrEmpty(filePath))
            {
                return Array.Empty<string>();
            }

            // A missing path, a path without a folder or a folder that does not exist yields an
            // empty list instead of an exception from Directory.GetFiles.
            var folder = Path.GetDirectoryName(filePath);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return Array.Empty<string>();
            }

            var documentName = Path.GetFileName(filePath);
            // A file can match both patterns, so duplicates are removed case-insensitively.
            // Sorting by path keeps the report order stable between reads.
            return SIGNATURE_SEARCH_PATTERNS.SelectMany(pattern =>
                    Directory.GetFiles(folder, string.Format(pattern, documentName)))
                .Where(IsSignatureFile).Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(path => path).ToList();
        }

        private static bool IsSignatureFile(string path)
        {
            return SIGNATURE_EXTENSIONS.Any(extension =>
                path.EndsWith(extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The index is the signature's position among those of its file, which MakeSignId uses to
        /// tell apart several signatures taken from the same file.
        /// </summary>
        private SignatureDisplayParams Verify(ImportedSignature signature, int index)
        {
            // Each signature opens its own content stream, and the using block disposes it after
            // verification.
            using (var stream = _source.OpenContent())
            {
                if (stream == null)
                {
                    return null;
                }

                var result = _verifier.Verify(stream, signature.Signature);
                return CreateDisplayParams(signature, index, result);
            }
        }

        private static SignatureDisplayParams CreateDisplayParams(ImportedSignature signature, int index,
            DetachedSignatureVerificationResult result)
        {
            // Every failed verification shows as CryptographicallyIncorrectSignature. Without a
            // signer name, the signature file's name is shown, for example "report.pdf.sig".
            var displayParams = new SignatureDisplayParams(MakeSignId(signature.FilePath, index), result.CadesType)
            {
                IsSigned = true,
                IsChecking = false,
                CanUserSign = false,
                IsValid = result.IsSignatureValid
                    ? SignatureCheckResult.Valid
                    : SignatureCheckResult.CryptographicallyIncorrectSignature,
                IsCertificateValid = result.IsCertificateValid,
                SignerName = string.IsNullOrEmpty(result.SignerName)
                    ? Path.GetFileName(signature.FilePath)
                    : result.SignerName,
                SignDate = result.SignDate,
                ObsoleteCertificate = result.Certificate
            };
            // The role is set only when the verifier returned one, so otherwise the constructor's
            // default stays.
            if (!string.IsNullOrEmpty(result.SignerRole))
            {
                displayParams.Role = result.SignerRole;
            }

            return displayParams;
        }

        private static Guid MakeSignId(string filePath, int index)
        {
            // Index 0 hashes the lowercased path alone, and later indexes append "#index":
            // "C:\A\doc.sig" gives "c:\a\doc.sig" for index 0 and "c:\a\doc.sig#1" for index 1.
            // MD5 yields the 16 bytes that Guid needs, so the same file and position give the same
            // id on every read.
            var key = index == 0 ? filePath.ToLowerInvariant() : $"{filePath.ToLowerInvariant()}#{index}";
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(key)));
            }
        }
    }
}
