/*
 * Declares a read-only contract that exposes a password as a SecureString instead of a plain
 * string.
 */
using System.Security;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.ABDebugViewer
{
    public interface IHavePassword
    {
        SecureString Password { get; }
    }
}
