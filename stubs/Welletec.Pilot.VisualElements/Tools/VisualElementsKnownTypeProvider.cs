// Stand-in for Welletec.Pilot.VisualElements' VisualElementsKnownTypeProvider (the maker's library is not
// available): the library's known types for the settings serializer; the stand-in serializer needs none.
using Welletec.Pilot.Common;

namespace Welletec.Pilot.VisualElements.Tools
{
    public class VisualElementsKnownTypeProvider : IKnownTypeProvider
    {
    }
}
