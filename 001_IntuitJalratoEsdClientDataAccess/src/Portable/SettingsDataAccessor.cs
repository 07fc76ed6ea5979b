/*
 * Reads and writes named values in a Settings table of the global store, one row per setting name,
 * with every value held as text. Each getter runs a scalar query for a fixed name and parses the
 * string into the needed type. Each setter formats the value and updates the existing row. No
 * method inserts, so a setter changes nothing unless the row already exists. Rates are formatted
 * and parsed with the invariant culture; the integer setters use plain ToString.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
using System.Data.Common;
using System.Globalization;
using System.Net;

using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific;

    public class SettingsDataAccessor
    {
        private readonly IPersistenceHelper mPersistenceHelper;

        public SettingsDataAccessor()
        {
            string directory = ClientDirectoryUtilities.GetGlobalFileDirectory();
            mPersistenceHelper = GlobalPersistenceManager.Instance.GetPersistenceHelper(directory);
        }

        /// <summary>
        /// Returns the stored text as is, with no parsing, so a null from the helper passes
        /// straight through.
        /// </summary>
        public string GetMetricsSource()
        {
            string commandText =
                "SELECT Value FROM Settings WHERE Name = 'MetricsSource';";

            string metricsSource = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return metricsSource;
        }

        /// <summary>
        /// int.Parse throws when the scalar is null or the text is not an integer; no default value
        /// is supplied.
        /// </summary>
        public int GetSharedDownloadsTimeToLive()
        {
            string commandText =
                "SELECT Value FROM Settings WHERE Name = 'SharedDownloadsTimeToLive';";

            string timeToLive = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return int.Parse(timeToLive);
        }

        public void SetSharedDownloadsTimeToLive(int value)
        {
            string commandText =
                "UPDATE Settings SET VALUE = " + SqlFormatter.FormatString(value.ToString()) +
                " WHERE Name = 'SharedDownloadsTimeToLive';";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// IPAddress.Parse accepts IPv4 or IPv6 text and throws on a null or malformed value.
        /// </summary>
        public IPAddress GetSharedDownloadsUdpGroupAddress()
        {
            string commandText =
                "SELECT Value FROM Settings WHERE Name = 'SharedDownloadsUdpGroupAddress';";

            string udpGroupAddressString = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return IPAddress.Parse(udpGroupAddressString);
        }

        /// <summary>
        /// Stores the textual form IPAddress.ToString produces, which the matching getter parses
        /// back to the same address.
        /// </summary>
        public void SetSharedDownloadsUdpGroupAddress(IPAddress value)
        {
            string commandText =
                "UPDATE Settings SET VALUE = " + SqlFormatter.FormatString(value.ToString()) +
                " WHERE Name = 'SharedDownloadsUdpGroupAddress';";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// No range check is made, so a stored value outside the valid port range is returned
        /// unchanged.
        /// </summary>
        public int GetSharedDownloadsServerUdpPort()
        {
            string commandText =
                "SELECT Value FROM Settings WHERE Name = 'SharedDownloadsServerUdpPort';";

            string udpPort = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return int.Parse(udpPort);
        }

        public void SetSharedDownloadsServerUdpPort(int port)
        {
            string commandText =
                "UPDATE Settings SET VALUE = " + SqlFormatter.FormatString(port.ToString()) +
                " WHERE Name = 'SharedDownloadsServerUdpPort';";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Same parsing rules as the UDP port getter; the two ports are kept in separate rows.
        /// </summary>
        public int GetSharedDownloadsServerTcpPort()
        {
            string commandText =
                "SELECT Value FROM Settings WHERE Name='SharedDownloadsServerTcpPort';";

            string tcpPort = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return int.Parse(tcpPort);
        }

        public void SetSharedDownloadsServerTcpPort(int port)
        {
            string commandText =
                "UPDATE Settings SET VALUE = " + SqlFormatter.FormatString(port.ToString()) +
                " WHERE Name = 'SharedDownloadsServerTcpPort';";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// A stored 0 means the rate should be measured. The value then comes from
        /// NetworkUtilities.GetConnectionSpeedInBytesPerSecond and is returned without being saved,
        /// so each such call asks again.
        /// </summary>
        public double GetForegroundTransferRate_BytesPerSec()
        {
            string commandText = "SELECT Value FROM Settings WHERE Name='ForegroundTransferRate_BytesPerSec';";

            string rateString = (string) mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            double rate = double.Parse(rateString, NumberFormatInfo.InvariantInfo);

            if (rate == 0)
            {
                rate = NetworkUtilities.GetConnectionSpeedInBytesPerSecond();
            }

            return rate;
        }

        /// <summary>
        /// Invariant formatting matches the invariant parse in the getter, so 1234.5 is stored as
        /// 1234.5 even under a culture with a comma decimal separator. Storing 0 switches the
        /// getter to the measured speed.
        /// </summary>
        public void SetForegroundTransferRate_BytesPerSec(double rate)
        {
            string commandText =
                "UPDATE Settings SET VALUE = " + 
                SqlFormatter.FormatString(rate.ToString(NumberFormatInfo.InvariantInfo)) +
                " WHERE Name = 'ForegroundTransferRate_BytesPerSec';";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Unlike the foreground rate, a stored 0 is returned as is, with no fallback.
        /// </summary>
        public double GetInstallRate_BytesPerSec()
        {
            string commandText =
                "SELECT Value FROM Settings WHERE Name = 'InstallRate_BytesPerSec';";

            string value = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return double.Parse(value, NumberFormatInfo.InvariantInfo);
        }

        public void SetInstallRate_BytesPerSec(double rate)
        {
            string commandText =
                "UPDATE Settings SET VALUE = " +
                SqlFormatter.FormatString(rate.ToString(NumberFormatInfo.InvariantInfo)) +
                " WHERE Name = 'InstallRate_BytesPerSec';";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Throws, like the other integer getters, when the row is missing or its text is not an
        /// integer.
        /// </summary>
        public int GetInstallCount()
        {
            string commandText = "SELECT Value FROM Settings WHERE Name = 'InstallCount';";

            string value = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return int.Parse(value, NumberFormatInfo.InvariantInfo);
        }

        public void SetInstallCount(int count)
        {
            string commandText =
                "UPDATE Settings SET VALUE = " +
                SqlFormatter.FormatString(count.ToString()) +
                " WHERE Name = 'InstallCount';";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }
    }
}
