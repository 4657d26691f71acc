// Stand-in for Welletec.Pilot.XpsRender's PredefinedAccessChecker (the maker's library is not
// available): grants or refuses everything, as given.
using Welletec.Pilot.ProjectionsRepository;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class PredefinedAccessChecker : IAccessChecker
    {
        private readonly bool _hasAccess;

        public PredefinedAccessChecker(bool hasAccess)
        {
            _hasAccess = hasAccess;
        }

        public bool CanCreateAnnotation(int? annotationTypeId) => _hasAccess;

        public bool IsSigningAvailable() => _hasAccess;

        public bool IsSignRequestCreationAvailable() => _hasAccess;

        public void SubscribeAccessChanged(IAccessChangedListener listener)
        {
        }

        public bool CanEdit(IObject obj) => _hasAccess;

        public bool CanEdit() => _hasAccess;
    }
}
