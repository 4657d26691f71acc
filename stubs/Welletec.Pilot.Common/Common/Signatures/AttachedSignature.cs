// Stand-in for Welletec.Pilot.Common.Signatures' AttachedSignature (the maker's library is not
// available): a signature container, a zip archive holding one document and its detached
// signatures. The entries ending in .sig or .p7s are the signatures (DER or base64); the one other
// entry is the document, under its own file name.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Welletec.Pilot.Common.Signatures
{
    public class AttachedSignature
    {
        public const string AttachedSignatureExtension1 = ".sgn";
        public const string AttachedSignatureExtension2 = ".sgnz";

        private static readonly string[] SignatureEntryExtensions = { ".sig", ".p7s" };

        private AttachedSignature(string contentName, byte[] content, IReadOnlyList<DetachedSignature> signatures)
        {
            ContentName = contentName;
            Content = content;
            Signatures = signatures;
        }

        /// <summary>
        /// The document's file name inside the container.
        /// </summary>
        internal string ContentName { get; }

        public byte[] Content { get; }

        public IReadOnlyList<DetachedSignature> Signatures { get; }

        /// <summary>
        /// True when the document is one the viewer opens (pdf, xps, oxps or an image).
        /// </summary>
        public bool IsSupportedDocument =>
            ContentName.IsXpsOrPdfAlike() || ContentName.IsOxpsAlike() || ContentName.IsGraphicFile();

        /// <summary>
        /// Reads the container; false (and signature left as it was) when the file is not one.
        /// </summary>
        public static bool TryLoad(string filePath, ref AttachedSignature signature)
        {
            try
            {
                using (var archive = ZipFile.OpenRead(filePath))
                {
                    var files = archive.Entries.Where(e => !string.IsNullOrEmpty(e.Name)).ToList();
                    var signatureEntries = files.Where(IsSignatureEntry).OrderBy(e => e.FullName, StringComparer.Ordinal).ToList();
                    var contentEntries = files.Except(signatureEntries).ToList();
                    if (contentEntries.Count != 1)
                        return false;

                    var signatures = signatureEntries.Select(e => new DetachedSignature(ReadAll(e))).ToList();
                    signature = new AttachedSignature(contentEntries[0].Name, ReadAll(contentEntries[0]), signatures);
                    return true;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException
                                       || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the document to a new file in the temporary folder and returns its path; the file
        /// keeps the document's own name, so its kind is known by the extension.
        /// </summary>
        public string SaveContent(string filePath)
        {
            var folder = Path.Combine(SpecialDirectoryProvider.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var contentPath = Path.Combine(folder, ContentName);
            File.WriteAllBytes(contentPath, Content);
            return contentPath;
        }

        private static bool IsSignatureEntry(ZipArchiveEntry entry)
        {
            return SignatureEntryExtensions.Any(extension => entry.Name.EndsWith(extension, StringComparison.OrdinalIgnoreCase));
        }

        private static byte[] ReadAll(ZipArchiveEntry entry)
        {
            using (var stream = entry.Open())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
