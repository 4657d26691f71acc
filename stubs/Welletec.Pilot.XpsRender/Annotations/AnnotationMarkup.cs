// Stand-in for the markup entries of Welletec.Pilot.XpsRender's annotations (the maker's library is
// not available): one drawn markup in its compact text form.
namespace Welletec.Pilot.XpsRender.Annotations
{
    public class AnnotationMarkup
    {
        public string Markup { get; set; }
    }
}
