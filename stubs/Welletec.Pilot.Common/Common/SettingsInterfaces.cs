// Stand-in for Welletec.Pilot.Common's settings interfaces ISettingsSerializer, ISettingsStoreFactory,
// IUserNameProvider and IKnownTypeProvider (the maker's library is not available).
namespace Welletec.Pilot.Common
{
    public interface ISettingsSerializer
    {
        void Save(ISupportSettingsSerialization obj);

        void Restore(ISupportSettingsSerialization obj);
    }

    public interface ISettingsStoreFactory
    {
    }

    public interface IUserNameProvider
    {
    }

    public interface IKnownTypeProvider
    {
    }
}
