using System;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer
{
    /// <summary>
    /// The state of the web player shared by its views: the topic it plays, the player version, the place
    /// the topic resumes at and the navigation data the player keeps for the topic.
    /// </summary>
    public class WebPlayerContainerVM
    {
        public static string CurrentTopic { get; set; }

        public static string CurrentPlayerVersion { get; set; }

        public static string Resume { get; set; }

        public static string Direction { get; set; }

        public static string FromTopic { get; set; }

        /// <summary>
        /// The form copy the topic works on.
        /// </summary>
        public static string CurrentFormUuid { get; set; }

        /// <summary>
        /// The player's navigation data of the topic (FuegoPlayerContext.navData); none until the player gives it.
        /// </summary>
        public static JObject NavData { get; set; }

        /// <summary>
        /// The form copy the topic works on when it is the one playing; otherwise null.
        /// </summary>
        public static string GetCurrentCopyID(string topic)
        {
            return string.Equals(CurrentTopic, topic, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(CurrentFormUuid) ? CurrentFormUuid : null;
        }

        /// <summary>
        /// Tells the player, through its navigation data, what was done for the topic (such as "import").
        /// </summary>
        public static void UpdateNavDataStatus(string status)
        {
            if (NavData != null)
            {
                NavData["status"] = status;
            }
        }

        /// <summary>
        /// The navigation data's SPOUSERENAME: "true" when the copy is the spouse's; null without it.
        /// </summary>
        public static string isSpouseCopy()
        {
            return NavData == null ? null : (string)NavData["SPOUSERENAME"];
        }
    }
}
