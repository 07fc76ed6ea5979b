/*
 * Holds the player version strings v1 and v2 and a Default value.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    public class PlayerConstants
    {
        public const string playerVersionV1 = "v1";
        public const string playerVersionV2 = "v2";
        public const string playerVersionDefault = "Default";
    }
}
