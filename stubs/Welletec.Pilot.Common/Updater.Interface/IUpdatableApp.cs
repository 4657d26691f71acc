// Stand-in for Welletec.Pilot.Updater.Interface's IUpdatableApp (the maker's library is not
// available): what the updater asks of the program it updates.
namespace Welletec.Pilot.Updater.Interface
{
    public interface IUpdatableApp
    {
        string GetTag();

        string GetPlatform();

        string GetProductName();

        string GetLocalUpdatePath();

        string GetApplicationPath();
    }
}
