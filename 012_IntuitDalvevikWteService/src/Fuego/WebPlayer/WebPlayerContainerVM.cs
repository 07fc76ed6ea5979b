namespace Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer
{
    /// <summary>
    /// The web player's container: the form copy the player has open.
    /// </summary>
    public class WebPlayerContainerVM
    {
        /// <summary>
        /// The open copy's id; the player service sets it when it shows a topic.
        /// </summary>
        public static string CurrentFormUuid { get; set; }

        /// <summary>
        /// The id of the open copy, or null while the player shows no copy.
        /// </summary>
        public static string GetCurrentCopyID(string formType)
        {
            return string.IsNullOrEmpty(CurrentFormUuid) ? null : CurrentFormUuid;
        }
    }
}
