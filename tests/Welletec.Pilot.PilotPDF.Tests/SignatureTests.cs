/*
 * Tests sign content with BouncyCastle as detached CMS under a freshly made self-signed
 * certificate. The signatures are placed as side files, packed into a zip container or embedded in
 * a saved XPS. They are then read through the viewer's signature factory and builder. Each list of
 * results arrives through LoadedListener, which queues it so the test thread can wait with a
 * timeout. One RSA key pair is shared by every certificate in the run, and each test works in its
 * own temp folder that Dispose removes. The folder tests switch the shown part, and one delays the
 * first read to check that its late result is dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Welletec.Pilot.Common.Signatures;
using Welletec.Pilot.PilotPDF.Signature;
using Welletec.Pilot.XpsRender.BarcodeLabels;
using Welletec.Pilot.XpsRender.Folder;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Tools;
using Xunit;

namespace Welletec.Pilot.PilotPDF.Tests
{
    public class SignatureTests : IDisposable
    {
        /// <summary>
        /// Lazy and static, so the 2048-bit key is generated once per run and only when a test
        /// signs.
        /// </summary>
        private static readonly Lazy<AsymmetricCipherKeyPair> Keys = new Lazy<AsymmetricCipherKeyPair>(() =>
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            return generator.GenerateKeyPair();
        });

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "signature-tests-" + Guid.NewGuid().ToString("N"));

        public SignatureTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ChangedDocumentAndFileWithoutSignatureAreReportedInvalid()
        {
            var document = Write("doc.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 signed text"));
            // This signature covers the original bytes, and the append below breaks it. The .p7s
            // file holds bytes that are not CMS at all.
            Write("doc.pdf.sig", Sign(File.ReadAllBytes(document), "Ann Lee"));
            Write("doc.pdf.p7s", Encoding.ASCII.GetBytes("not a signature"));
            File.AppendAllText(document, " changed");

            var results = ReadSignaturesOfFile(document);

            // For both bad signatures, SignerName holds the signature's file name rather than a
            // signer.
            Assert.Equal(new[] { "doc.pdf.p7s", "doc.pdf.sig" }, results.Select(r => r.SignerName).OrderBy(n => n));
            Assert.All(results, r => Assert.Equal(SignatureCheckResult.CryptographicallyIncorrectSignature, r.IsValid));
        }

        [Fact]
        public void DetachedSignatureIsValidWithTheSignersNameAndKeepsItsIdWhenAnotherAppears()
        {
            var document = Write("doc.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 signed text"));
            Write("doc.pdf.sig", Sign(File.ReadAllBytes(document), "Ann Lee"));
            var result = Assert.Single(ReadSignaturesOfFile(document));
            Assert.Equal(SignatureCheckResult.Valid, result.IsValid);
            Assert.Equal("Ann Lee", result.SignerName);
            Assert.True(result.IsSigned);
            // Kept to check that adding a second signature file does not change the first one's
            // Id.
            var id = result.Id;

            // A numbered name such as "doc.pdf.1.sig" is also picked up as a signature of doc.pdf.
            Write("doc.pdf.1.sig", Sign(File.ReadAllBytes(document), "Bob Roe"));
            var results = ReadSignaturesOfFile(document);

            Assert.Equal(2, results.Count);
            Assert.Equal(id, results.Single(r => r.SignerName == "Ann Lee").Id);
        }

        [Fact]
        public void FolderDocumentReadsTheSignaturesOfThePartShown()
        {
            // As DocumentTabViewModel.OpenFolder and OnViewPageChanged do.
            var folder = TwoSignedParts();
            // Tracks the part shown. Each part has one page, so ShowPage(1) turns to the second
            // part and the builder reports again.
            var shown = new CurrentFolderDocument(folder);
            var listener = new LoadedListener();
            // The content is an empty XPS with the folder's page sizes; signatures come through
            // the folder strategy.
            using (var context = new DocumentContext(XpsWriter.GetEmptyXps(folder.PageSizes.ToList()), new FolderDocumentStrategy(folder)))
            using (var builder = new ViewerSignatureFactory(context, null, shown).GetBuilder(null, null, listener))
            {
                builder.CreateContextForSigning(context);
                Assert.Equal("Ann Lee", Assert.Single(listener.Next()).SignerName);

                shown.ShowPage(1);

                var result = Assert.Single(listener.Next());
                Assert.Equal("Bob Roe", result.SignerName);
                Assert.Equal(SignatureCheckResult.Valid, result.IsValid);
            }
        }

        [Fact]
        public void AnEarlierReadThatFinishesLastDoesNotReplaceThePartShown()
        {
            var folder = TwoSignedParts();
            // The first OpenContent call blocks until Release is set.
            var shown = new SlowFirstRead(new CurrentFolderDocument(folder));
            var listener = new LoadedListener();
            using (var context = new DocumentContext(XpsWriter.GetEmptyXps(folder.PageSizes.ToList()), new FolderDocumentStrategy(folder)))
            using (var builder = new ViewerSignatureFactory(context, null, shown).GetBuilder(null, null, listener))
            {
                // The user turns to the second part while the first part's read is still running.
                builder.CreateContextForSigning(context);
                // Waits until the first read is blocked before switching parts, so the second read
                // starts while the first is still pending.
                Assert.True(shown.Started.Wait(TimeSpan.FromSeconds(30)));
                shown.Inner.ShowPage(1);
                Assert.Equal("Bob Roe", Assert.Single(listener.Next()).SignerName);

                // Releases the stale first read. Its result must not be reported within two
                // seconds, and HasMore would consume it if it were.
                shown.Release.Set();
                Assert.False(listener.HasMore(TimeSpan.FromSeconds(2)));
            }
        }

        [Fact]
        public void SignaturesOfAContainerAreCheckedAgainstItsDocument()
        {
            var content = Encoding.ASCII.GetBytes("%PDF-1.4 packed text");
            var container = Path.Combine(_folder, "doc.pdf.sgn");
            using (var archive = new ZipArchive(File.Create(container), ZipArchiveMode.Create))
            {
                AddEntry(archive, "doc.pdf", content);
                AddEntry(archive, "doc.pdf.sig", Sign(content, "Ann Lee"));
                // One signature is stored as raw DER and the other as Base64 text; both must check
                // as valid against the packed document.
                AddEntry(archive, "doc.pdf.2.sig", Encoding.ASCII.GetBytes(Convert.ToBase64String(Sign(content, "Bob Roe"))));
            }

            // As MainViewModel.OpenFile does for a signature container.
            AttachedSignature signature = null;
            // TryLoad fills signature through the ref argument and returns whether the container
            // could be read.
            Assert.True(AttachedSignature.TryLoad(container, ref signature));
            var listener = new LoadedListener();
            using (var builder = new ViewerSignatureFactory(null, null, new AttachedSignatureDocumentSource(container, signature))
                       .GetBuilder(null, null, listener))
            {
                // There is no document context here; the container source supplies the content.
                builder.CreateContextForSigning(null);
                var results = listener.Next();

                Assert.Equal(new[] { "Ann Lee", "Bob Roe" }, results.Select(r => r.SignerName).OrderBy(n => n));
                Assert.All(results, r => Assert.Equal(SignatureCheckResult.Valid, r.IsValid));
                // Each signature in the container gets its own Id.
                Assert.NotEqual(results[0].Id, results[1].Id);
            }
        }

        [Fact]
        public void NewSignatureLandsInTheSavedFile()
        {
            var path = Path.Combine(_folder, "doc.xps");
            using (var xps = XpsWriter.GetEmptyXps(new List<Size> { new Size(100, 100) }))
            using (var file = File.Create(path))
                xps.CopyTo(file);
            // Signs the bytes of the empty XPS as written to disk.
            var signatureBytes = Sign(File.ReadAllBytes(path), "Ann Lee");
            var newSignature = new DigitalSignature(Guid.NewGuid(), signatureBytes);

            // The context works on an in-memory copy, so SaveFile can overwrite the file at path.
            using (var context = new DocumentContext(new MemoryStream(File.ReadAllBytes(path)), new XpsDocumentStrategy()))
            {
                // ViewerSigningListener.OnSigningCompleted: the saver takes the signature, then
                // ReassembleSignatures merges it into the Xaml stream. That method cannot run here
                // (its SignatureProxy needs ReachFramework), so its merge step is done as it does it.
                var saver = new FileSaver(null);
                saver.SaveSignatures(new List<DigitalSignature> { newSignature });
                var xaml = context.ModifyStream(DocumentUsageArea.Xaml);
                XpsSignatureHelper.MergeDigitalSignatures(saver.DigitalSignatures, xaml);
                // Registers the changed Xaml stream with the context, so the save writes it.
                xaml.Register();

                // The content host double tells SaveFile the target file and the context to write.
                new FileSaveManager(saver, new ContentHostDouble { File = path, Context = context }, null).SaveFile();
            }

            using (var saved = File.OpenRead(path))
            {
                // Reading the saved file back must give exactly the new signature, with the same
                // Id and bytes.
                var embedded = Assert.Single(new DigitalSignatureExporter().ExportFromXps(saved));
                Assert.Equal(newSignature.Id, embedded.Id);
                Assert.Equal(signatureBytes, embedded.Signature);
            }
        }

        [Fact]
        public void CancelledSigningWithoutRequestLeavesNothingToSave()
        {
            var saver = new FileSaver(null);
            using (var context = new DocumentContext(XpsWriter.GetEmptyXps(new List<Size> { new Size(100, 100) }), new XpsDocumentStrategy()))
            {
                // As DocumentTabViewModel joins them: the factory hands the tab's saver to the listener.
                var listener = new ViewerSignatureFactory(context, saver, null).GetSigningListener(new LoadedListener());

                // The test treats this call as a cancelled signing without a request; afterwards
                // the tab's saver must hold no signatures.
                listener.OnSigningWithoutRequestCompleted(true, null, null, null, null);
            }

            Assert.False(saver.HasSignatures);
        }

        private string Write(string name, byte[] content)
        {
            var path = Path.Combine(_folder, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        /// <summary>
        /// A folder of two PDF parts, the first signed by Ann Lee, the second by Bob Roe.
        /// </summary>
        private FolderDocument TwoSignedParts()
        {
            var first = Write("a.pdf", OnePagePdf("first part"));
            var second = Write("b.pdf", OnePagePdf("second part"));
            Write("a.pdf.sig", Sign(File.ReadAllBytes(first), "Ann Lee"));
            Write("b.pdf.sig", Sign(File.ReadAllBytes(second), "Bob Roe"));
            return FolderDocumentLoader.Load(_folder, FolderDocumentLoader.EnumerateDocuments(_folder),
                CancellationToken.None, null, null);
        }

        /// <summary>
        /// A valid PDF of one empty page, told apart by a comment.
        /// </summary>
        private static byte[] OnePagePdf(string comment)
        {
            // Catalog, page tree and one page, numbered 1 to 3 by their order here.
            var objects = new[] { "<</Type/Catalog/Pages 2 0 R>>", "<</Type/Pages/Kids[3 0 R]/Count 1>>", "<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]>>" };
            // The comment line makes each part's bytes differ, so each signature matches only its
            // own part.
            var pdf = new StringBuilder("%PDF-1.4\n%" + comment + "\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                // Records each object's byte offset for the xref table. The text is ASCII, so the
                // character count equals the byte count.
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj").Append(objects[i]).Append("endobj\n");
            }
            var xref = pdf.Length;
            // Four entries: entry 0 is the head of the free list, followed by the three objects.
            pdf.Append("xref\n0 4\n0000000000 65535 f \n");
            // Each entry is a 10-digit zero-padded offset, generation 00000 and "n", ending with
            // space and newline for the 20-byte entry length.
            offsets.ForEach(offset => pdf.Append(offset.ToString("D10")).Append(" 00000 n \n"));
            // startxref gives the byte offset where the xref table begins.
            pdf.Append("trailer<</Size 4/Root 1 0 R>>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private static void AddEntry(ZipArchive archive, string name, byte[] content)
        {
            using (var stream = archive.CreateEntry(name).Open())
                stream.Write(content, 0, content.Length);
        }

        /// <summary>
        /// Opens the file as DocumentTabViewModel does (CreateDocumentContext, then a
        /// FileDocumentSource handed to ViewerSignatureFactory) and reads its signatures as the
        /// renderer does (GetBuilder, then CreateContextForSigning).
        /// </summary>
        private static IReadOnlyList<SignatureDisplayParams> ReadSignaturesOfFile(string path)
        {
            DocumentContext context;
            using (var stream = File.OpenRead(path))
                context = new DocumentContext(IoUtils.CreateMemoryStream(stream), new PdfDocumentStrategy(null));
            var listener = new LoadedListener();
            using (context)
            using (var builder = new ViewerSignatureFactory(context, null, new FileDocumentSource(path, context))
                       .GetBuilder(null, null, listener))
            {
                // The builder reads and checks signatures, then reports one list to the listener,
                // which Next waits for.
                builder.CreateContextForSigning(context);
                return listener.Next();
            }
        }

        /// <summary>
        /// A detached CMS signature (RSA-SHA256, signed attributes) by a new self-signed certificate.
        /// </summary>
        private static byte[] Sign(byte[] content, string commonName)
        {
            var name = new X509Name("CN=" + commonName + ", O=Test");
            var certificateGenerator = new X509V3CertificateGenerator();
            // Every certificate uses serial 1 and the same key; only the common name differs.
            certificateGenerator.SetSerialNumber(BigInteger.One);
            certificateGenerator.SetIssuerDN(name);
            certificateGenerator.SetSubjectDN(name);
            // The validity runs from a day before to a day after now, so small clock differences
            // cannot fail the check.
            certificateGenerator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certificateGenerator.SetNotAfter(DateTime.UtcNow.AddDays(1));
            certificateGenerator.SetPublicKey(Keys.Value.Public);
            var certificate = certificateGenerator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", Keys.Value.Private));

            var generator = new CmsSignedDataGenerator();
            generator.AddSigner(Keys.Value.Private, certificate, CmsSignedGenerator.DigestSha256);
            generator.AddCertificate(certificate);
            // false leaves the content out, giving a detached signature that is checked against
            // the document bytes.
            return generator.Generate(new CmsProcessableByteArray(content), false).GetEncoded();
        }

        /// <summary>
        /// The renderer's signature panel: keeps each list of results it is handed, off the UI thread.
        /// </summary>
        private class LoadedListener : ISignaturesLoadedListener
        {
            private readonly BlockingCollection<IReadOnlyList<SignatureDisplayParams>> _loaded =
                new BlockingCollection<IReadOnlyList<SignatureDisplayParams>>();

            /// <summary>
            /// Each reported list is queued as one item, in the order reported.
            /// </summary>
            public void OnSignaturesLoaded(IReadOnlyList<SignatureDisplayParams> signatures) => _loaded.Add(signatures);

            public void ReadAndCheckSignatures()
            {
            }

            public void OnSignatureAdded(SignatureDisplayParams signature)
            {
            }

            /// <summary>
            /// Takes and discards one list if one arrives within the wait.
            /// </summary>
            public bool HasMore(TimeSpan wait) => _loaded.TryTake(out _, wait);

            public IReadOnlyList<SignatureDisplayParams> Next()
            {
                // Fails the test when no list arrives within 30 seconds.
                Assert.True(_loaded.TryTake(out var signatures, TimeSpan.FromSeconds(30)), "no signatures were reported");
                return signatures;
            }
        }

        /// <summary>
        /// A folder part whose first content read waits until Release is set.
        /// </summary>
        private class SlowFirstRead : ISignedDocumentSource
        {
            public readonly ManualResetEventSlim Started = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Release = new ManualResetEventSlim();
            public readonly CurrentFolderDocument Inner;
            /// <summary>
            /// Counted with Interlocked because reads run on background threads; only the first
            /// read blocks.
            /// </summary>
            private int _reads;

            public SlowFirstRead(CurrentFolderDocument inner) => Inner = inner;

            public string FilePath => Inner.FilePath;

            /// <summary>
            /// Subscriptions go to the inner document, whose ShowPage raises Changed.
            /// </summary>
            public event EventHandler Changed
            {
                add => Inner.Changed += value;
                remove => Inner.Changed -= value;
            }

            public Stream OpenContent()
            {
                // The content is opened before blocking, so the delayed read still returns the
                // first part's content.
                var content = Inner.OpenContent();
                if (Interlocked.Increment(ref _reads) == 1)
                {
                    Started.Set();
                    Release.Wait();
                }
                return content;
            }
        }
    }
}
