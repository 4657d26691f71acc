// Stand-in for Welletec.Pilot.Common's SettingsStoreFactory (the maker's library is not available):
// SettingsSerializer keeps every store as a file in the user's application-data folder, so the
// factory has nothing more to provide.
namespace Welletec.Pilot.Common
{
    public class SettingsStoreFactory : ISettingsStoreFactory
    {
        public SettingsStoreFactory(IUserNameProvider userNameProvider)
        {
        }
    }
}
