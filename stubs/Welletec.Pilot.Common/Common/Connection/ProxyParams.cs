// Stand-in for Welletec.Pilot.Common.Connection's ProxyParams (the maker's library is not available):
// the proxy server settings kept in the application settings.
namespace Welletec.Pilot.Common.Connection
{
    public class ProxyParams
    {
        public bool IsRequired { get; set; }

        public string Address { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
