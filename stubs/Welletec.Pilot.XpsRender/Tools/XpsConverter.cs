// Stand-in for Welletec.Pilot.XpsRender's XpsConverter (the maker's library is not available):
// rewrites an OpenXPS package as an XPS package under a new temporary .xps name. Parts and
// relationships are copied; in XML parts and relationship types the OpenXPS namespace is replaced by
// the XPS one (the part content types are the same in both), other parts are copied unchanged. A
// file that is no package, or a package without the OpenXPS start part, is refused.
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml;

namespace Welletec.Pilot.XpsRender.Tools
{
    public static class XpsConverter
    {
        private const string OxpsNamespace = "http://schemas.openxps.org/oxps/v1.0";
        private const string XpsNamespace = "http://schemas.microsoft.com/xps/2005/06";
        private const string RelationshipsContentType = "application/vnd.openxmlformats-package.relationships+xml";

        public static string ConvertOXpsToXps(string filePath)
        {
            try
            {
                using (var source = Package.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    if (!source.GetRelationshipsByType(OxpsNamespace + "/fixedrepresentation").Any())
                        throw new OxpsConvertationException("The file is not an OpenXPS document.", null);

                    var target = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xps");
                    using (var xps = Package.Open(target, FileMode.CreateNew))
                    {
                        foreach (var part in source.GetParts().Where(p => p.ContentType != RelationshipsContentType))
                        {
                            var copy = xps.CreatePart(part.Uri, part.ContentType, part.CompressionOption);
                            using (var from = part.GetStream(FileMode.Open, FileAccess.Read))
                            using (var to = copy.GetStream(FileMode.Create, FileAccess.Write))
                                CopyPart(from, to, part.ContentType.EndsWith("xml", StringComparison.OrdinalIgnoreCase));
                            foreach (var relationship in part.GetRelationships())
                                copy.CreateRelationship(relationship.TargetUri, relationship.TargetMode, ToXps(relationship.RelationshipType), relationship.Id);
                        }
                        foreach (var relationship in source.GetRelationships())
                            xps.CreateRelationship(relationship.TargetUri, relationship.TargetMode, ToXps(relationship.RelationshipType), relationship.Id);
                    }
                    return target;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException
                                       || ex is FileFormatException || ex is InvalidDataException || ex is XmlException)
            {
                throw new OxpsConvertationException(ex.Message, ex);
            }
        }

        private static void CopyPart(Stream from, Stream to, bool isXml)
        {
            if (!isXml)
            {
                from.CopyTo(to);
                return;
            }
            using (var reader = new StreamReader(from))
            {
                var text = ToXps(reader.ReadToEnd());
                using (var writer = new StreamWriter(to, reader.CurrentEncoding))
                    writer.Write(text);
            }
        }

        private static string ToXps(string text) => text.Replace(OxpsNamespace, XpsNamespace);
    }
}
