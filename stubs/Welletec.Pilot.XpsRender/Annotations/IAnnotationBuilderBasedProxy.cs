// Stand-in for Welletec.Pilot.XpsRender's IAnnotationBuilderBasedProxy (the maker's library is not
// available): a remark proxy that answers from the annotation builder it is given.
namespace Welletec.Pilot.XpsRender.Annotations
{
    public interface IAnnotationBuilderBasedProxy
    {
        void SetBuilder(IAnnotationBuilder builder);
    }
}
