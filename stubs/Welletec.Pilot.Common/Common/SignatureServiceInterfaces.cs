// Stand-in for Welletec.Pilot.Common's IExceptionListener and ISettingsProvider (the maker's library
// is not available): handed through the renderer's signature factory; the program calls nothing on
// them.
namespace Welletec.Pilot.Common
{
    public interface IExceptionListener
    {
    }

    public interface ISettingsProvider
    {
    }
}
