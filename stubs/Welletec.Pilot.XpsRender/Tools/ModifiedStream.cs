// Stand-in for the stream Welletec.Pilot.XpsRender's DocumentContext.ModifyStream returns (the
// maker's library is not available): a writable in-memory copy of one usage area; Register stores
// its whole content as the new content of that area. Packages opened over it may close it, so
// closing keeps the content readable.
using System.IO;

namespace Welletec.Pilot.XpsRender.Tools
{
    public class ModifiedStream : MemoryStream
    {
        private readonly DocumentContext _context;
        private readonly DocumentUsageArea _area;

        internal ModifiedStream(DocumentContext context, DocumentUsageArea area, byte[] content)
        {
            _context = context;
            _area = area;
            Write(content, 0, content.Length);
            Position = 0;
        }

        public void Register()
        {
            _context.Register(_area, ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            // Kept open on purpose: several packages are opened and closed over the same copy
            // before Register reads it.
        }
    }
}
