/*
 * Defines a closed set of client error kinds as shared, typed instances, each carrying an integer
 * id. Because the constructor is private, code elsewhere can only use the static readonly fields
 * declared at the bottom of the class, and not create new kinds. Each field is created once, when
 * the class is first used, and every reference to that field returns the same object. The class
 * does not override Equals, so comparing two of these values with == compares object references
 * rather than ids. The numeric id is there for code that needs a plain number, such as for logging
 * or for passing across a boundary.
 */
using System;

namespace Intuit.Jalrato.Esd.Client.Common.Exceptions
{
    /// <summary>
    /// An enumeration of error messages used for client failures.
    /// </summary>
    public class ClientErrorEnum
    {
        //--------------------------------------------------------------------------------
        //                Fields
        //--------------------------------------------------------------------------------

        /// <summary>
        /// The identifier associated with the error enumeration.
        /// </summary>
        private int mId = 0;

        //--------------------------------------------------------------------------------
        //                Constructors
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Constructor.
        /// </summary>
        private ClientErrorEnum(int id) : base()
        {
            // Each static field below passes its fixed id through here. This is the only place an
            // instance is created.
            mId = id;
        }

        //--------------------------------------------------------------------------------
        //                Accessors
        //--------------------------------------------------------------------------------

        public int Id
        {
            get
            {
                // The value returned is the id set at construction, unless a caller has reassigned
                // it through the setter.
                return mId;
            }

            set
            {
                // Each field is one shared object, so assigning a new id here changes the value
                // for every caller that uses that field. For example, setting JobFailed.Id to 99
                // makes all later reads of JobFailed.Id return 99.
                mId = value;
            }
        }

        //--------------------------------------------------------------------------------
        //                Enum definition
        //--------------------------------------------------------------------------------

        // Defines the enum values with their identifiers.
        public static readonly ClientErrorEnum PersistentStoreNotInstalled = new ClientErrorEnum(1);
        /// <summary>
        /// Ids increase in declaration order, starting with PersistentStoreNotInstalled at 1.
        /// </summary>
        public static readonly ClientErrorEnum NetworkCommunication = new ClientErrorEnum(2);
        public static readonly ClientErrorEnum JobFailed = new ClientErrorEnum(3);
        public static readonly ClientErrorEnum UnknownJob = new ClientErrorEnum(4);
        public static readonly ClientErrorEnum Transient = new ClientErrorEnum(5);
        public static readonly ClientErrorEnum InternetClient = new ClientErrorEnum(6);
        public static readonly ClientErrorEnum UnknownId = new ClientErrorEnum(7);
        public static readonly ClientErrorEnum UnknownDownload = new ClientErrorEnum(8);
        public static readonly ClientErrorEnum ApplicationDescriptorFailedToLoad = new ClientErrorEnum(9);
        public static readonly ClientErrorEnum ApplicationNotCreated = new ClientErrorEnum(10);
        public static readonly ClientErrorEnum ComponentNotRegistered = new ClientErrorEnum(11);
        public static readonly ClientErrorEnum ApplicationNotRegistered = new ClientErrorEnum(12);
        public static readonly ClientErrorEnum Compound = new ClientErrorEnum(13);
        /// <summary>
        /// The numbering skips 14 and 15: the ids go from 13 (Compound) straight to 16 here.
        /// Nothing in this class maps an id back to a field, so that gap has no effect inside the
        /// class.
        /// </summary>
        public static readonly ClientErrorEnum UpdatePackageErrorSummary = new ClientErrorEnum(16);
        public static readonly ClientErrorEnum UnsupportedDeliveryPackageType = new ClientErrorEnum(17);
        public static readonly ClientErrorEnum PortInUse = new ClientErrorEnum(18);
        public static readonly ClientErrorEnum General = new ClientErrorEnum(19);
        public static readonly ClientErrorEnum Download = new ClientErrorEnum(20);
        public static readonly ClientErrorEnum FailedToUpdateFirewallSettings = new ClientErrorEnum(21);
        public static readonly ClientErrorEnum RequestedServiceNotAvailable = new ClientErrorEnum(22);
        public static readonly ClientErrorEnum NetworkUnavailableException_API = new ClientErrorEnum(23);
        public static readonly ClientErrorEnum RequiredConfigEntryMissing = new ClientErrorEnum(24);
        public static readonly ClientErrorEnum RequestedServiceNotAvailable_API = new ClientErrorEnum(25);
        /// <summary>
        /// CorruptDownload has the highest id, 26.
        /// </summary>
        public static readonly ClientErrorEnum CorruptDownload = new ClientErrorEnum(26);
    }
}
