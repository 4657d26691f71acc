// Stand-in for Welletec.Pilot.ClientCore.ObjectCard.ReferenceBook's InheritedAttributeInfo (the
// maker's library is not available): where a field's value is inherited from; the viewer has none.
namespace Welletec.Pilot.ClientCore.ObjectCard.ReferenceBook
{
    public class InheritedAttributeInfo
    {
    }
}
