/*
 * Remote contract, hidden from COM, whose single method reports the host IP as text.
 */
using System.Runtime.InteropServices;
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces
{
    [ComVisible(false)]
    public interface IRemoteServerTest
    {
        #region method: GetHostIP()
        string GetHostIP();
        #endregion
    }
}
