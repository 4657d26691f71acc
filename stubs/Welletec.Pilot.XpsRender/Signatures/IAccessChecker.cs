// Stand-in for Welletec.Pilot.XpsRender's IAccessChecker and IAccessChangedListener (the maker's
// library is not available): what the current user may do with the document.
using Welletec.Pilot.ProjectionsRepository;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public interface IAccessChecker
    {
        bool CanCreateAnnotation(int? annotationTypeId);

        bool IsSigningAvailable();

        bool IsSignRequestCreationAvailable();

        void SubscribeAccessChanged(IAccessChangedListener listener);

        bool CanEdit(IObject obj);

        bool CanEdit();
    }

    public interface IAccessChangedListener
    {
    }
}
