/*
 * Groups the product-variant enums; EditionNames and InternalEditionValue set explicit numbers
 * that differ for the names both share.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// The product variant names read from the ProductEntitlementAttributes configuration
    /// (Edition, Channel, UseModel). Deluxe, Premier and HomeAndBusinessWeb carry the upgrade
    /// ids 16, 8 and 32; Unknown is the default.
    /// </summary>
    public static class VariantConst
    {
        /// <summary>
        /// Basic to HomeAndBusinessWeb are single bits 4, 8, 16 and 32. HomeAndBusiness is 33, that
        /// is 32 plus None. From BASIC the values count up from 64, so BASIC and Basic are distinct
        /// members.
        /// </summary>
        public enum EditionNames
        {
            Unknown = 0,
            None = 1,
            INVALID = 2,
            Basic = 4,
            Premier = 8,
            Deluxe = 16,
            HomeAndBusinessWeb = 32,
            HomeAndBusiness = 33,
            BASIC = 64,
            DELUXE = 65,
            PREMIER = 66,
            HOMEBUSINESS = 67,
            FOUNDATION = 68,
            RISK = 69,
            BIZ = 70,
            CD = 71,
            CSG = 72,
            DEL_RAY = 73,
            HAL = 74,
            ICE = 75,
            PLATFORM_SUPERCD = 76,
            OTHER = 77,
            Metro = 78,
            MiniBiz = 79,
            Online = 80,
            Professional = 81,
            Retail = 82,
            SmallBusiness = 83
        }

        public enum ChannelNames
        {
            Retail,
            PREVIEW
        }

        /// <summary>
        /// CD is 1 here but 71 in EditionNames, so convert between the two by name, not by casting
        /// the number.
        /// </summary>
        public enum InternalEditionValue : uint
        {
            OTHER = 0,
            CD = 1,
            PLATFORM_SUPERCD = 2,
            HAL = 3,
            DEL_RAY = 4,
            ICE = 5
        }

        public enum ProductNames
        {
            CD,
            DT
        }

        public enum UseModelNames
        {
            Primary
        }
    }
}
