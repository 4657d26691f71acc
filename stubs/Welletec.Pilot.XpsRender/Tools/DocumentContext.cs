// Stand-in for Welletec.Pilot.XpsRender's DocumentContext (the maker's library is not available):
// holds the bytes of an opened document. The usage areas map onto two stores: the document as it
// was opened (Original, DocumentSecurity) and the working copy that edits go into (Xaml,
// Signatures, DocumentSource). GetStream hands out a new read-only stream over a store each time,
// so callers may dispose it; ModifyStream hands out a writable copy whose Register puts its
// content back into the store of that area.
using System;
using System.IO;
using System.IO.Packaging;

namespace Welletec.Pilot.XpsRender.Tools
{
    public class DocumentContext : IDisposable
    {
        private readonly object _lock = new object();
        private byte[] _original;
        private byte[] _working;
        private bool _disposed;

        /// <summary>
        /// Copies the stream from its current position; the stream itself stays with the caller.
        /// </summary>
        public DocumentContext(Stream stream, IDocumentStrategy strategy)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                _original = copy.ToArray();
            }
            _working = _original;
            Strategy = strategy;
        }

        public IDocumentStrategy Strategy { get; }

        /// <summary>
        /// A new read-only stream at position 0 over the current content of the area.
        /// </summary>
        public Stream GetStream(DocumentUsageArea area)
        {
            return new MemoryStream(GetBytes(area), false);
        }

        /// <summary>
        /// A writable copy of the current content of the area; nothing changes in the context until
        /// its Register is called.
        /// </summary>
        public ModifiedStream ModifyStream(DocumentUsageArea area)
        {
            return new ModifiedStream(this, area, GetBytes(area));
        }

        /// <summary>
        /// Opens the original document as a read-only package for the duration of the call.
        /// </summary>
        public T UseOriginalPackage<T>(Func<Package, T> action)
        {
            using (var stream = GetStream(DocumentUsageArea.Original))
            using (var package = Package.Open(stream, FileMode.Open, FileAccess.Read))
            {
                return action(package);
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
                _original = null;
                _working = null;
            }
        }

        internal void Register(DocumentUsageArea area, byte[] content)
        {
            lock (_lock)
            {
                ThrowIfDisposed();
                if (IsOriginalArea(area))
                    _original = content;
                else
                    _working = content;
            }
        }

        private byte[] GetBytes(DocumentUsageArea area)
        {
            lock (_lock)
            {
                ThrowIfDisposed();
                return IsOriginalArea(area) ? _original : _working;
            }
        }

        private static bool IsOriginalArea(DocumentUsageArea area)
        {
            return area == DocumentUsageArea.Original || area == DocumentUsageArea.DocumentSecurity;
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(DocumentContext));
        }
    }
}
