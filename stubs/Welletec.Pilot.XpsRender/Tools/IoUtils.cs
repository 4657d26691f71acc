// Stand-in for Welletec.Pilot.XpsRender's IoUtils (the maker's library is not available): stream
// helpers.
using System.IO;

namespace Welletec.Pilot.XpsRender.Tools
{
    public static class IoUtils
    {
        /// <summary>
        /// Copies the stream from its current position into a new memory stream at position 0; a
        /// null stream gives null.
        /// </summary>
        public static MemoryStream CreateMemoryStream(Stream stream)
        {
            if (stream == null)
                return null;
            var memoryStream = new MemoryStream();
            stream.CopyTo(memoryStream);
            memoryStream.Position = 0;
            return memoryStream;
        }
    }
}
