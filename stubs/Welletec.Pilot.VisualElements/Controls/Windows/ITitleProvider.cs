// Stand-in for Welletec.Pilot.VisualElements' ITitleProvider (the maker's library is not available):
// dialog content that provides the window title.
namespace Welletec.Pilot.VisualElements.Controls.Windows
{
    public interface ITitleProvider
    {
        string Title { get; }
    }
}
