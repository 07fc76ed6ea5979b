/*
 * Defines a closed set of four directory kinds as shared instances, each passing a distinct
 * integer id to the base type. The private constructor keeps the set to these four values.
 */
namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// The well-known directories that SpcfSystem.GetCommonDirectory resolves for the platform.
    /// </summary>
    internal class SpcfCommonDirectoryEnum : SpcfIdentifierEnum
    {
        private SpcfCommonDirectoryEnum(int id)
            : base(id)
        {
        }

        public static readonly SpcfCommonDirectoryEnum UserApplicationData = new SpcfCommonDirectoryEnum(1);
        public static readonly SpcfCommonDirectoryEnum AllUsersApplicationData = new SpcfCommonDirectoryEnum(2);
        public static readonly SpcfCommonDirectoryEnum Temporary = new SpcfCommonDirectoryEnum(3);
        public static readonly SpcfCommonDirectoryEnum UserDocuments = new SpcfCommonDirectoryEnum(4);
    }
}
