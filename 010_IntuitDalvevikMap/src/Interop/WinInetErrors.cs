/*
 * Named HRESULT values held as signed ints.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    public enum WinInetErrors
    {
        /// <summary>
        /// Negative so it compares directly with int HRESULT results; in unsigned hex it is
        /// 0x800C0011.
        /// </summary>
        INET_E_DEFAULT_ACTION = -2146697199
    }
}
