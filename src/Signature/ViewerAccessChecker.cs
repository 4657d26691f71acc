/*
 * Gives viewer mode fixed permissions: annotating and editing are always allowed, signing and
 * sign-request creation are always unavailable, and access-change subscriptions are ignored.
 */
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.XpsRender.Signatures;

namespace Welletec.Pilot.PilotPDF.Signature
{
    internal class ViewerAccessChecker : IAccessChecker
    {
        public bool CanCreateAnnotation(int? annotationTypeId) => true;
        public bool IsSigningAvailable() => false;
        public bool IsSignRequestCreationAvailable() => false;
        public void SubscribeAccessChanged(IAccessChangedListener listener) { }
        public bool CanEdit(IObject obj) => true;
        public bool CanEdit() => true;
    }
}
