// Stand-in for Welletec.Pilot.XpsRender's DocumentUsageArea (the maker's library is not available):
// the purposes a caller asks the DocumentContext for a stream for.
namespace Welletec.Pilot.XpsRender.Tools
{
    public enum DocumentUsageArea
    {
        /// <summary>The document as it was opened; never changed.</summary>
        Original,

        /// <summary>The package the viewer shows.</summary>
        Xaml,

        /// <summary>The package the embedded signatures are read from.</summary>
        Signatures,

        /// <summary>The bytes detached signatures are checked against (the file as opened).</summary>
        DocumentSecurity,

        /// <summary>The document as it is to be saved.</summary>
        DocumentSource
    }
}
