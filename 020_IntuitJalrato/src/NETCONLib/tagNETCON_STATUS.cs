using System;

namespace NETCONLib
{
    /// <summary>
    /// Values arrive from the operating system's connection services as plain integers, so each
    /// member must keep the number shown. Inserting, reordering or renumbering would attach
    /// reported states to the wrong names. Casting an integer outside 0 to 15 still succeeds and
    /// yields an unnamed value, so a switch over this enum needs a default branch.
    /// </summary>
    internal enum tagNETCON_STATUS
    {
        /// <summary>
        /// No connection.
        /// </summary>
        NCS_DISCONNECTED = 0,
        /// <summary>
        /// Attempting to connect.
        /// </summary>
        NCS_CONNECTING = 1,
        /// <summary>
        /// Connected.
        /// </summary>
        NCS_CONNECTED = 2,
        /// <summary>
        /// Attempting to disconnect.
        /// </summary>
        NCS_DISCONNECTING = 3,
        /// <summary>
        /// No physical adapter is present.
        /// </summary>
        NCS_HARDWARE_NOT_PRESENT = 4,
        /// <summary>
        /// Hardware has been disabled.
        /// </summary>
        NCS_HARDWARE_DISABLED = 5,
        /// <summary>
        /// Hardware is malfunctioning.
        /// </summary>
        NCS_HARDWARE_MALFUNCTION = 6,
        /// <summary>
        /// Media is disconnected.
        /// </summary>
        NCS_MEDIA_DISCONNECTED = 7,
        /// <summary>
        /// Authenticating.
        /// </summary>
        NCS_AUTHENTICATING = 8,
        /// <summary>
        /// Authentication (802.1x) has completed.
        /// </summary>
        NCS_AUTHENTICATION_SUCCEEDED = 9,
        /// <summary>
        /// Authentication (802.1x) has failed.
        /// </summary>
        NCS_AUTHENTICATION_FAILED = 10,
        /// <summary>
        /// An invalid address.
        /// </summary>
        NCS_INVALID_ADDRESS = 11,
        /// <summary>
        /// Credentials are required.
        /// </summary>
        NCS_CREDENTIALS_REQUIRED = 12,
        /// <summary>
        /// Action is required.
        /// </summary>
        NCS_ACTION_REQUIRED = 13,
        /// <summary>
        /// Retry action.
        /// </summary>
        NCS_ACTION_REQUIRED_RETRY = 14,
        /// <summary>
        /// Failed to connect.
        /// </summary>
        NCS_CONNECT_FAILED = 15,
    }
}
