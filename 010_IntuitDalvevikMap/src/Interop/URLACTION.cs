/*
 * URL action codes stored as uint values.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    public enum URLACTION : uint
    {
        /// <summary>
        /// Values fall into ranges: DOWNLOAD 0x1000–0x11ff and ACTIVEX 0x1200–0x13ff. Several names
        /// share a value, such as MIN, DOWNLOAD_MIN and 0x1000. For a shared value ToString may
        /// return either name, and a switch cannot list two aliases as separate cases.
        /// </summary>
        MIN = 0x1000,
        DOWNLOAD_CURR_MAX = 0x1004,
        DOWNLOAD_MAX = 0x11ff,
        DOWNLOAD_MIN = 0x1000,
        DOWNLOAD_SIGNED_ACTIVEX = 0x1001,
        DOWNLOAD_UNSIGNED_ACTIVEX = 0x1004,
        URLPOLICY_ACTIVEX_CHECK_LIST = 0x10000,
        ACTIVEX_CURR_MAX = 0x120b,
        ACTIVEX_MAX = 0x13ff,
        ACTIVEX_MIN = 0x1200,
        ACTIVEX_CONFIRM_NOOBJECTSAFETY = 0x1204,
        ACTIVEX_NO_WEBOC_SCRIPT = 0x1206,
        ACTIVEX_OVERRIDE_DATA_SAFETY = 0x1202,
        ACTIVEX_OVERRIDE_DOMAINLIST = 0x120b,
        ACTIVEX_OVERRIDE_OBJECT_SAFETY = 0x1201,
        ACTIVEX_OVERRIDE_OPTIN = 0x1208,
        ACTIVEX_OVERRIDE_REPURPOSEDETECTION = 0x1207,
        ACTIVEX_OVERRIDE_SCRIPT_SAFETY = 0x1203,
        ACTIVEX_RUN = 0x1200,
        ACTIVEX_SCRIPTLET_RUN = 0x1209,
        ACTIVEX_TREATASUNTRUSTED = 0x1205,
        ACTIVEX_DYNSRC_VIDEO_AND_ANIMATION = 0x120a,
        SCRIPT_OVERRIDE_SAFETY = 0x1401
    }
}
