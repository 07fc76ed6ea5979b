/*
 * URL zone identifiers.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    public enum tagURLZONE
    {
        /// <summary>
        /// Predefined zones span 0 to 0x3e7 (999). User zones span 0x3e8 (1000) to 0x2710 (10000).
        /// -1 marks an invalid zone.
        /// </summary>
        URLZONE_INVALID = -1,
        URLZONE_INTERNET = 3,
        URLZONE_INTRANET = 1,
        URLZONE_LOCAL_MACHINE = 0,
        URLZONE_PREDEFINED_MAX = 0x3e7,
        URLZONE_PREDEFINED_MIN = 0,
        URLZONE_TRUSTED = 2,
        URLZONE_UNTRUSTED = 4,
        URLZONE_USER_MAX = 0x2710,
        URLZONE_USER_MIN = 0x3e8
    }
}
