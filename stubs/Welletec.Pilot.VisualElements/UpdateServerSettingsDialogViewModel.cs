// Stand-in for Welletec.Pilot.VisualElements' UpdateServerSettingsDialogViewModel (the maker's library is
// not available): holds the proxy settings the dialog edits; GetProxy turns them into the proxy of a
// web request (the given server, or the system proxy when no address is set).
using System.Net;
using Welletec.Pilot.Common.Connection;

namespace Welletec.Pilot.VisualElements
{
    public class UpdateServerSettingsDialogViewModel
    {
        public UpdateServerSettingsDialogViewModel(ProxyParams proxyParams, UpdateServerSettingsDialogView view)
        {
            ProxyParams = proxyParams;
        }

        public ProxyParams ProxyParams { get; }

        public static IWebProxy GetProxy(ProxyParams proxyParams)
        {
            if (string.IsNullOrEmpty(proxyParams?.Address))
            {
                var systemProxy = WebRequest.GetSystemWebProxy();
                systemProxy.Credentials = CredentialCache.DefaultCredentials;
                return systemProxy;
            }

            var proxy = proxyParams.Port > 0 ? new WebProxy(proxyParams.Address, proxyParams.Port) : new WebProxy(proxyParams.Address);
            if (string.IsNullOrEmpty(proxyParams.UserName))
            {
                proxy.UseDefaultCredentials = true;
            }
            else
            {
                proxy.Credentials = new NetworkCredential(proxyParams.UserName, proxyParams.Password);
            }

            return proxy;
        }
    }
}
